/*
 * Drives Processing.Process through whole request files. Request writes request.xml with the
 * device ID, the port and an optional backup file in Setup, followed by the given commands. Run
 * processes that file into answer.xml and reads it back, and each test then checks the answer and,
 * through the driver, what the Terminal holds. Further tests cover a failed connection, Cancel, an
 * unreadable request, a batch start without parameters, Form1's button and the DeviceSetup dialog;
 * the last two drive Windows Forms from a timer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Barc;
using Barc.Objects;
using Xunit;

namespace Tests
{
    /// <summary>The batch run, Processing.Process, against the terminal stand-in, one test a command.</summary>
    public class ProcessTests
    {
        /// <summary>
        /// Two items: 8581234567890, with diacritics in its name, and 12345, which the Terminal
        /// already holds as Mlieko.
        /// </summary>
        const string Items = "<Command Operation='AddItems'><Items>"
            + "<Item><BarCode>8581234567890</BarCode><Name>Čierny čaj</Name><Price>2.5</Price><Quantity>1</Quantity><Text>Čaj</Text></Item>"
            + "<Item><BarCode>12345</BarCode><Name>Mlieko</Name><Price>1</Price><Quantity>1</Quantity><Text>x</Text></Item>"
            + "</Items></Command>";

        /// <summary>Writes the request, runs it as Program does and reads the answer back.</summary>
        internal static DataOut Run(string commands, string id = "8000L-0001", string port = "COM3", string backup = null)
        {
            Request(commands, id, port, backup);
            new Processing().Process("request.xml", "answer.xml");
            return DataOut.Deserialization("answer.xml");
        }

        /// <summary>
        /// The defaults match the Terminal's ID and port, so Connect succeeds unless a test passes
        /// other values.
        /// </summary>
        static void Request(string commands, string id = "8000L-0001", string port = "COM3", string backup = null)
        {
            File.WriteAllText("request.xml", "<Barc xmlns='http://wellarex.com/schemas/Barc/1.0/requestCommands.xsd' xmlns:s='http://wellarex.com/schemas/Barc/1.0/setupDevice.xsd'>"
                + "<Setup><s:Device ID='" + id + "'><s:RS232 Port='" + port + "' Speed='115200'/></s:Device>"
                + (backup == null ? "" : "<s:BackupFile>" + backup + "</s:BackupFile>") + "</Setup>"
                + "<Commands>" + commands + "</Commands></Barc>");
        }

        [Fact]
        public void AddItemsSendsNewItemsWithoutDiacriticsAndAnswersTheRefusedOnes()
        {
            using (new Terminal())
            {
                DataOut answer = Run(Items);

                Command c = answer.Commands.Single();
                Assert.Equal(Command.CommandType.AddItems, c.OperationType);
                // Only the refused item, 12345, comes back, marked NoSendItem; the written XML
                // carries error code 2 and the fixed message with the ioBarc prefix.
                Assert.Equal("12345", c.Items.Single().BarCode.Trim());
                Assert.Equal(Error.ErrorType.NoSendItem, c.Items[0].Error.Type);
                Assert.Contains("<ioBarc:Error Code=\"2\" Count=\"1\">Nepodarilo sa exportovať položku.</ioBarc:Error>", File.ReadAllText("answer.xml"));
                Assert.Equal(1, c.Error.Count);
                Assert.Equal(1, answer.Error.Count);

                TalvaVel.CL8000L driver = Terminal.Driver();
                // The accepted item reached the Terminal with its diacritics removed.
                Assert.Equal("Cierny caj", driver.GetItem("8581234567890").Name);
                Assert.Equal("Mlieko", driver.GetItem("12345").Name);
            }
        }

        [Fact]
        public void UpdateItemsReplacesTheItem()
        {
            using (new Terminal())
            {
                DataOut answer = Run(Items.Replace("AddItems", "UpdateItems"));

                // Commands that succeed leave nothing in the answer.
                Assert.Empty(answer.Commands);
                Assert.Equal(0, answer.Error.Count);
                TalvaVel.CL8000L driver = Terminal.Driver();
                Assert.Equal(1m, driver.GetItem("12345").Price);
                // 12345 was replaced with the request's price, so the count is the Terminal's two
                // items plus the one new item.
                Assert.Equal(3, driver.GetCountItems());
            }
        }

        [Fact]
        public void AddUsersSendsUsersAndAnswersTheRefusedOnes()
        {
            using (new Terminal())
            {
                DataOut answer = Run("<Command Operation='AddUsers'><Users>"
                    + "<User><UserCode>3</UserCode><Name>Peter Novak</Name><Password>1111</Password></User>"
                    + "<User><UserCode>12</UserCode><Name>Eva Mala</Name><Password>2222</Password></User>"
                    + "</Users></Command>");

                Command c = answer.Commands.Single();
                // User 12 is refused, as the two-character id in DriverTests was, while user 3 is
                // added; the Terminal's two users plus one make 3.
                Assert.Equal("12", c.Users.Single().UserCode);
                Assert.Equal(Error.ErrorType.NoSendUser, c.Error.Type);
                Assert.Equal(1, c.Error.Count);
                Assert.Equal(1, answer.Error.Count);
                TalvaVel.CL8000L driver = Terminal.Driver();
                Assert.Equal("Peter Novak", driver.GetUser('3').UserName);
                Assert.Equal(3, driver.GetCountUsers());
            }
        }

        [Fact]
        public void GetAllRecordsAnswersRecordsWithUsersItemsAndSerialNumbersAndBacksThemUp()
        {
            using (Terminal t = new Terminal())
            {
                // The backup folder has to exist; the next test shows what happens when it does
                // not.
                Directory.CreateDirectory("backup");
                DataOut answer = Run("<Command Operation='GetAllRecords'/>", backup: "backup/records.xml");

                // The first line holds the XML declaration, so the second holds the root, which
                // must carry the ioBarc prefix.
                Assert.StartsWith("<ioBarc:Barc ", File.ReadAllLines("answer.xml")[1]);
                Command c = answer.Commands.Single();
                Assert.Null(c.Error);
                Assert.Equal(3, c.Val);
                // Records are joined with users and items: 777 has no item and a user code of 0
                // with no name, and serial numbers are grouped under their record.
                Assert.Equal(new[] { "8580000000011", "12345", "777" }, c.Records.Select(r => r.BarCode));
                Assert.Equal(new[] { "Jozef Mrkva", "Anna Kovacova", null }, c.Records.Select(r => r.User.Name));
                Assert.Equal("0", c.Records[2].User.UserCode);
                Assert.Equal(new[] { "Chlieb", "Mlieko", null }, c.Records.Select(r => r.Item == null ? null : r.Item.Name));
                Assert.Equal(new[] { "SN-B1", "SN-B2" }, c.Records[1].SerialNumbers.Select(s => s.Text));
                Assert.Equal("SN-A1", c.Records[0].SerialNumbers.Single().Text);

                string backup = File.ReadAllText("backup/records.xml");
                Assert.Contains("SN-B2", backup);
                Assert.Contains("<ioBarc:BarCode>777</ioBarc:BarCode>", backup);
                TalvaVel.CL8000L driver = Terminal.Driver();
                // After a successful backup the records and serial numbers are cleared from the
                // Terminal.
                Assert.Equal(0, driver.GetCountRecords());
                Assert.Equal(0, driver.GetCountSerialNo());
            }
        }

        [Fact]
        public void GetAllRecordsWithoutTheBackupFolderKeepsTheRecordsAndAnswersTheError()
        {
            using (new Terminal())
            {
                DataOut answer = Run("<Command Operation='GetAllRecords'/>", backup: "missing/records.xml");

                Command c = answer.Commands.Single();
                Assert.Equal(Error.ErrorType.NoReadRecord, c.Error.Type);
                Assert.Contains("neexistuje adresár", c.Error.Text);
                // Each of the 3 records counts once in both the command's error and the answer's
                // error, and the Terminal keeps all three records.
                Assert.Equal(3, c.Error.Count);
                Assert.Equal(3, answer.Error.Count);
                Assert.Equal(3, Terminal.Driver().GetCountRecords());
            }
        }

        [Fact]
        public void GetCountRecordsAnswersTheCount()
        {
            using (new Terminal())
                Assert.Equal(3, Run("<Command Operation='GetCountRecords'/>").Commands.Single().Val);
        }

        [Fact]
        public void DeleteAllUsersAndItemsEmptyTheTerminal()
        {
            using (new Terminal())
            {
                DataOut answer = Run("<Command Operation='DeleteAllUsers'/><Command Operation='DeleteAllItems'/>");

                Assert.Empty(answer.Commands);
                TalvaVel.CL8000L driver = Terminal.Driver();
                Assert.Equal(0, driver.GetCountUsers());
                Assert.Equal(0, driver.GetCountItems());
            }
        }

        [Theory]
        [InlineData("COM9", "8000L-0001", "")]
        [InlineData("COM3", "8000L-0002", "Sériové číslo pripojeného zariadenia: 8000L-0001")]
        public void NoTerminalOrAnotherIdAnswersNoConnect(string port, string id, string reason)
        {
            using (new Terminal())
            {
                // Both commands are skipped after the failed connection, so the answer has no
                // commands and the Terminal keeps its 2 items.
                DataOut answer = Run("<Command Operation='GetCountRecords'/><Command Operation='DeleteAllItems'/>", id, port);

                Assert.Equal(Error.ErrorType.NoConnect, answer.Error.Type);
                // The reason is empty when nothing answers on the port, and it names the connected
                // serial number when the ID differs.
                Assert.Contains(reason, answer.Error.Text);
                Assert.Empty(answer.Commands);
                Assert.Equal(2, Terminal.Driver().GetCountItems());
            }
        }

        [Fact]
        public void CancelStopsTheRun()
        {
            using (new Terminal())
            using (Timer timer = new Timer { Interval = 1 })
            {
                // Clicks Cancel as soon as Connect has given the window a device; the timer ticks
                // during the progress window's DoEvents calls.
                timer.Tick += delegate
                {
                    if (Processing.frmProgress.Device != null)
                        Processing.frmProgress.Controls.OfType<Button>().Single().PerformClick();
                };
                timer.Start();
                DataOut answer = Run(Items + "<Command Operation='DeleteAllItems'/>");

                // The run stops inside AddItems, which is reported as interrupted, and
                // DeleteAllItems never runs, so 2 items are left.
                Command c = answer.Commands.Single();
                Assert.Equal(Command.CommandType.AddItems, c.OperationType);
                Assert.Contains("prerušená", c.Error.Text);
                Assert.Equal(1, answer.Error.Count);
                Assert.Equal(2, Terminal.Driver().GetCountItems());
            }
        }

        [Fact]
        public void AFailedRunStillWritesTheAnswerAndThrows()
        {
            using (new Terminal())
            {
                // This request makes the run throw; the finally block still writes an answer with
                // a single Undefined error.
                File.WriteAllText("request.xml", "<Barc/>");
                Assert.ThrowsAny<InvalidOperationException>(() => new Processing().Process("request.xml", "answer.xml"));
                DataOut answer = DataOut.Deserialization("answer.xml");
                Assert.Empty(answer.Commands);
                Assert.Equal(Error.ErrorType.Undefined, answer.Error.Type);
                Assert.Equal(1, answer.Error.Count);
            }
        }

        [Fact]
        public void AFailedBatchStartWithoutMsgWritesTheEvent()
        {
            string events = Path.Combine(Path.GetTempPath(), "barc-events-" + Guid.NewGuid().ToString("N"));
            // Starts the program under mono with only /in: and routes Mono's event log to a local
            // folder through MONO_EVENTLOG_TYPE, where the Application log must hold the parameter
            // error.
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + typeof(Processing).Assembly.Location + "\" /in:request.xml") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + events;
            System.Diagnostics.Process.Start(start).WaitForExit();

            Assert.Contains("Neboli zadane spravne parametre.", File.ReadAllText(Directory.GetFiles(Path.Combine(events, "Application"), "*.log").Single()));
            Directory.Delete(events, true);
        }

        [Fact]
        public void Form1RunsTheRequestOfItsFiles()
        {
            using (new Terminal())
            using (Form1 form = new Form1())
            {
                // The request is written first; the button then takes the file names from the text
                // boxes.
                Request("<Command Operation='GetCountRecords'/>");
                form.Show();
                form.Controls["textBoxIn"].Text = "request.xml";
                form.Controls["textBoxOut"].Text = "answer.xml";
                ((Button)form.Controls["buttonProcess"]).PerformClick();

                Assert.Equal(3, DataOut.Deserialization("answer.xml").Commands.Single().Val);
            }
        }

        [Fact]
        public void DeviceSetupAnswersThePortTheUserSetsInThePanel()
        {
            using (new Terminal())
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Waits until the modal DeviceSetup window is open; the timer keeps ticking
                    // because ShowDialog runs its own message loop.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<CL8000L.Config>().Any());
                    if (dialog == null)
                        return;
                    timer.Stop();
                    // What the grid does when the user types 5 into Connection/Port.
                    PropertyGrid grid = dialog.Controls[0].Controls.OfType<PropertyGrid>().Single();
                    GridItem port = Find(grid.SelectedGridItem, "Connection").GridItems["Port"];
                    object old = port.Value;
                    port.PropertyDescriptor.SetValue(port.Parent.Value, 5);
                    // Setting the value alone raises no grid event, so OnPropertyValueChanged is
                    // called through reflection, as the grid does for a typed value.
                    typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(grid, new object[] { new PropertyValueChangedEventArgs(port, old) });
                    dialog.Close();
                };
                timer.Start();

                // The request asks for COM7, and DeviceSetup alone opens no connection, so the
                // answer shows the port set in the panel, the ID unchanged and no error.
                DataOut answer = Run("<Command Operation='DeviceSetup'/>", port: "COM7");

                // The port number 5 set in the grid comes back as COM5 in the setup.
                Assert.Equal("COM5", answer.Setup.Device.RS232.Port);
                Assert.Equal("8000L-0001", answer.Setup.Device.ID);
                Assert.Equal(0, answer.Error.Count);
            }
        }

        /// <summary>
        /// Climbs to the root item and searches its children and their children for the label;
        /// deeper items are not searched.
        /// </summary>
        static GridItem Find(GridItem item, string label)
        {
            while (item.Parent != null)
                item = item.Parent;
            return item.GridItems.Cast<GridItem>().SelectMany(i => new[] { i }.Concat(i.GridItems.Cast<GridItem>())).First(i => i.Label == label);
        }
    }
}
