/*
 * Keeps one list of connected PDM devices, fed from two sources: FTDI cradles, one per USB serial
 * number reported by FtdiDeviceMonitor, and HID data links reported by HidPdmDataLink. Initialize
 * must run first to hook both sources. Each arrival goes through AddPDM and each removal through
 * RemovePDM, which update the list and CurrentPDM and raise PDMConnected or PDMDisconnected.
 * CreatePDM, when set, is the factory for new RealPDM objects on both paths, and cradle progress
 * is forwarded through ProgressChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlertLib.DeviceProtocol;
using AlertLib.PAL;
using VelroRia;
using VelroRia.Ftd2xx;


namespace AlertLib.RealPDM
{
    /// <summary>
    /// Singleton: the private constructor leaves Instance as the only object.
    /// </summary>
    public sealed class CradleManager
    {

        private const int PollInterval = 1000;
        private static readonly CradleManager instance = new CradleManager();
        private readonly Collection<RealPDM> pdms = new Collection<RealPDM>();
        /// <summary>
        /// FTDI cradles keyed by the port serial number, which also serves as each cradle's port
        /// name.
        /// </summary>
        private readonly Dictionary<string, Cradle<RealPDM>> ftdiCradles = new Dictionary<string, Cradle<RealPDM>>();
        /// <summary>
        /// Maps each HID link to the PDM created for it, so that PDM can be found and removed when
        /// the link drops.
        /// </summary>
        private readonly Dictionary<IDataLink, RealPDM> hidPdms = new Dictionary<IDataLink, RealPDM>();
        private HidPdmDataLink hidPdm = new HidPdmDataLink();
        private RealPDM currentPDM;
        public event ProgressChangedEventHandler ProgressChanged;
        public event EventHandler<PDMEventArgs<RealPDM>> PDMConnected;
        public event EventHandler<PDMEventArgs<RealPDM>> PDMDisconnected;
        public static CradleManager Instance { get { return instance; } }
        public RealPDM CurrentPDM { get { return currentPDM; } private set { currentPDM = value; } }
        /// <summary>
        /// Wraps the live list, so a reader sees later additions and removals.
        /// </summary>
        public ReadOnlyCollection<RealPDM> ConnectedPDMs { get { return new ReadOnlyCollection<RealPDM>(pdms); } }
        /// <summary>
        /// Write-only; it applies to the cradles that exist at the time of the write.
        /// </summary>
        public bool PollConnection { set { foreach (Cradle<RealPDM> c in ftdiCradles.Values) c.PollConnection = value; } }
        Cradle<RealPDM>.CreatePDMDelegate createPDM;
        /// <summary>
        /// Setting it also passes the factory to every existing cradle; InitCradle copies it to
        /// cradles created later.
        /// </summary>
        public Cradle<RealPDM>.CreatePDMDelegate CreatePDM { get { return createPDM; } set { createPDM = value; foreach (Cradle<RealPDM> c in ftdiCradles.Values) c.CreatePDM = value; } }

        CradleManager()
        { }
        /// <summary>
        /// Hooks the FTDI monitor events and sets its poll interval even when useFtdi is false;
        /// only starting the monitor depends on the flag. The HID link is always initialized.
        /// </summary>
        public void Initialize(bool useFtdi = true)
        {
            FtdiDeviceMonitor.DeviceConnected += FtdiDeviceMonitor_DeviceConnected;
            FtdiDeviceMonitor.DeviceDisconnected += FtdiDeviceMonitor_DeviceDisconnected;
            FtdiDeviceMonitor.PollInterval = PollInterval;

            if (useFtdi) FtdiDeviceMonitor.Start();

            hidPdm.LinkConnected += HidPdm_LinkConnected;
            hidPdm.LinkDisconnected += HidPdm_LinkDisconnected;
            hidPdm.Initialize();
        }

        /// <summary>
        /// Replays a disconnect followed by a connect for each listed PDM, so subscribers can
        /// rebuild their view while the devices stay the same; the list itself is not modified.
        /// </summary>
        public void Refresh()
        {
            foreach (RealPDM pdm in ConnectedPDMs)
            {
                EventHandler<PDMEventArgs<RealPDM>>
                    disconnected = PDMDisconnected,
                    connected = PDMConnected;

                if (disconnected != null)
                    disconnected(this, new PDMEventArgs<RealPDM>(pdm));

                if (connected != null)
                    connected(this, new PDMEventArgs<RealPDM>(pdm));
            }
        }

        /// <summary>
        /// Tears down the FTDI side before closing the HID link; the PDM list and CurrentPDM are
        /// left as they are.
        /// </summary>
        public void CleanUp()
        {
            foreach (Cradle<RealPDM> c in ftdiCradles.Values) c.Dispose();
            ftdiCradles.Clear();
            FtdiDeviceMonitor.Instance.Abort();

            hidPdm.Close();
        }

        void HidPdm_LinkConnected(IDataLink link)
        {
            RealPDM pdm;
            if (CreatePDM == null)
                pdm = new RealPDM();
            else
                pdm = CreatePDM();

            // HID PDMs talk over socket 0 of their link and start in the InCradle state.
            pdm.Socket = ((HidDataLink)link).CreateSocket(0);
            pdm.State = PAL.PDMState.InCradle;

            // Dictionary.Add throws if the same link is reported twice without a disconnect in
            // between.
            hidPdms.Add(link, pdm);
            AddPDM(pdm);
        }

        void HidPdm_LinkDisconnected(IDataLink link)
        {
            RealPDM pdm;

            // A link with no recorded PDM is ignored.
            if (!hidPdms.TryGetValue(link, out pdm))
                return;

            RemovePDM(pdm);
            hidPdms.Remove(link);

            // The state changes only after the PDMDisconnected handlers have run.
            pdm.State = PAL.PDMState.Disconnected;
        }

        private void ftdiCradle_PDMDisconnected(object sender, PDMEventArgs<RealPDM> e)
        {
            RemovePDM(e.PDM);
        }

        private void ftdiCradle_PDMConnected(object sender, PDMEventArgs<RealPDM> e)
        {
            AddPDM(e.PDM);
        }

        private void AddPDM(RealPDM pdm)
        {
            pdms.Add(pdm);
            // Every new PDM becomes CurrentPDM, so the latest arrival wins.
            this.currentPDM = pdm;

            EventHandler<PDMEventArgs<RealPDM>> connected = this.PDMConnected;
            if (connected != null)
                connected(this, new PDMEventArgs<RealPDM>(pdm));
        }

        void RemovePDM(RealPDM pdm)
        {
            pdms.Remove(pdm);
            // Clears CurrentPDM whichever PDM was removed.
            this.currentPDM = null;

            EventHandler<PDMEventArgs<RealPDM>> disconnected = this.PDMDisconnected;
            if (disconnected != null)
                disconnected(this, new PDMEventArgs<RealPDM>(pdm));
        }

        private void FtdiDeviceMonitor_DeviceConnected(object sender, FtdiPortEventArgs e)
        {
            // Waits until UsbMessageFilter allows a connection, checking about every 10 ms while
            // it keeps pumping window messages.
            while (!UsbMessageFilter.OkToConnect)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }

           
            // The serial number becomes the cradle's port name and its key in ftdiCradles.
            InitCradle(e.Port.SerialNumber);
        }

        private void FtdiDeviceMonitor_DeviceDisconnected(object sender, FtdiPortEventArgs e)
        {
            var cradle = ftdiCradles[e.Port.SerialNumber];
            if (cradle == null || cradle.PortName != e.Port.SerialNumber)
                return;

            DeinitCradle(cradle);

            // If another FTDI device is still listed and it is not the one just removed, a cradle
            // is created for the first listed device.
            Collection<FtdiPort> ports = FtdiDeviceMonitor.ConnectedDevices;
            if (ports.Count > 0 && e.Port.SerialNumber != ports[0].SerialNumber)
            {
                InitCradle(ports[0].SerialNumber);
            }
        }

        /// <summary>
        /// Removes the cradle's PDM first so listeners hear of the disconnect, and detaches
        /// handlers before Dispose so events raised during shutdown do not reach this manager.
        /// </summary>
        private void DeinitCradle(Cradle<RealPDM> ftdiCradle)
        {
            if (ftdiCradle.PDM != null)
                RemovePDM(ftdiCradle.PDM);

            ftdiCradle.PDMConnected -= ftdiCradle_PDMConnected;
            ftdiCradle.PDMDisconnected -= ftdiCradle_PDMDisconnected;
            ftdiCradle.ProgressChanged -= ftdiCradle_ProgressChanged;
            ftdiCradle.Dispose();

            ftdiCradles.Remove(ftdiCradle.PortName);
        }

        /// <summary>
        /// Creates and registers a cradle; Dictionary.Add throws if a cradle with that port name
        /// already exists.
        /// </summary>
        private void InitCradle(string portName)
        {
            var cradle = new Cradle<RealPDM>(portName);
            cradle.CreatePDM = this.CreatePDM;
            cradle.PDMConnected += ftdiCradle_PDMConnected;
            cradle.PDMDisconnected += ftdiCradle_PDMDisconnected;
            cradle.ProgressChanged += ftdiCradle_ProgressChanged;
            ftdiCradles.Add(portName, cradle);
        }

        /// <summary>
        /// Forwards progress unchanged, with the cradle as sender.
        /// </summary>
        void ftdiCradle_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
                ProgressChanged(sender, e);
        }
        void hidCradle_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
                ProgressChanged(sender, e);
        }
    }
}
