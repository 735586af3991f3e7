using System;
using System.IO.Ports;
using System.Globalization;

namespace TalvaVel
{
    /// <summary>
    /// Typy komunikací
    /// </summary>
    public enum CommunicationType
    {
        None = 0,
        SerialPort = 1, 
        SerialIR = 2
    }

    /// <summary>
    /// Trieda reprezentujúcia prenosny zberač TalvaVel 8000L
    /// </summary>
    public partial class CL8000L
    {
        /// <summary>
        /// Zberač vie prijímať rôzne komunikačné rýchlosti. Jeho preddefinovaná komunikačná rýchlosť je 9600.
        /// </summary>
        public enum BautRate
        {
            /// <summary>
            /// Each member's numeric value is the byte written to the device when switching speed,
            /// so the values must stay consecutive from this start.
            /// </summary>
            R9600 = 0x32,
            R19200,
            R38400,
            R57600,
            R115200,
        }

        /// <summary>
        /// Čiarkaný bod. CL8000 používa ako deliaci znak ".". .Net Framework ma podla nastavení pri desiatinnem cisle ako delici " - " alebo " , ". 
        /// Aby nedoslo pri exportovaní na zberač k chybám konvertuje sa panujuci deliaci znak na ".".
        /// </summary>
        private static readonly string CL8000DecSepar = ".";

        /// <summary>
        /// Panujuci desiatinný deliaci znak(" - " alebo " , ")
        /// </summary>        
        private static readonly string BarcDecSepar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

        /// <summary>
        /// Delegát pre udalosť ReceiveRecord.
        /// </summary>
        /// <param name="rec">Prijaté dáta.</param>
        /// <param name="time">Čas prijatia a prítomnosti udalosti.</param>
        public delegate bool ReceiveRecordFromDevice(string rec, DateTime time);
    }
}
