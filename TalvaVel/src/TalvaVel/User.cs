/*
 * Represents one collector user in the fixed 21-character layout the device exchanges: a
 * one-character id, a 16-character name and a 4-character PIN. GetString builds that layout for
 * AddUser and Parse reads it back from GetUser replies; the setters pad values, while Parse stores
 * trimmed text directly in the fields.
 */
using System;
using System.Collections.Generic;

namespace TalvaVel
{
    public partial class CL8000L
    {
        /// <summary>
        /// Reprezentuje užívateľa mobilného zariadenia.
        /// </summary>
        public class User
        {
            private string userId;
            private string userName;
            private string userPin;
            


            public User(string userId, string userName, string userPin)
            {
                this.userId = userId;
                this.UserName = userName;
                this.UserPin = userPin;
            }

            public User(string text)
            {
                // An empty or "0" reply leaves every field null, which GetUser checks through
                // UserName to return null.
                CL8000L.User.Parse(text, this);
            }

            /// <summary>
            /// Used by Parse(string) so the fields start null and an empty reply can be told apart.
            /// </summary>
            private User()
            {
            }

            /// <summary>
            /// Id uživateľa
            /// </summary>
            public string UserId
            {
                get { return this.userId; }
                set { this.userId = value; }
            }

            /// <summary>
            /// Meno uživateľa
            /// </summary>
            public string UserName
            {
                get { return this.userName; }
                set 
                { 
                    this.userName = value;
                    if(this.userName.Length <= 16) this.userName = this.userName.PadRight(16, ' ');
                    // A longer name is assigned through the property again, so the setter runs
                    // once more on the 16-character cut; e.g. 20 characters keep their first 16.
                    if(this.UserName.Length > 16) this.UserName = this.UserName.Remove(16);
                }
            }

            /// <summary>
            /// Nastavenie pinu uživateľa
            /// </summary>
            public string UserPin
            {
                get { return this.userPin; }
                set
                {
                    this.userPin = value;
                    if (this.userPin.Length <= 4) this.userPin = this.userPin.PadRight(4, ' ');
                }
            }

            /// <summary>
            /// Vráti dáta typu user zaradene v poli.
            /// </summary>
            /// <returns>Param: UserId, UserName, UserPin.</returns>
            public string GetString()
            {
                // Values set through the setters are already padded; the padding here matters
                // after Parse, which stores trimmed text, so a parsed 3-letter name is sent with
                // 13 spaces added.
                return this.userId + this.UserName.PadRight(16, ' ') + this.UserPin.PadRight(4, ' ');
            }

            /// <summary>
            /// Konvertuje String na User
            /// </summary>
            public static CL8000L.User Parse(string user)
            {
                CL8000L.User u = new CL8000L.User();
                CL8000L.User.Parse(user, u);

                // An empty or "0" reply leaves the name null: there is no user.
                return u.userName == null ? null : u;

            }

            public static void Parse(string user, CL8000L.User u)
            {
                // Setting u to null only changes the local parameter; the caller's object keeps
                // its null fields.
                if(user == "" || user.Trim() == "0")
                    u = null;
                else
                {
                    if(user.Length != 21) throw new ArgumentException("Paremeter na konverziu užívateľa nemá správnu dĺžku.\n Parameter: " + user);
                    // Layout: index 0 is the id, 1 to 16 the name, 17 to 20 the PIN, each trimmed.
                    string userId = user[0].ToString().Trim();
                    string userName = user.Substring(1, 16).Trim();
                    string userPin = user.Substring(17, 4).Trim();

                    u.userId = userId;
                    u.userName = userName;
                    u.userPin = userPin;
                }
            }
        }
    }
}
