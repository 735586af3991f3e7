using System;

namespace TalvaVel
{
    /// <summary>
    /// Správa záznamov v databazi(na jeden kod môže byť viacero záznamov, ktoré je nutné načítat pomocou funkcie CL8000L.GetRecord)
    /// </summary>
    public partial class CL8000L
    {   
        /// <summary>
        /// Záznamy z databanky mobilného zariadenia
        /// </summary>
        public class Record
        {
            private string code;
            private decimal quantity;
            private string userId;
            private DateTime dateTime;

            public Record(string record)
            {
                this.ConvertToRecord(record);
            }

            /// <summary>
            /// Konvertuje reťazec na Record.
            /// </summary>
            /// <param name="record">Reťazec : Kod|||Mnozstvo-Id uzivatela-Crlf</param>
            public void ConvertToRecord(string record)
            {
                // Records longer than 30 characters carry a 64-character code, otherwise a
                // 13-character one. Either way the layout is code, quantity 6, user id 1 and a
                // timestamp of 8.
                int endCodeStrIndex = record.Length > 30 ? 64 : 13;
                
                this.code = record.Substring(0, endCodeStrIndex).Trim();

                // Blank quantity reads as 0. The "." from the device is converted so the current
                // culture can parse it.
                string q = record.Substring(endCodeStrIndex, 6).Replace(CL8000DecSepar, BarcDecSepar).Trim();
                if(q == "") q = "0";
                quantity = decimal.Parse(q);

                this.userId = record.Substring(endCodeStrIndex + 6, 1).Trim();


                IFormatProvider iFormatProvider = new System.Globalization.CultureInfo("sk-SK");
                // The timestamp has no year, so ParseExact fills in the current year. "03151420"
                // becomes 15 March, 14:20. Record is parsed in the sk-SK culture.
                this.dateTime = DateTime.ParseExact(record.Substring(endCodeStrIndex + 7, 8), "MMddHHmm", iFormatProvider);
            }

            /// <summary>
            /// Kód tovaru
            /// </summary>
            public string Code
            {
                get { return this.code; }
                set { this.code = value; }
            }

            /// <summary>
            /// Množstvo tovaru
            /// </summary>
            public decimal Quantity
            {
                get { return this.quantity; }
                set { this.quantity = value; }
            }

            /// <summary>
            /// Id uživateľa ktorý zmenil záznam(pri exporte zberačom je id = 1)
            /// </summary>
            public string UserId
            {
                get { return this.userId; }
                set { this.userId = value; }
            }

            /// <summary>
            /// Dátum v a čas zmeny v záznamu
            /// </summary>
            public DateTime DateTime
            {
                get { return this.dateTime; }
                set { this.dateTime = value; }
            }
        }
    }
}
