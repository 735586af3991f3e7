using Barc.Objects;

namespace Barc.Devices
{
    /// <summary>
    /// Typy zariadení, s ktorými Barc vie pracovať.
    /// </summary>
    public enum DeviceType
    {
        TalvaVel8000L
    }

    /// <summary>
    /// Zariadenie, na ktorom Processing vykonáva príkazy požiadavky.
    /// </summary>
    interface IDevice
    {
        DeviceType DeviceType { get; }

        /// <summary>
        /// Nastavené tlačidlom Zrušiť v okne priebehu; bežiaci príkaz sa preruší.
        /// </summary>
        bool CloseRequest { get; set; }

        void ExportItems(Items items, DataOut outBarc, bool update);
        void ExportUsers(Users inUsers, DataOut outBarc);
        void ImportRecords(DataOut outBarc);
        void GetCountRecords(DataOut outBarc);
        void DeleteAllUsers(DataOut outBarc);
        void DeleteAllItems(DataOut outBarc);
    }
}
