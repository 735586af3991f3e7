using System;
using System.Text;

namespace TalvaVel
{
    /// <summary>
    /// Commands for TalvaVel 8000L 
    /// </summary>
    public partial class CL8000L
    {
        #region Items

        /// <summary>
        /// Odosle do zariadenia tovar.
        /// </summary>
        /// <param name="items">Tovar pre export.</param>
        /// <param name="update">Ak true, updatuj tovar v zberači, ak existuje. Inak pridaj tovar do databazy zberača.</param>
        public void AddItem(CL8000L.ItemsCollection items, bool update)
        {
            // Stops at the first item the device rejects. Items already sent stay on the device.
            foreach (CL8000L.Item item in items)
            {

                // This overload never closes the port, so the whole batch goes over one open
                // connection and the port stays open afterwards.
                if(!AddItem(item, update))
                {
                    throw new Exception("Chyba pri exporte polozky.");
                }
            }
        }

        /// <summary>
        /// Exportuje tovar(y) do zberača.
        /// </summary>
        /// <param name="item">Tovar(y) pre export.</param>
        /// <param name="update">Ak must == false tak pokiaľ komoda, nachádza sa tam tovar s totožným kódom(+atribútom),nikdy sa nebude updatovať.</param>
        /// <returns>Vráti true v prípade že sa ked dáta preniesli do zberača vo väčsich častiach.</returns>
        public bool AddItem(CL8000L.Item item, bool update)
        {
            // Passes close = false, so callers sending several items in a row avoid reopening the
            // port for each one.
            return AddItem(item, false, update);
        }

        /// <summary>
        /// Exportuje tovar(y) do zberača.
        /// </summary>
        /// <param name="item">Tovar(y) pre export.</param>
        /// <param name="update">Ak must == false tak pokiaľ komoda, nachádza sa tam tovar s totožným kódom(+atribútom),nikdy sa nebude updatovať.</param>
        /// <returns>Vráti true v prípade že sa ked dáta preniesli do zberača vo väčsich častiach.</returns>
        public bool AddItem(CL8000L.Item item, bool close, bool update)
        {
            try
            {
                // The prefix decides whether an existing code is overwritten or a new record is
                // added. The trailing space separates it from the fixed-width payload.
                string command = update ? "Upd item " : "Add item ";

                WriteData(command + item.GetString());

                return this.ReadBoolAnswer();
            }
            finally
            {
                // When close is false the caller must close the port later with PortClose.
                if (close)
                    PortClose();
            }
        }

        /// <summary>
        /// Odstráni všetky položky v databazi zberača.
        /// </summary>
        /// <returns>True == úspech</returns>
        public bool DeleteAllItems()
        {
            try
            {
                WriteData("Delete All Items");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vráti počet položiek v databazi zberača
        /// </summary>
        public int GetCountItems()
        {
            try
            {
                this.WriteData("Get Count Items");
                // A reply that is not a number, for example "NOHALLO" after a failed login or a
                // timeout, is wrapped in the exception below.
                return int.Parse(ReadLineAnswer(true));
            }
            catch (Exception ex)
            {
                throw new Exception("Nastala chyba pri čítaní počtu tovarov v databanke ChiperLab8000L", ex);
            }
            finally
            {
                PortClose();
            }
        } 

        /// <summary>
        /// Odstráni tovar z databanky zberača.
        /// </summary>		
        public bool DeleteItem(string code)
        {
            try
            {
                // Codes must use the same 13 or 64 character padding the device stores, otherwise
                // the lookup does not match.
                code = CL8000L.Item.NormalizeCode(code);
                WriteData("Delete Item " + code);
                return ReadBoolAnswer();
            }
            finally
            {
                this.PortClose();
            }
        }

        public string GetItem()
        {
            try
            {
                WriteData("Get Item");
                // Read without the login check, so a "NOHALLO" reply is returned as plain text.
                return ReadLineAnswer(false);
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Číta tovar z zberača.
        /// </summary>
        public CL8000L.Item GetItem(string barCode)
        {
            try
            {
                barCode = CL8000L.Item.NormalizeCode(barCode);
                WriteData("Get CITEM " + barCode);
                // An empty or "0" reply sets no fields, so Code stays null and the method returns
                // null.
                CL8000L.Item i = new CL8000L.Item(ReadLineAnswer(true));
                if (i.Code == null)
                    i = null;

                return i;
            }
            finally
            {
                this.PortClose();
            }
        }
        #endregion

        #region Users

        /// <summary>
        /// Počet užívateľov v databanke zberača
        /// </summary>
        public int GetCountUsers()
        {
            try
            {
                this.WriteData("Get Count Users");
                return int.Parse(ReadLineAnswer(true));
            }
            catch (Exception ex)
            {
                throw new Exception("Nastala chyba pri čítaní počtu užívateľov v databanke ChiperLab8000L", ex);
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Prečíta id zberača
        /// </summary>
        public string GetID()
        {
            try
            {
                WriteData("Get ID");
                return ReadLineAnswer(true).Trim();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Prečíta Záznam z databanky zberača
        /// </summary>
        /// <returns>Vráti záznam z databanky zberača</returns>
        public CL8000L.Record GetRecord(bool closePort)
        {
            try
            {
                WriteData("Get Record");
                // The port stays open when closePort is false, so several records can be read one
                // after another.
                return new CL8000L.Record(ReadLineAnswer(true));
            }
            finally
            {
                if(closePort)
                    PortClose();
            }
        } 

        /// <summary>
        /// Vyčíta z databanky serial number a čiarový kód ku ktorému pristupuje.
        /// </summary>
        public CL8000L.SerialNo GetSN()
        {
            try
            {
                WriteData("Get SN");

                // Parses a reply of barcode (13 or 64 characters), a one-character refund flag and
                // the serial number.
                return new CL8000L.SerialNo(ReadLineAnswer(true));
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vráti počet záznamov v databanke zberača
        /// </summary>
        public int GetCountRecords()
        {
            try
            {
                WriteData("Get Count Records");
                return int.Parse(ReadLineAnswer(true));
            }
            catch (Exception ex)
            {
                throw new Exception("Nastala chyba pri čítaní počtu záznamov z databanky ChiperLab8000L", ex);
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Prečíta počet SerialNo v zberači
        /// </summary>
        public int GetCountSerialNo()
        {
            try
            {
                WriteData("Get Count SN");
                return int.Parse(ReadLineAnswer(true));
            }
            catch (Exception ex)
            {
                throw new Exception("Nastala chyba pri čítaní počtu sériových čísiel z databanky ChiperLab8000L", ex);
            }
            finally
            {
                PortClose();
            }
        } 

        /// <summary>
        /// Odtráni celu databázu s SerialNo v zberači
        /// </summary>
        public bool DeleteSN()
        {
            try
            {
                WriteData("Delete SN");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Odstráni záznam z databanky zberača.
        /// </summary>
        public bool DeleteRecord()
        {
            try
            {
                this.WriteData("Delete Record");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Odstráni všetky záznamy z databanky zberača.
        /// </summary>		
        public bool DeleteAllRecords()
        {
            try
            {
                WriteData("Delete All Records");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Pridá uživateľa do databanky.
        /// </summary>
        public bool AddUser(CL8000L.User user)
        {
            try
            {
                WriteData("Add User " + user.GetString());
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        } 

        /// <summary>
        /// Odstráni uživateľa z databanky.
        /// </summary>
        /// <param name="userId">Id uživateľa ktorý sa má odstrániť.</param>
        public bool DeleteUser(string userId)
        {
            try
            {
                WriteData("Delete User " + userId);
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }   

        /// <summary>
        /// Odstráni všetkých užívateľov z databanky.
        /// </summary>
        public bool DeleteAllUsers()
        {
            try
            {
                WriteData("Delete All Users");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vracia User() podla zadaného patametra.
        /// </summary>
        /// <param name="userId">Id užívateľa.</param>
        /// <returns>Vráti datovy typ User s vyplnenými hodnotami.</returns>
        public CL8000L.User GetUser(char userId)
        {
            try
            {
                // The id is sent as a single character, matching the one-character id field in the
                // 21-character user string.
                WriteData("Get CUSER " + userId);
                CL8000L.User user = new CL8000L.User(ReadLineAnswer(true));
                if (user.UserName == null)
                    user = null;

                return user;
            }
            catch (Exception ex)
            {
                throw new Exception("Z databanky ChiperLab8000L sa nepodarilo vyčítať užívateľa.(Id užívateľa: " + userId + ")", ex);
            }
            finally
            {
                PortClose();
            }
        }

        /// <summary>
        /// Vráti dáta typu User s požadovaným indexom.
        /// </summary>
        /// <param name="index">Index záznamu</param>
        /// <returns>Dáta typu Users</returns>
        public CL8000L.User GetUser(int index)
        {
            try
            {
                // Index 5 is sent as "05". Indexes of 100 or more give three digits.
                WriteData("Get IUSER " + index.ToString().PadLeft(2, '0'));
                CL8000L.User user = new CL8000L.User(ReadLineAnswer(true));
                // An empty or "0" reply leaves UserName null, which is reported as no user.
                if (user.UserName == null)
                    user = null;

                return user;
            }
            catch (Exception ex)
            {
                throw new Exception("Z databanky ChiperLab8000L sa nepodarilo vyčítať užívateľa.(Index: " + index + ")", ex);
            }
            finally
            {
                PortClose();
            }
        }
        #endregion  

        #region Device
        /// <summary>
        /// Prečíta ID zariadenia.
        /// </summary>
        public string GetDeviceID()
        {
            try
            {
                WriteData("Get ID");
                // Sends the same command as GetID but returns the reply untrimmed.
                return ReadLineAnswer(true);
            }
            finally
            {
                PortClose();
            }
        }            
        #endregion
    }
}
