/*
 * Starts a Windows Forms tool that, given command-line arguments, processes a request file into a
 * response file, and with none opens the main form. RunProcess reads the /in: and /out: paths and
 * hands them to Processing.Process. An exception from either mode is shown in a message box when
 * allowed and is always written to the system event log.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Tools;

namespace Barc
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // /msg allows the error message box in command-line mode; form mode sets msg itself
            // before running.
            bool msg = false;
            foreach (string s in args) if (s == "/msg") msg = true;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            
            try
            {
                
                if (args != null) if (args.Length > 0)
                    {
                        RunProcess(args);
                        return;
                    }

                msg = true;
                Application.Run(new Form1());
            }
            catch (Exception ex)
            {
                // The event with the detail text goes to the system events under the source
                // Barc, where the message below sends the user; it is written after the message.
                EventInstance myEvent = new EventInstance(100, 100, EventLogEntryType.Error);
                string data = "Message: " + ex.Message + "\n\nStackTrace: " + ex.StackTrace + "\nType: " + ex.GetType().ToString();
                if (ex.InnerException != null)
                    data += "\nInner Exception: " + ex.InnerException.Message + "\nStackTrace: " + ex.InnerException.StackTrace + "\nType: " + ex.InnerException.GetType().ToString();

                // Without /msg, a command-line failure is only logged, with no dialog shown.
                if (msg)
                    MessageBox.Show("Pri vyčítavaní nastala chyba: \n" + ex.Message + "\nStackTrace: " + ex.StackTrace + '\r' + '\n' + "\nAplikácia bude ukončená! Popis chyby nájdete v systémových udalostiach.");
                EventLog.WriteEvent("Barc", myEvent, data);

            }
        }

        public static void Log(string text)
        {
        }

        /// <summary>
        /// Lowercases each argument, so the paths passed on are lowercase too, and removes every
        /// "/in:" or "/out:" in it; "/in:C:\A.xml" gives "c:\a.xml". Any argument containing '?'
        /// shows the usage text and returns without processing. A missing path throws.
        /// </summary>
        private static void RunProcess(string[] args)
        {
            string inFile = "";
            string outFile = "";
            foreach (string param in args)
            {
                string p = param.ToLower();

                if (p.IndexOf("/in:") >= 0)
                {
                    inFile = p.Replace("/in:", "").Trim();
                }

                if (p.IndexOf("/out:") >= 0)
                {
                    outFile = p.Replace("/out:", "").Trim();
                }

                if (p.IndexOf("?") >= 0)
                {
                    MessageBox.Show("Popis vstupnych parametrov:\n\t/in:file\t-vstupny dokument (poziadavka)\n\t/out:file\t-vystupny dokument (odpoved)", "Barc - help");
                    return;

                }
            }

            if (inFile == "" || outFile == "")
                throw new Exception("Neboli zadane spravne parametre.");

            new Processing().Process(inFile, outFile);

        }
    }
}
