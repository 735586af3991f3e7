using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the terminal stand-in (stubs/terminal.py, seeded with stubs/terminal.seed) on COM3 in a
    /// new directory and makes that directory current, as the README's start command does.
    /// </summary>
    sealed class Terminal : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Terminal).Assembly.Location), "../../../.."));

        readonly string previous = Environment.CurrentDirectory;
        readonly Process process;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "barc-" + Guid.NewGuid().ToString("N"));

        public Terminal()
        {
            Directory.CreateDirectory(Dir);
            process = Process.Start(new ProcessStartInfo("python3", "\"" + Root + "/stubs/terminal.py\" 3 \"" + Root + "/stubs/terminal.seed\"")
            {
                WorkingDirectory = Dir,
                UseShellExecute = false
            });
            for (int i = 0; i < 250 && !File.Exists(Path.Combine(Dir, "COM3")); i++)
                Thread.Sleep(20);
            Environment.CurrentDirectory = Dir;
        }

        /// <summary>The driver on the same port, logged in, for looking at what the terminal holds.</summary>
        public static TalvaVel.CL8000L Driver()
        {
            TalvaVel.CL8000L driver = new TalvaVel.CL8000L(3, 115200);
            Assert.True(driver.Login());
            return driver;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            process.Kill();
            process.WaitForExit();
            Directory.Delete(Dir, true);
        }
    }
}
