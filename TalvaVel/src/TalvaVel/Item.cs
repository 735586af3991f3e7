using System;
using System.Collections.Generic;
using System.Text;

namespace TalvaVel
{
    public partial class CL8000L
    {

        /// <summary>
        /// Tovary v databázi mobilneho zariadenia.
        /// </summary>
        public class ItemsCollection : List<Item> { }

        /// <summary>
        /// Tovar v preberacom mobilu
        /// </summary>
        public class Item
        {
            private string code;
            private decimal price;
            private decimal quantity;
            private string name;
            private string infoText;
            private char attribute;
            private string send;

            // Konstruktor
            public Item(string code, decimal quantity, decimal price, string name, string infoText, char attribut)
            {
                this.attribute = attribut;
                this.Code = code;
                this.quantity = quantity;
                this.price = price;
                this.name = name;
                this.infoText = infoText;
                // Send is computed once here. Later property changes do not update it; AddItem
                // sends GetString() of the current values.
                this.Send = this.GetString();
            }

            /// <summary>
            /// Konstruktor vytvorí objekt s prázdnymi hodnotami
            /// </summary>
            public Item() 
            { 
            }

            /// <summary>
            /// Konstruktor, ktorí vytvorí inštanciu triedy s daným parametrem.
            /// </summary>
            /// <param name="text">String danej formy : "GUID" + "Get CITEM" + {uvozovky}{"Kod"}{medzera}{"Mnozstvo"} (Keby bol atribut ako 13-14 za mnozstvom (prvy bude 13)))||||||{uvozovky}|{enter}"</param>
            public Item(string text) 
            {
                CL8000L.Item.Parse(text, this);
            }

            /// <summary>
            /// Kód tovaru.
            /// </summary>
            public string Code
            {
                get { return this.code; }
                set 
                { 
                    this.code = value;
                    // Every stored code is padded to the device's fixed width.
                    this.code = NormalizeCode(this.code);
                }
            }

            /// <summary>
            /// Dodatočný text na torvare.
            /// </summary>
            public string InfoText
            {
                get { return this.infoText; }
                set { this.infoText = value; }
            }

            /// <summary>
            /// Názov tovaru.
            /// </summary>
            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            /// <summary>
            /// Cena tovaru.
            /// </summary>
            public decimal Price
            {
                get { return this.price; }
                set { this.price = value; }
            }

            /// <summary>
            /// Normalizuje kod pre zberač.
            /// </summary>
            /// <param name="code">Kod ktorey sa bude normalizovať</param>
            public static string NormalizeCode(string code)
            {
                // Codes of up to 13 characters are left-padded to 13, for example "123" becomes
                // ten spaces and then "123". Longer codes are padded to 64. A null code throws
                // NullReferenceException.
                if (code.Length <= 13)
                    code = code.PadLeft(13, ' ');
                else
                    code = code.PadLeft(64, ' ');

                // Only reachable for codes longer than 64, because PadLeft never shortens a
                // string.
                if (code.Length > 64) throw new ArgumentException("Kód má nesprávnu dĺžku. Jeho dĺžka nesmie byť väčšia ako 64.Kód (" + code.Length + "): " + code);

                return code;
            }


            /// <summary>
            /// Konvertuje dátovy typ Item na String.
            /// </summary>
            /// <returns>String pevnej dĺžky: Kod, Mnozstvo, Cena, Nazov, Info, Atribut</returns>
            public string GetString()
            {
                // Fixed widths are code 13 or 64, quantity 6, price 7, name 32, info 32 and
                // attribute 1, for 91 or 142 characters in total. Numbers are right-aligned with
                // "." as the decimal point, so 1,5 becomes "   1.5". Longer values are cut to
                // their leading characters. Null code, name or infoText throws.
                string[] pole ={
                    NormalizeCode(this.Code),
                    (this.quantity).ToString().Replace(BarcDecSepar, CL8000DecSepar).PadLeft(6, ' ').Substring(0, 6),
                    (this.price).ToString().Replace(BarcDecSepar, CL8000DecSepar).PadLeft(7, ' ').Substring(0, 7),
                    this.name.PadRight(32, ' ').Substring(0, 32),
                    this.infoText.PadRight(32, ' ').Substring(0, 32),
                    this.attribute.ToString()
                    };
                return String.Concat(pole);
            }

            /// <summary>
            /// Konvertovany objekt pre zberač
            /// </summary>
            public string Send
            {
                get { return this.send; }
                set { this.send = value; }
            }

            /// <summary>
            /// Konvertuje String na objekt Item.
            /// </summary>
            public static Item Parse(string text)
            {
                CL8000L.Item item = new CL8000L.Item();
                CL8000L.Item.Parse(text, item);

                // An empty or "0" reply leaves the name null: there is no item.
                return item.name == null ? null : item;
            }

            public static void Parse(string text, CL8000L.Item item)
            {
                if (text == "" || text.Trim() == "0")
                    item = null;
                else
                {
                    // Replies longer than 100 characters are taken to carry a 64-character code.
                    // The only valid lengths are 91 and 142, as produced by GetString.
                    int endCodeStrIndex = text.Length > 100 ? 64 : 13;

                    if (text.Length != (endCodeStrIndex == 64 ? 142 : 91))
                        throw new ArgumentException("Paremeter na konverziu položky nemá správnu dĺžku. \n Parameter: " + text);

                    item.code = text.Substring(0, endCodeStrIndex).Trim();
                    string q = text.Substring(endCodeStrIndex, 6).Trim();
                    // The offsets follow the field widths: quantity 6, price 7, name 32, info 32,
                    // then the attribute.
                    string p = text.Substring(6 + endCodeStrIndex, 7).Trim();
                    string n = text.Substring(13 + endCodeStrIndex, 32).Trim();
                    string i = text.Substring(45 + endCodeStrIndex, 32).Trim();
                    char m = text.Substring(77 + endCodeStrIndex, 1)[0];

                    // Blank numeric fields read as zero instead of failing decimal.Parse.
                    if (q == "") q = "0";
                    if (p == "") p = "0";

                    // The device's "." is turned back into the local separator before parsing with
                    // the current culture.
                    item.quantity = decimal.Parse(q.Replace(" ", "").Replace(CL8000DecSepar, BarcDecSepar));
                    item.price = decimal.Parse(p.Replace(" ", "").Replace(CL8000DecSepar, BarcDecSepar));

                    item.name = n;
                    item.infoText = i;
                    item.attribute = m;
                }
            }

            /// <summary>
            /// Načítané množstvo tovaru.
            /// </summary>
            public decimal Quantity
            {
                get { return this.quantity; }
                set { this.quantity = value; }
            }

            /// <summary>
            /// Atribút ktorý špecifikuje tovar. Hodnoty môžu byť 1 až 9.
            /// </summary>
            public char Attribute
            {
                get { return this.attribute; }
                set { this.attribute = value; }
            }
        }
    }
}
