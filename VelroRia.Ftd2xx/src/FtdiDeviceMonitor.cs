/*
 * Runs a background polling thread that keeps a shared, static list of connected FTDI devices.
 * Each pass fetches the driver's device info list and compares serial numbers with the previous
 * pass. It adds an FtdiPort for each new entry with a positive ID and removes ports whose entries
 * are gone. It then raises the static DeviceDisconnected and DeviceConnected events, with a null
 * sender. Start, or StartPolling on an instance, must be called before ConnectedDevices holds
 * anything. Abort closes open ports and stops the thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;

using VelroRia.Ftd2xx;

namespace VelroRia.Ftd2xx
{
    public sealed class FtdiDeviceMonitor
    {
        /// <summary>
        /// Delay from when the polling thread is finished with one iteration
        /// to when it should be started again.
        /// </summary>
        static int pollInterval = 1000;

        /// <summary>
        /// Singleton instance of the device monitor.
        /// </summary>
        static readonly FtdiDeviceMonitor instance = new FtdiDeviceMonitor();

        /// <summary>
        /// Gets an instance of the device monitor.
        /// </summary>
        public static FtdiDeviceMonitor Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// Gets or sets the poll interval affecting updates to new ftdi port objects.
        /// </summary>
        public static int PollInterval {
            get {
                return FtdiDeviceMonitor.pollInterval;
            }
            set {
                FtdiDeviceMonitor.pollInterval = value;
            }
        }

        /// <summary>
        /// polling thread that monitors FTDI device addition and removal.
        /// </summary>
        private Thread monitorThread = new Thread(MonitorThreadMain) { IsBackground = true };

        /// <summary>
        /// Collection of all currently connected FTDI devices
        /// </summary>
        static Collection<FtdiPort> connectedDevices;
        /// <summary>
        /// This stays null until a polling thread's first pass creates it. The polling thread adds
        /// and removes entries while callers may be reading it.
        /// </summary>
        public static Collection<FtdiPort> ConnectedDevices {
            get { return connectedDevices; }
        }

        /// <summary>
        /// Both events are raised on the polling thread with a null sender. They are static, so
        /// they are shared by every instance.
        /// </summary>
        public static event EventHandler<FtdiPortEventArgs> DeviceConnected;
        public static event EventHandler<FtdiPortEventArgs> DeviceDisconnected;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FtdiDeviceMonitor()
        {
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~FtdiDeviceMonitor()
        {
            // The finalizer aborts the polling thread, even if it was never started.
            if( monitorThread != null ) {
                monitorThread.Abort();
            }
        }

        /// <summary>
        /// Begins the monitoring thread.
        /// </summary>
        public static void Start()
        {
            // A Thread can be started only once, so a second Start or StartPolling on the same
            // instance throws.
            instance.StartPolling();
        }

        public void StartPolling()
        {
            // The instance is passed as state, but MonitorThreadMain does not read it and works
            // only on static fields.
            monitorThread.Start(this);
        }

        /// <summary>
        /// Stops the monitoring thread.
        /// </summary>
        public void Abort()
        {
            // connectedDevices is null until the polling thread has run.
            if (connectedDevices != null)
            foreach (FtdiPort port in connectedDevices) {
                // Open ports are closed before the thread stops. They stay in the collection.
                if (port.IsOpen) {
                    port.Close();
                }
            }

            monitorThread.Abort();
        }

        private static void MonitorThreadMain(object state)
        {
            // lastList starts empty, so on the first pass every listed device with a positive ID
            // counts as new and raises DeviceConnected.
            FtDeviceListInfoNode[] currentList = new FtDeviceListInfoNode[0];
            FtDeviceListInfoNode[] lastList = new FtDeviceListInfoNode[0];
            try {
                currentList = D2XX.GetDeviceInfoList();
            }
            catch { }

            // Each run of this method replaces the shared collection with a new, empty one.
            connectedDevices = new Collection<FtdiPort>();
            Collection<FtdiPort> portsRemoved = new Collection<FtdiPort>();
            Collection<FtdiPort> portsAdded = new Collection<FtdiPort>();
            try {
                while (true) {
                    portsAdded.Clear();

                    try {
                        // A listing failure counts as an empty list, so every entry from the last
                        // pass with a positive ID is treated as removed.
                        currentList = D2XX.GetDeviceInfoList();
                    }
                    catch (Exception) {
                        currentList = new FtDeviceListInfoNode[0];
                    }

                    // Check for new ports.
                    foreach (FtDeviceListInfoNode port in currentList) {
                        // found stays true only when this serial number was absent from the
                        // previous pass, that is, when the device is new.
                        bool found = true;
                        foreach (FtDeviceListInfoNode oldPort in lastList) {
                            if (oldPort.SerialNumber == port.SerialNumber)
                            {
                                found = false;
                                break;
                            }
                        }

                        // Only entries with a positive ID become ports. Entries with ID zero are
                        // never added or announced.
                        if (found && port.ID > 0) {
                            FtdiPort newPort = new FtdiPort() { SerialNumber = port.SerialNumber, DeviceInfo = port };
                            connectedDevices.Add(newPort);


                            portsAdded.Add(newPort);
                        }
                    }

                    // Check for removed ports
                    foreach (FtDeviceListInfoNode oldPort in lastList) {
                        if (oldPort.ID != 0) {
                            bool isRemoved = true;
                            foreach (FtDeviceListInfoNode port in currentList) {
                                if (oldPort.SerialNumber == port.SerialNumber) {
                                    isRemoved = false;
                                    break;
                                }
                            }

                            if (isRemoved) {
                                FtdiPort port = null;
                                // If several ports share the serial number, the last match is the
                                // one removed.
                                foreach (FtdiPort connPort in connectedDevices) {
                                    if (connPort.DeviceInfo.SerialNumber == oldPort.SerialNumber) {
                                        port = connPort;
                                    }
                                }

                                // A missing port throws here. The loop catches only
                                // ThreadAbortException, so this exception ends polling.
                                if (port == null && oldPort.ID > 0) {
                                    throw new NullReferenceException("Old port shouldn't be null here...");
                                }
                                if (oldPort.ID > 0) {
                                    connectedDevices.Remove(port);
                                    portsRemoved.Add(port);
                                }
                            }

                            // Disconnect events fire for each removed entry as it is found, before
                            // any connect events of the same pass.
                            foreach (FtdiPort p in portsRemoved) {
                                if (DeviceDisconnected != null) {
                                    DeviceDisconnected(null, new FtdiPortEventArgs(p));
                                }
                            }
                            portsRemoved.Clear();
                        }
                    }

                    // Check for added ports.
                    foreach (FtdiPort port in portsAdded) {
                        if (DeviceConnected != null) {
                            DeviceConnected(null, new FtdiPortEventArgs(port));
                        }
                    }

                    // The next pass compares against this whole list, including entries with ID
                    // zero.
                    lastList = currentList;
                
                    // pollInterval is read on every pass, so a change takes effect at the next
                    // sleep. With the default 1000 ms, an unplugged device is reported within
                    // about one second plus the listing time.
                    Thread.Sleep(pollInterval);
                }
            }
            catch (ThreadAbortException) {
            }
        }
    }

    /// <summary>
    /// Carries the FtdiPort that was added or removed. The monitor sends it with a null sender.
    /// </summary>
    public class FtdiPortEventArgs : EventArgs
    {
        FtdiPort port;
        public FtdiPort Port {
            get { return port; }
            set { port = value; }
        }

        public FtdiPortEventArgs(FtdiPort port)
        {
            this.port = port;
        }
    }
}
