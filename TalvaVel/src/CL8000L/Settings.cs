/*
 * Holds the device settings shown in the Config property grid: Settings carries one RS232
 * connection and a list of user profiles. Config fills Connection.Port from the setup XML and
 * writes it back as "COM" plus Port after each grid edit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;

using Tools.ComponentMode.Design;
using System.Xml.Serialization;

namespace CL8000L
{
    class Settings : ExpandableObject
    {
        RS232 con;

        public RS232 Connection
        {
            get { return this.con; }
            set { this.con = value; }
        }

        List<UserProfil> userProfiles = new List<UserProfil>();

        public List<UserProfil> UserProfiles
        {
            get { return this.userProfiles; }
            set { this.userProfiles = value; }
        }
    }

    class RS232 : ExpandableObject
    {
        int port;
        
        [XmlAttribute]
        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        int speed = 115200;

        /// <summary>
        /// Speed has no setter and nothing here assigns the field after its initializer, so it
        /// always reads 115200; ReadOnly(true) also shows it as read-only in the grid.
        /// </summary>
        [XmlAttribute]
        [ReadOnly(true)]
        public int Speed
        {
            get { return this.speed; }
        }
    }

    class UserProfil : ExpandableObject
    {
        private string name;

        [XmlAttribute]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private int profileID;

        [XmlAttribute]
        public int ProfileID
        {
            get { return this.profileID; }
            set { this.profileID = value; }
        }

        int timeOfMsg;

        public int TimeOfMsg
        {
            get { return this.timeOfMsg; }
            set { this.timeOfMsg = value; }
        }
    }
}
