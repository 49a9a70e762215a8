using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace VelroRia
{
    /// <summary>
    /// Backgroud thread for rescanning available ports and comparing against a previous port list.
    /// </summary>
    public class SerialPortFinder : BackgroundWorker
    {
        /// <summary>
        /// Interval in milliseconds between port scans.
        /// </summary>
        private readonly int interval;

        /// <summary>
        /// Detected serial port.
        /// </summary>
        private SerialPortDescriptor port;

        //============================== PROPERTIES ==============================
        
        /// <summary>
        /// Get the detected serial port (if any).
        /// </summary>
        public SerialPortDescriptor Port { get { return port; } }

        /// <summary>
        /// Finder constructor.
        /// </summary>
        /// <param name="interval">Scan interval in milliseconds.</param>
        public SerialPortFinder(int interval)
        {
            this.interval = interval;
            //Make this object breakable (cancelable)
            WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Override to start the thread.
        /// </summary>
        /// <param name="e">Arguments</param>
        protected override void OnDoWork(DoWorkEventArgs e)
        {
            base.OnDoWork(e);

            // Both variables start on the same list; they part only when a scan shows more
            // ports.
            SerialPortEnumerator portsbefore = new SerialPortEnumerator(); //Current ports
            SerialPortEnumerator portsafter = portsbefore;

            while (!CancellationPending)
            {
                Debugger.Log(0, "Debug", string.Format("{0}/{1} ports found.\r\n", portsbefore.Count, portsafter.Count));
                Thread.Sleep(interval);
                SerialPortEnumerator newports = new SerialPortEnumerator();
                // A drop lowers the baseline, so a device unplugged and plugged back in still
                // counts as a new port.
                if (newports.Count < portsbefore.Count) portsbefore = portsafter = newports;
                else if (newports.Count > portsafter.Count) portsafter = newports;
                //Have we found the increased count?
                if (portsbefore.Count < portsafter.Count)
                    break;
            }

            Debugger.Log(0, "Debug", "Found port!\r\n");

            //Find the port unique to the new list
            foreach (SerialPortDescriptor sn in portsafter)
            {
                bool match = false;
                foreach (SerialPortDescriptor so in portsbefore)
                {
                    if (sn.PortName == so.PortName) match = true;
                }
                if (!match)
                {
                    // If several ports are new, the last one in the list wins; if none is new,
                    // Port stays null.
                    port = sn;
                    Debugger.Log(0, "Debug", port.PortName);
                }
            }
        }
    }
}
