/*
 * Console entry point that polls for attached devices until a key is pressed. When a device
 * appears it prints the fields of the first entry and asks the user for a file. It then opens an
 * FtdiPort on that device's serial number with fixed line settings, writes the file's bytes, and
 * makes one read after a pause. Cancelling the dialog or failing to read the file leaves the loop
 * and ends the program.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace VelroRia.Ftd2xx
{
    internal static class Program
    {
        private static FtdiPort ftdiPort;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Console.WriteLine("Waiting for device...");
            // Each pass clears the console and queries the device list again, with no wait between
            // passes.
            while (!Console.KeyAvailable)
            {
                Console.Clear();

                FtDeviceListInfoNode[] info = D2XX.GetDeviceInfoList();

                if (info.Length > 0)
                {
                    Console.WriteLine("Found device!");

                    // Prints every public field of the first node through reflection, so any field
                    // added to the struct appears here too.
                    foreach (var fi in typeof(FtDeviceListInfoNode).GetFields())
                    {
                        Console.WriteLine($"{fi.Name}: {fi.GetValue(info[0])}");
                    }

                    var fd = new OpenFileDialog();
                    fd.Title = "Please select file to write...";
                    // A cancelled dialog ends the loop, and with it the program.
                    if (fd.ShowDialog() != DialogResult.OK)
                        break;

                    byte[] data = null;
                    try
                    {
                        data = File.ReadAllBytes(fd.FileName);
                    }
                    catch
                    {
                        Console.WriteLine($"Could not open file {fd.FileName}.");
                        // Any exception from reading the file is caught here and ends the loop.
                        break;
                    }

                    // Only the first device in the list is used, and it is picked by its serial
                    // number.
                    ftdiPort = new FtdiPort() { SerialNumber = info[0].SerialNumber };
                    ftdiPort.DataReceived += ftdiPort_DataReceived;

                    // Line settings are applied inside Open, so they are set before it: 115200 baud,
                    // 8 data bits, no parity, one stop bit, no handshake.
                    ftdiPort.BaudRate = 115200;
                    ftdiPort.DataBits = 8;
                    ftdiPort.Parity = System.IO.Ports.Parity.None;
                    ftdiPort.StopBits = System.IO.Ports.StopBits.One;
                    ftdiPort.Handshake = System.IO.Ports.Handshake.None;

                    ftdiPort.Open();

                    ftdiPort.Write(data, 0, data.Length);

                    var buffer = new byte[256];

                    // Waits one second after the write before a single read of up to 256 bytes.
                    Thread.Sleep(1000);

                    ftdiPort.Read(buffer, 0, buffer.Length);

                    // Ends the program after this single transfer.
                    return;
                }
            }
        }

        /// <summary>
        /// Subscribed before Open; it only logs that the event fired.
        /// </summary>
        private static void ftdiPort_DataReceived(object sender, EventArgs e)
        {
            Console.WriteLine("Data Received!");
        }
    }
}
