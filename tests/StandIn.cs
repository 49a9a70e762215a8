using System;
using System.IO;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Settings of the stand-in FTDI driver (stubs/ftd2xx): one adapter with a cradle and a
    /// dosimeter, unplugged or undocked through flag files.
    /// </summary>
    internal static class StandIn
    {
        public const string AdapterSerial = "FTSTUB01";
        public const uint PdmSerial = 12345;
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "doseviewer-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string UnpluggedFlag = Path.Combine(Folder, "unplugged");
        public static readonly string UndockedFlag = Path.Combine(Folder, "undocked");
        public static readonly string FlashFile = Path.Combine(Folder, "flash.bin");

        static StandIn()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("FTSTUB_SERIAL", AdapterSerial);
            Environment.SetEnvironmentVariable("FTSTUB_PDM_SERIAL", PdmSerial.ToString());
            Environment.SetEnvironmentVariable("FTSTUB_UNPLUGGED", UnpluggedFlag);
            Environment.SetEnvironmentVariable("FTSTUB_PDM_UNDOCKED", UndockedFlag);
            Environment.SetEnvironmentVariable("FTSTUB_PDM_FLASH", FlashFile);
            // Application.StartupPath is the test host's folder; the program's data files sit next to the tests.
            var args = Environment.GetCommandLineArgs();
            args[0] = typeof(StandIn).Assembly.Location;
            mono_runtime_set_main_args(args.Length, args);
        }

        [System.Runtime.InteropServices.DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        public static void Init() { }

        public static bool Plugged { set { SetFlag(UnpluggedFlag, !value); } }
        public static bool Docked { set { SetFlag(UndockedFlag, !value); } }

        private static void SetFlag(string path, bool on)
        {
            if (on) File.WriteAllText(path, "");
            else File.Delete(path);
        }

        /// <summary>Polls until the condition holds, running the message loop in between.</summary>
        public static bool Pump(Func<bool> condition, int ms = 10000)
        {
            return WaitFor(() => { System.Windows.Forms.Application.DoEvents(); return condition(); }, ms);
        }

        /// <summary>
        /// Joins the stand-in cradle as Cradle does (link, socket 0, a polled dosimeter) and runs
        /// the job; the link is closed before the test ends, as xunit waits for its workers.
        /// </summary>
        public static void WithDosimeter(Action<RealPDM> job)
        {
            var link = new FtdiCradleDataLink { PortName = AdapterSerial };
            link.Open();
            try
            {
                var pdm = new RealPDM(new DeviceSocketManager(link).GetDeviceSocket(0));
                pdm.PollConnection();
                job(pdm);
            }
            finally
            {
                link.Close();
            }
        }

        /// <summary>Polls until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.Now > until) return false;
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }
}
