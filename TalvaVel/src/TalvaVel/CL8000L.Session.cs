namespace TalvaVel
{
    /// <summary>
    /// Commands for TalvaVel 8000L 
    /// </summary>
    public partial class CL8000L
    {
        /// <summary>
        /// Požiada zberač o reset.
        /// </summary>
        /// <returns>True == reset.</returns>
        public bool Restart()
        {
            try
            {
                WriteData("Restart");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }	

        /// <summary>
        /// Prihlási na komunikáciu s zberačom. Bez prihlásenia nepôjde nastavovať databázu čitačky.
        /// </summary>
        public bool Login()
        {
            try
            {
                // Checked without the login guard because the expected reply is "OK", not data.
                WriteData("Hallo");
                if (ReadLineAnswer(false) == "OK")
                    return true;

                return false;
            }
            finally
            {
                PortClose();
            }
        }   

        /// <summary>
        /// Odhlási z komunikácie s zberačom.
        /// </summary>
        /// <returns>True == zatvorenie portu pre komunikáciu.</returns>
        public bool Logout()
        {
            try
            {
                // Only a "1" reply counts as a successful logout.
                WriteData("Bay");
                return ReadBoolAnswer();
            }
            finally
            {
                PortClose();
            }
        }
    }
}
