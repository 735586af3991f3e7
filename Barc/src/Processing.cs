/*
 * Runs one request file end to end. Process reads the request, opens the device on the first
 * command that needs one and passes each command to it, collecting results and errors in a
 * DataOut. That DataOut is written to the answer file in a finally block, so it is saved even when
 * the run throws. A failing command adds an error command and the loop goes on, while a failed
 * connection or a Cancel click ends the loop. frmProgress is static so Connect and the tests can
 * reach the window; CloseBarc handlers run once at the end of each run and are then dropped.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using Barc.Devices;
using Barc.Objects;

namespace Barc
{
    /// <summary>
    /// Spracuje požiadavku: vykoná jej príkazy na zariadení a zapíše odpoveď.
    /// </summary>
    public class Processing
    {
        public delegate void CloseBarcHandler();

        /// <summary>
        /// Na konci spracovania odhlási (alebo reštartuje) pripojené zariadenia.
        /// </summary>
        public static event CloseBarcHandler CloseBarc;

        /// <summary>
        /// Recreated by each Process call; Connect hands it the device so its Cancel button can
        /// reach CloseRequest.
        /// </summary>
        public static Forms.Progress frmProgress;

        /// <summary>
        /// Prefix všetkých elementov odpovede.
        /// </summary>
        const string Prefix = "ioBarc";

        public void Process(string inFile, string outFile)
        {
            DataOut outBarc = new DataOut();
            outBarc.Error = new Error();
            outBarc.Commands = new Commands();

            frmProgress = new Forms.Progress();
            frmProgress.Show();
            try
            {
                DataIn inBarc = DataIn.Deserialization(inFile);
                // The answer echoes the request's setup unless a later DeviceSetup command
                // replaces it.
                outBarc.Setup = inBarc.Setup;

                IDevice device = null;
                foreach (Command cmd in inBarc.Commands)
                {
                    // Zariadenie sa pripája až pri prvom príkaze, ktorý ho potrebuje.
                    if (device == null && cmd.OperationType != Command.CommandType.DeviceSetup)
                    {
                        // A request holding only DeviceSetup commands never opens the port; the
                        // DeviceSetup test asks for COM7 and still ends with no error.
                        device = Connect(inBarc, outBarc);
                        // Connect has already put NoConnect into the answer; every remaining
                        // command is skipped, so the answer lists no commands.
                        if (device == null)
                            break;
                    }

                    try
                    {
                        switch (cmd.OperationType)
                        {
                            case Command.CommandType.AddItems:
                                // The last argument tells ExportItems whether existing items are
                                // replaced (UpdateItems) or only new ones are accepted (AddItems).
                                device.ExportItems(cmd.Items, outBarc, false);
                                break;
                            case Command.CommandType.UpdateItems:
                                device.ExportItems(cmd.Items, outBarc, true);
                                break;
                            case Command.CommandType.AddUsers:
                                device.ExportUsers(cmd.Users, outBarc);
                                break;
                            case Command.CommandType.GetAllRecords:
                                device.ImportRecords(outBarc);
                                break;
                            case Command.CommandType.GetCountRecords:
                                device.GetCountRecords(outBarc);
                                break;
                            case Command.CommandType.DeleteAllUsers:
                                device.DeleteAllUsers(outBarc);
                                break;
                            case Command.CommandType.DeleteAllItems:
                                device.DeleteAllItems(outBarc);
                                break;
                            case Command.CommandType.DeviceSetup:
                                outBarc.Setup = DeviceSetup(outBarc.Setup);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Add merges this into an earlier command of the same type and keeps an
                        // error that command already has, so the text set here overwrites that
                        // error's text, and both counts grow by one for each failure.
                        Command c = outBarc.Commands.Add(new Command(cmd.OperationType, Command.GetErrorType(cmd.OperationType)));
                        c.Error.Text = ex.Message;
                        c.Error.Count += 1;
                        outBarc.Error.Count += 1;
                    }

                    // Zrušenie užívateľom ukončí spracovanie.
                    if (device != null && device.CloseRequest)
                        break;
                }
            }
            catch (Exception ex)
            {
                // Chyba mimo jednotlivých príkazov (napr. nečitateľná požiadavka) patrí do odpovede.
                outBarc.Error.Type = Error.ErrorType.Undefined;
                outBarc.Error.Text = ex.Message;
                outBarc.Error.Count += 1;
                // The bare throw keeps the original stack trace; the finally block below still
                // writes the answer before the exception reaches the caller.
                throw;
            }
            finally
            {
                if (CloseBarc != null)
                    CloseBarc();
                // The event is static, so handlers added during this run would otherwise fire
                // again at the end of the next one.
                CloseBarc = null;

                // OnFormClosing cancels every close, so disposing is the way this window goes
                // away.
                frmProgress.Dispose();

                // Every element gets the ioBarc prefix before saving; the GetAllRecords test
                // expects the root to be written as ioBarc:Barc.
                XmlDocument d = DataOut.Serialization(outBarc);
                ChangePrefix(d);
                StreamWriter writer = new StreamWriter(outFile, false, Encoding.UTF8);
                d.Save(writer);
                writer.Close();
            }
        }

        /// <summary>
        /// Pripojí zariadenie z nastavenia požiadavky; ak sa to nepodarí, chyba odpovede je NoConnect s dôvodom.
        /// </summary>
        private static IDevice Connect(DataIn inBarc, DataOut outBarc)
        {
            try
            {
                IDevice device = ChiperLab8000L.InitDevice(inBarc);
                if (device == null)
                    throw new Exception("Zariadenie nie je pripojené cez RS232.");

                // Set only on success, so Cancel has nothing to flag while no device is connected.
                frmProgress.Device = device;
                return device;
            }
            catch (Exception ex)
            {
                outBarc.Error.Type = Error.ErrorType.NoConnect;
                outBarc.Error.Text = ex.Message;
                outBarc.Error.Count += 1;
                // Null tells Process to stop its loop; the error type, text and count are already
                // set.
                return null;
            }
        }

        /// <summary>
        /// Zobrazí nastavenie zariadenia; vráti nastavenie, ktoré v ňom užívateľ nechal.
        /// </summary>
        private static Setup DeviceSetup(Setup setup)
        {
            // Serialized and prefixed the same way as the answer; Config edits this document in
            // place, which is why the setup is read back from it after the dialog closes.
            XmlDocument d = Tools.Xml.Serialization.Serialization.Serialize(setup, typeof(Setup));
            ChangePrefix(d);

            using (Form f = new Form())
            {
                CL8000L.Config config = new CL8000L.Config(d);
                config.Dock = DockStyle.Fill;
                f.Text = "Nastavenie zariadenia";
                f.ClientSize = config.Size;
                f.StartPosition = FormStartPosition.CenterScreen;
                f.Controls.Add(config);
                // Modal, so the run waits here until the user closes the window; the setup is read
                // back however the window was closed.
                f.ShowDialog();
            }

            // A changed prefix leaves local names and namespaces as they were, so XmlSerializer
            // still reads the setup from the same document.
            return (Setup)new XmlSerializer(typeof(Setup)).Deserialize(new XmlNodeReader(d));
        }

        /// <summary>
        /// Dá všetkým elementom prefix ioBarc; ich menné priestory ostávajú.
        /// </summary>
        public static void ChangePrefix(XmlDocument doc)
        {
            foreach (XmlNode node in doc.SelectNodes("//*"))
                node.Prefix = Prefix;
        }
    }
}
