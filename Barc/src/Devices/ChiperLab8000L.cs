/*
 * Drives a TalvaVel.CL8000L terminal over a serial port as an IDevice. InitDevice reads the port
 * settings, builds the instance and logs in, and callers then run export, import, count and delete
 * operations on it. Each public operation calls Login, which does nothing once the login flag is
 * set, and checks the user's cancel flag between steps. Each one also moves the progress form in
 * Processing and records failures as commands with Error objects in the DataOut result.
 * ImportRecords reads records and serial numbers one at a time, deletes each from the device once
 * it is taken, and can keep a running XML backup. When Processing raises CloseBarc, the device is
 * restarted if its users were changed and logged out otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using Tools;

using Barc.Objects;

namespace Barc.Devices
{
    class ChiperLab8000L : IDevice
    {
        /// <summary>
        /// Connection object built in the constructor; every device call in this class goes through
        /// it.
        /// </summary>
        TalvaVel.CL8000L cl8000l;
        /// <summary>
        /// Expected serial number; Login compares it with the ID the device reports, and an empty
        /// or null value skips that check.
        /// </summary>
        string cl8000lId;
        /// <summary>
        /// Set through CloseRequest and read by CheckCloseRequest between steps of each operation.
        /// </summary>
        bool closeRequest;

        /// <summary>
        /// Becomes true once a user is added or all users are deleted; Program_CloseBarc then
        /// restarts the device instead of only logging out.
        /// </summary>
        bool wasExportUsers = false;
        /// <summary>
        /// True after a successful Login, so later operations skip the handshake; nothing in this
        /// class sets it back to false.
        /// </summary>
        bool login = false;

        /// <summary>
        /// Builds the connection object from the port number and baud rate and keeps the expected
        /// serial number for Login.
        /// </summary>
        public ChiperLab8000L(int portNo, int baudRate, string id)
        {
            cl8000l = new TalvaVel.CL8000L(portNo, baudRate);
            cl8000lId = id;
            // Processing raises the static event once at the end of the run and then clears it,
            // which releases the instance.
            Processing.CloseBarc += new Processing.CloseBarcHandler(Program_CloseBarc);
        }

        /// <summary>
        /// Handler for Processing.CloseBarc. It restarts the device when users were exported or
        /// deleted during the run and logs out otherwise, swallowing any exception so that shutdown
        /// carries on.
        /// </summary>
        void Program_CloseBarc()
        {
            try
            {
                if (cl8000l != null)
                {
                    if (wasExportUsers)
                        cl8000l.Restart();
                    else
                        cl8000l.Logout();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Logs in once per instance. If an expected serial number was given, it compares that
        /// number, trimmed, with the device ID read after login, so an expected " 123 " matches a
        /// device reporting "123". A mismatch is rethrown with its own message alone. Any other
        /// failure, including a refused login, is wrapped in a general not-ready exception that
        /// keeps the original as its inner exception.
        /// </summary>
        private void Login()
        {
            // Tells the catch block whether the exception came from the ID check, so that message
            // is passed on unwrapped.
            bool idMatches = true;
            if (login)
                return;
            try
            {
                if (cl8000l.Login())
                {
                    if (cl8000lId != null && cl8000lId != "")
                    {
                        string newId = cl8000l.GetID();
                        if (newId != cl8000lId.Trim())
                        {
                            idMatches = false;
                            throw new Exception("Nie je pripojené zariadenie so správnym sériovým číslom."
                                + "\n\tSériové číslo pripojeného zariadenia: " + newId + "\n\tSériové číslo očakávaného zariadenia: " + cl8000lId
                                );
                        }
                    }

                    // Set only after the ID check passes, so a device with the wrong serial number
                    // is tried again on the next call.
                    login = true;
                    return;
                }
                else
                    throw new Exception("Zariadenie nepovolilo prihlásenie.");
            }
            catch (Exception error)
            {
                if (!idMatches)
                    throw new Exception(error.Message);

                throw new Exception("Zariadenie nie je prichystané na komunikáciu.", error);
            }
                
        }

        public DeviceType DeviceType
        {
            get { return DeviceType.TalvaVel8000L; }
        }

        public bool CloseRequest
        {
            set { closeRequest = value; }
            get { return closeRequest; }
        }

        /// <summary>
        /// Throws OperationCanceledException when a cancel was requested. It is called outside the
        /// per-item try blocks, so a cancel leaves the loop instead of being logged as a failed
        /// item.
        /// </summary>
        void CheckCloseRequest()
        {
            if (closeRequest)
                throw new OperationCanceledException("Akcia prerušená úžívateľom.");
        }

        /// <summary>
        /// Converts every item to the driver's item type first, with accented letters removed from
        /// the name, then logs in and sends the items one by one, passing the update flag through.
        /// A false or throwing AddItem adds the item's barcode to failedItems and the loop moves
        /// on. The port is closed in every case, and the failures are reported as one AddItems
        /// command whose error count is also added to the overall count.
        /// </summary>
        public void ExportItems(Items items, DataOut outBarc, bool update)
        {
            TalvaVel.CL8000L.ItemsCollection csItems = new TalvaVel.CL8000L.ItemsCollection();
            foreach (Item i in items)
            {
                // The converted name is written back into the caller's Item, not only into the
                // copy sent to the device.
                i.Name = ConvertData(i.Name);

                csItems.Add(new TalvaVel.CL8000L.Item(i.BarCode, i.Quantity, i.Price, i.Name, i.Text, i.Attribute));
            }

            Items failedItems = new Items();
            Login();
            try
            {
                // Progress runs from 1 to items.Count, one step per item.
                Processing.frmProgress.ProgressSet(items.Count, "Export položiek...");
                int i = 0;
                foreach (TalvaVel.CL8000L.Item item in csItems)
                {
                    Processing.frmProgress.ProgressValue = ++i;
                    // A cancel here leaves through the finally block and skips the failure report
                    // below.
                    CheckCloseRequest();

                    try
                    {
                        if (!cl8000l.AddItem(item, update))
                            throw new Exception
                                (
                                "Nepodarilo sa pridať položku " + item.Name + " s čiarovým kódom " + item.Code + "."
                                );
                    }
                    catch(Exception ex) { failedItems.Add(new Item("", item.Code, new Error(Barc.Objects.Error.ErrorType.NoSendItem, ex.Message))); }
                }
            }
            finally
            {
                // Runs on success, on cancel and on error alike.
                cl8000l.PortClose();
            }

            // Only failures are reported; a run where every item went through adds no command.
            if (failedItems.Count > 0)
            {
                Command c = outBarc.Commands.Add(new Command(Barc.Objects.Command.CommandType.AddItems, failedItems));
                c.Error = new Error(Barc.Objects.Error.ErrorType.NoSendItem);
                c.Error.Count = failedItems.Count;
                outBarc.Error.Count += failedItems.Count;
            }

            Processing.frmProgress.ProgressReset();
            return;
        }

        /// <summary>
        /// Replaces each accented letter listed below with its plain base letter, keeping the case,
        /// and copies every other character unchanged. For example, "Žltý kôň" becomes "Zlty kon".
        /// A null argument throws when data.Length is read.
        /// </summary>
        public static string ConvertData(string data)
        {
            string convertedData = "";
            char dat;

            for (int i = 0; i < data.Length; i++)
            {
                dat = data[i];
                switch (dat)
                {
                    case 'á':
                        convertedData += 'a';
                        break;
                    case 'é':
                        convertedData += 'e';
                        break;
                    case 'í':
                        convertedData += 'i';
                        break;
                    case 'ó':
                        convertedData += 'o';
                        break;
                    case 'ú':
                        convertedData += 'u';
                        break;
                    case 'ý':
                        convertedData += 'y';
                        break;
                    case 'ĺ':
                        convertedData += 'l';
                        break;
                    case 'č':
                        convertedData += 'c';
                        break;
                    case 'ľ':
                        convertedData += 'l';
                        break;
                    case 'ž':
                        convertedData += 'z';
                        break;
                    case 'ť':
                        convertedData += 't';
                        break;
                    case 'š':
                        convertedData += 's';
                        break;
                    case 'ô':
                        convertedData += 'o';
                        break;
                    case 'ä':
                        convertedData += 'a';
                        break;
                    case 'ň':
                        convertedData += 'n';
                        break;
                    case 'ř':
                        convertedData += 'r';
                        break;
                    case 'ě':
                        convertedData += 'e';
                        break;
                    case 'ŕ':
                        convertedData += 'r';
                        break;
                    case 'ů':
                        convertedData += 'u';
                        break;

                    case 'Á':
                        convertedData += 'A';
                        break;
                    case 'É':
                        convertedData += 'E';
                        break;
                    case 'Í':
                        convertedData += 'I';
                        break;
                    case 'Ó':
                        convertedData += 'O';
                        break;
                    case 'Ú':
                        convertedData += 'U';
                        break;
                    case 'Ĺ':
                        convertedData += 'L';
                        break;
                    case 'Ý':
                        convertedData += 'Y';
                        break;
                    case 'Č':
                        convertedData += 'C';
                        break;
                    case 'Ď':
                        convertedData += 'D';
                        break;
                    case 'ď':
                        convertedData += 'd';
                        break;
                    case 'Ě':
                        convertedData += 'E';
                        break;
                    case 'Ľ':
                        convertedData += 'L';
                        break;

                    case 'Š':
                        convertedData += 'S';
                        break;
                    case 'Ť':
                        convertedData += 'T';
                        break;
                    case 'Ž':
                        convertedData += 'Z';
                        break;
                    case 'Ř':
                        convertedData += 'R';
                        break;
                    case 'Ň':
                        convertedData += 'N';
                        break;
                    case 'Ŕ':
                        convertedData += 'R';
                        break;
                    case 'Ů':
                        convertedData += 'U';
                        break;
                    case 'Ô':
                        convertedData += 'O';
                        break;
                    case 'Ä':
                        convertedData += 'A';
                        break;

                    // Characters outside the list, including accented letters that are not listed,
                    // such as 'ö', pass through as they are.
                    default:
                        convertedData += dat;
                        break;
                }
            }
            return convertedData;
        }

        /// <summary>
        /// Reads every record from the device into one GetAllRecords command. Each record is
        /// matched to a user and an item, gets its serial numbers attached, and is then deleted
        /// from the device. On any error inside the try block, the command gets a NoReadRecord
        /// error whose count is the number of records not finished. The port is closed afterwards,
        /// and an empty record list is set to null.
        /// </summary>
        public void ImportRecords(DataOut outBarc)
        {
            Command c = outBarc.Commands.Add(new Command(Command.CommandType.GetAllRecords));

            Login();
            // Both counts are read once. countSn goes down as serial numbers are taken, so the
            // loop below stops asking the device for more when none are left.
            int countRecords = cl8000l.GetCountRecords();
            int countSn = cl8000l.GetCountSerialNo();

            Processing.frmProgress.ProgressSet(countRecords, "Import záznamov...");

            c.Val = countRecords;

            // With no records, users are not read and nothing is deleted; c.Val stays 0.
            if (countRecords == 0)
            {
                Processing.frmProgress.ProgressReset();
                return;
            }

            int i = 0;
            try
            {
                // Users are loaded once so that each record's user id can be matched in memory.
                Users users = ImportUsers();

                c.Records = new Records();
                XmlSerializer ser = new XmlSerializer(typeof(Records));
                bool backup = false;

                // A backup path is used only when it is set and not empty. Its folder must already
                // exist, or the import stops before any record is read or deleted.
                if (outBarc.Setup.BackupFile != null) if (outBarc.Setup.BackupFile != "")
                    {
                        FileInfo f = new FileInfo(outBarc.Setup.BackupFile);
                        if (!f.Directory.Exists)
                            throw new Exception("Nie je možné importovať záznamy - neexistuje adresár pre zálohu " +
                                "(záloha by sa mala uložiť do: " + outBarc.Setup.BackupFile + ").");

                        backup = true;
                    }

                // Holds a serial number read from the device that has not yet matched a record. It
                // carries over to later records until a barcode matches.
                SerialNumber sn = null;
                for (; i < countRecords; i++)
                {
                    
                    CheckCloseRequest();
                    Processing.frmProgress.ProgressValue = i + 1;

                    TalvaVel.CL8000L.Record cr = cl8000l.GetRecord(false);
                    Record r = new Record();

                    r.BarCode = cr.Code;
                    r.ScanDateTime = cr.DateTime;
                    r.Quantity = cr.Quantity;

                    // User id "0" gets a bare User holding only that code. Any other id must be in
                    // the list read from the device, or the import fails at this record.
                    if (cr.UserId == "0")
                    {
                        r.User = new User();
                        r.User.UserCode = cr.UserId;
                    }
                    else
                        foreach (User u in users)
                            if (u.UserCode == cr.UserId)
                            {
                                r.User = u;
                                break;
                            }

                    if (r.User == null)
                        throw new Exception("K vyčítanému záznamu sa nepodarilo vyčítať príslušného užívateľa.");

                    // Item details are looked up by barcode. A null result leaves r.Item unset,
                    // and the record is still kept.
                    TalvaVel.CL8000L.Item csItem = cl8000l.GetItem(cr.Code);

                    if (csItem != null)
                    {
                        r.Item = new Item(null, csItem.Code, csItem.Name, csItem.Quantity, csItem.Price, csItem.InfoText, (Item.ItemAttributeType)csItem.Attribute);
                    }


                    c.Records.Add(r);

                    // The backup file is rewritten after each record with every record read so
                    // far.
                    if (backup)
                        BackupRecords(ser, c.Records, outBarc.Setup.BackupFile);


                    // One serial number is read whenever none is held; if its barcode equals the
                    // record's, it is attached and deleted. This repeats until the number attached
                    // equals the absolute quantity. A serial number that does not match stays in
                    // sn and ends the loop, to be tried against the next record. For example,
                    // quantity -2 followed by three matching serial numbers attaches two and
                    // leaves the third on the device.
                    int snFound = 0;
                    //check sn
                    while (true)
                    {
                        // Stops once every serial number counted at the start has been taken.
                        if (countSn == 0)
                            break;

                        if (sn == null)
                        {
                            sn = new SerialNumber();
                            TalvaVel.CL8000L.SerialNo sns = cl8000l.GetSN();

                            sn.Code = sns.No;
                            sn.BarCode = sns.BarCode;
                            sn.Negative = sns.Refund;
                        }

                        if (r.BarCode == sn.BarCode)
                        {
                            if (r.SerialNumbers == null) r.SerialNumbers = new SerialNumbers();
                            r.SerialNumbers.Add(sn.Copy());
                            snFound++;
                            sn = null;
                            countSn--;

                            if (backup)
                                BackupRecords(ser, c.Records, outBarc.Setup.BackupFile);

                            cl8000l.DeleteSN();
                            if (snFound == Math.Abs(r.Quantity))
                                break;
                        }

                        // sn is still set here only when its barcode did not match.
                        if (sn != null)
                            break;
                    }

                    // The record is deleted only after its serial numbers have been read and the
                    // backup written.
                    cl8000l.DeleteRecord();

                }

                //Vymazanie udajov
                int countRecordsLeft = cl8000l.GetCountRecords();
                // Serial numbers that matched no record can be left over; when no records remain,
                // DeleteAllRecords is called.
                int countSnLeft = cl8000l.GetCountSerialNo();

                if (countSnLeft > 0)
                { if (countRecordsLeft == 0) cl8000l.DeleteAllRecords(); }

                Processing.frmProgress.ProgressReset();
            }
            catch (Exception ex)
            {
                c.Error = new Error(Barc.Objects.Error.ErrorType.NoReadRecord, ex.Message);
                // i is the index of the record that failed, so this counts that record and every
                // one after it; failing on the third of ten gives 10 - 2 = 8.
                c.Error.Count = countRecords - i;
                outBarc.Error.Count += c.Error.Count;
            }
            finally
            {
                cl8000l.PortClose();
                // Replaces an empty list with null, so a command that read nothing carries no
                // Records value.
                if (c.Records != null) if (c.Records.Count == 0) c.Records = null;
            }
        }

        /// <summary>
        /// Reads users by 1-based position, from 1 up to the device's user count, and skips
        /// positions that return null. Each user gets the default profile id. A cancel stops it
        /// with OperationCanceledException, which reaches ImportRecords' catch.
        /// </summary>
        private Users ImportUsers()
        {
            Users users = new Users();
            Login();
            int countUsers = cl8000l.GetCountUsers();
            for (int i = 0; i < countUsers; i++)
            {
                CheckCloseRequest();

                TalvaVel.CL8000L.User u = cl8000l.GetUser(i + 1);
                if (u == null)
                    continue;
                users.Add(new User(u.UserId, null, UserProfiles.DefaultUserID, u.UserName, u.UserPin));
            }
            return users;
        }

        /// <summary>
        /// Serializes the whole record list to an XML string and loads it into an XmlDocument so
        /// that Processing.ChangePrefix can adjust it. It then overwrites the file in UTF-8, so the
        /// file always holds the list as it stands at the time of the call.
        /// </summary>
        private void BackupRecords(XmlSerializer serializer, Records recs, string file) 
        {

            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, recs);
            System.Xml.XmlDocument d = new System.Xml.XmlDocument();
            d.LoadXml(sw.GetStringBuilder().ToString());
            Processing.ChangePrefix(d);

            StreamWriter writer = new StreamWriter(file, false, System.Text.Encoding.UTF8);
            d.Save(writer);
            writer.Close();
        }

        /// <summary>
        /// Adds a GetCountRecords command holding the device's record count. A cancel or a login
        /// failure throws out of the method; only a failure of the count call itself is recorded as
        /// an error on the command.
        /// </summary>
        public void GetCountRecords(DataOut outBarc)
        {
            Processing.frmProgress.ProgressSet(1, "Vyčítanie počtu záznamov...");

            Command c = outBarc.Commands.Add(new Command(Barc.Objects.Command.CommandType.GetCountRecords));

            CheckCloseRequest();

            Login();
            try
            {
                c.Val = cl8000l.GetCountRecords();
                Processing.frmProgress.ProgressValue = 1;
            }
            catch (Exception error)
            {
                c.Error = new Error(Barc.Objects.Error.ErrorType.GetCountRecords, error.Message);
                c.Error.Count += 1;
                outBarc.Error.Count += 1;
            }
        }

        /// <summary>
        /// Logs in and adds each user to the device. A user that fails is copied, with its code,
        /// name, ID and a NoSendUser error, into a list. After the loop, or when the loop is left
        /// early, the failed users go into one AddUsers command. A login failure or a cancel is
        /// caught by the outer handler and added as an AddUsers error.
        /// </summary>
        public void ExportUsers(Users inUsers, DataOut outBarc)
        {
            Command c = null;
            try
            {
                Login();

                Users users = new Users();
                Processing.frmProgress.ProgressSet(inUsers.Count, "Export užívateľov...");

                try
                {
                    int i = 0;
                    foreach (User u in inUsers)
                    {
                        CheckCloseRequest();

                        Processing.frmProgress.ProgressValue = ++i;

                        try
                        {
                            if (!cl8000l.AddUser(new TalvaVel.CL8000L.User(u.UserCode, u.Name, u.Password)))
                                throw new Exception("Nepodarilo sa exportovať užívateľa " + u.Name + ".");
                            // Set as soon as one user is added, so that CloseBarc restarts the
                            // device.
                            wasExportUsers = true;
                        }
                        catch (Exception error)
                        {
                            User user = new User();
                            user.UserCode = u.UserCode;
                            user.Name = u.Name;
                            user.ID = u.ID;
                            user.Error = new Error(Error.ErrorType.NoSendUser, error.Message);
                            user.Error.Count = 1;

                            users.Add(user);
                        }
                    }

                    Processing.frmProgress.ProgressReset();
                }
                finally
                {
                    // Also runs on cancel, so users that failed before it are still reported
                    // before the outer catch records the cancel.
                    if (users.Count > 0)
                    {
                        c = outBarc.Commands.Add(new Command(Barc.Objects.Command.CommandType.AddUsers, users));
                        c.Error = new Error(Error.ErrorType.NoSendUser);
                        c.Error.Count = users.Count;

                        outBarc.Error.Count += users.Count;

                        // The command's text is taken from the most recent failed user.
                        if (users[users.Count - 1].Error != null)
                        {
                            c.Error.Text = users[users.Count - 1].Error.Text;
                        }
                        else
                            c.Error.Text = "Nastala chyba pri exportovaní užívateľa.";
                    }
                }
            }
            catch (Exception error)
            {
                // c is already set when failed users were reported before the exception, so the
                // cancel or error is added to that same command.
                if (c == null)
                    c = outBarc.Commands.Add(new Command(Barc.Objects.Command.CommandType.AddUsers, Error.ErrorType.NoSendUser));
                c.Error.Text = error.Message;
                c.Error.Count += 1;
                outBarc.Error.Count += 1; 
            }
        }

        /// <summary>
        /// Deletes every user on the device. A false result becomes an exception with empty text,
        /// so the catch records a DeleteAllUsers command with the NoDeleteUsers message. A login
        /// failure throws before the progress form is set.
        /// </summary>
        public void DeleteAllUsers(DataOut outBarc)
        {
            Login();
            Processing.frmProgress.ProgressSet(1, "Vymazanie užívateľov...");

            try
            {
                CheckCloseRequest();

                if (!cl8000l.DeleteAllUsers())
                    throw new Exception("");

                // Marks the users as changed, so that CloseBarc restarts the device.
                wasExportUsers = true;
                Processing.frmProgress.ProgressValue = 1;
            }
            catch (Exception error)
            {
                Command c = outBarc.Commands.Add(new Command(Barc.Objects.Command.CommandType.DeleteAllUsers, Error.ErrorType.NoDeleteUsers));
                c.Error.Text = error.Message;
            }

            Processing.frmProgress.ProgressReset();
        }

        /// <summary>
        /// Follows the same pattern as DeleteAllUsers for the items, reporting a failure as a
        /// DeleteAllItems command with NoDeleteItems. It leaves wasExportUsers unchanged.
        /// </summary>
        public void DeleteAllItems(DataOut outBarc)
        {
            Login();
            Processing.frmProgress.ProgressSet(1, "Vymazanie záznamov...");
            
            try
            {
                CheckCloseRequest();

                if (!cl8000l.DeleteAllItems())
                    throw new Exception("");

                Processing.frmProgress.ProgressValue = 1;
            }
            catch (Exception error)
            {
                Command c = outBarc.Commands.Add(new Command(Barc.Objects.Command.CommandType.DeleteAllItems, Error.ErrorType.NoDeleteItems));
                c.Error.Text = error.Message;
            }

            Processing.frmProgress.ProgressReset();
        }
        /// <summary>
        /// Returns null when no serial settings are given. The first three characters of the port
        /// name are dropped and the rest is parsed, so "COM3" gives 3, and a remainder that is not
        /// a number throws. Login runs right away, so a wrong device or one that does not answer
        /// fails here, before any operation.
        /// </summary>
        internal static IDevice InitDevice(DataIn barc)
        {
            if (barc.Setup.Device.RS232 == null)
                return null;

            ChiperLab8000L cl = new ChiperLab8000L(int.Parse(barc.Setup.Device.RS232.Port.Remove(0, 3)), barc.Setup.Device.RS232.Speed, barc.Setup.Device.ID);
            cl.Login();

            return cl;
        }
    }
}
