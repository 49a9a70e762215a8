/*
 * Wraps one FTDI device, chosen by serial number, as a serial-port-like object on the D2XX driver.
 * Baud rate, data bits, parity, stop bits and handshake are only stored. Open pushes them to the
 * device through UpdateDataCharacteristics, so later changes take effect only after reopening.
 * Open retries opening by serial number, then starts a background receive thread that waits on a
 * kernel event armed through the driver and raises DataReceived. Close stops that thread and
 * closes the handle. Several members mark the port closed and raise PortError when a driver call
 * fails.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace VelroRia.Ftd2xx
{
    public class FtdiPort
    {
        event EventHandler portError;
        public event EventHandler PortError {
            add { portError += value; }
            remove { portError -= value; }
        }

        bool isOpen = false;
        public bool IsOpen {
            get { return isOpen; }
        }

        IntPtr handle;
        public IntPtr Handle {
            get { return handle; }
        }

        string serialNumber;
        public string SerialNumber {
            get { return serialNumber; }
            set {
                // Setting the same value does nothing. A different value closes an open port, and
                // the next Open uses the new serial number.
                if (serialNumber == value) {
                    return;
                }

                serialNumber = value;

                if (isOpen) {
                    Close();
                }
            }
        }

        public int ComPortNumber {
            get {
                // This asks the driver on every read, using whatever handle is current.
                return D2XX.GetComPortNumber(handle);
            }
        }
        
        public int BytesToRead {
            get {
                try {
                    // On a driver error the port is marked closed, PortError is raised and 0 is
                    // returned instead of an exception. Read therefore reads nothing in that case.
                    return (int)D2XX.GetQueueStatus(handle);
                }
                catch (Ftd2xxException) {
                    isOpen = false;
                    if (portError != null) {
                        portError(this, new EventArgs());
                    }
                    return 0;
                }
            }
        }

        public int BytesToWrite {
            get {
                uint rx = 0;
                uint tx = 0;
                uint ev = 0;
                try {
                    // GetStatus fills the receive, transmit and event counts, and only the
                    // transmit count is returned. Unlike BytesToRead, a failure is rethrown after
                    // PortError.
                    D2XX.GetStatus(handle, ref rx, ref tx, ref ev);
                }
                catch (Ftd2xxException) {
                    isOpen = false;
                    if (portError != null) {
                        portError(this, new EventArgs());
                    }
                    throw;
                }
                return (int)tx;
            }
        }


        /// <summary>
        /// This is applied only when Open runs, not when the property is set.
        /// </summary>
        int baudRate = 9600;
        public int BaudRate {
            get { return baudRate; }
            set { baudRate = value; }
        }

        int dataBits = 8;
        public int DataBits {
            get { return dataBits; }
            set { dataBits = value; }
        }

        Parity parity = Parity.None;
        public Parity Parity {
            get { return parity; }
            set { parity = value; }
        }

        StopBits stopBits = StopBits.One;
        public StopBits StopBits {
            get { return stopBits; }
            set { stopBits = value; }
        }

        Handshake handshake = Handshake.None;
        public Handshake Handshake {
            get { return handshake; }
            set { handshake = value; }
        }

        bool rtsEnable = false;
        public bool RtsEnable {
            get { return rtsEnable; }
            set {
                try {
                    // The line is changed on the device at once. rtsEnable changes only after the
                    // driver call succeeds. Any exception marks the port closed and raises
                    // PortError, while DtrEnable does this only for Ftd2xxException.
                    if (value) {
                        D2XX.SetRts(handle);
                    }
                    else {
                        D2XX.ClearRts(handle);
                    }

                    rtsEnable = value;
                }
                catch {
                    isOpen = false;
                    if (portError != null) {
                        portError(this, new EventArgs());
                    }
                    throw;
                }
            }
        }

        bool dtrEnable = false;
        public bool DtrEnable {
            get { return dtrEnable; }
            set {
                try {
                    if (value) {
                        D2XX.SetDtr(handle);
                    }
                    else {
                        D2XX.ClearDtr(handle);
                    }

                    dtrEnable = value;
                }
                catch (Ftd2xxException) {
                    isOpen = false;
                    if (portError != null) {
                        portError(this, new EventArgs());
                    }
                    throw;
                }
            }
        }

        event EventHandler dataReceived;
        public event EventHandler DataReceived {
            add { dataReceived += value; }
            remove { dataReceived -= value; }
        }

        FtDeviceListInfoNode deviceInfo;
        public FtDeviceListInfoNode DeviceInfo {
            get { return deviceInfo; }
            set { deviceInfo = value; }
        }


        Thread rxThread = null;

        //thread sync
        [DllImport("kernel32.dll")]
        private static extern UInt32 WaitForSingleObject(IntPtr handle, UInt32 milliSeconds);

        /// <summary>
        /// The receive thread calls this with manualReset false and initialState false, so the
        /// event starts unsignaled and resets itself after each wait it releases.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateEvent(IntPtr securityAttributes,
          bool manualReset, bool initialState,
          [In, Out, MarshalAs(UnmanagedType.LPTStr)] string name);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// The receive thread creates this handle and closes it on its abort or driver-error exit
        /// paths.
        /// </summary>
        IntPtr waitHandle;

        /// <summary>
        /// The finalizer closes the port if it is open, then aborts a receive thread that is still
        /// running.
        /// </summary>
        ~FtdiPort()
        {
            if (IsOpen) {
                Close();
            }

            if (rxThread != null && rxThread.IsAlive) {
                rxThread.Abort();
            }
        }

        /// <summary>
        /// This builds unopened ports for each listed device with a non-empty serial number.
        /// DeviceInfo is not set, and a listing failure propagates to the caller.
        /// </summary>
        public static Collection<FtdiPort> EnumeratePorts()
        {
            Collection<FtdiPort> result = new Collection<FtdiPort>();

            FtDeviceListInfoNode[] devices = D2XX.GetDeviceInfoList();
            foreach (FtDeviceListInfoNode device in devices) {
                if (device.SerialNumber != string.Empty) {
                    result.Add(new FtdiPort() { SerialNumber = device.SerialNumber });
                }
            }

            return result;
        }

        public void Close()
        {
            // The receive thread is stopped before the IsOpen check, so closing a closed port
            // still stops it before throwing. The thread check skips Abort and Join when Close
            // runs on the receive thread itself after a driver error, since joining itself would
            // never return.
            if (rxThread != null && rxThread != Thread.CurrentThread) {
                rxThread.Abort();
                rxThread.Join();
            }

            if (!IsOpen) {
                throw new IOException("Port is not open.");
            }

            // Clearing RTS and closing the handle may fail. Both failures are swallowed, and
            // finally marks the port closed regardless.
            try {
                RtsEnable = false;
                D2XX.Close(handle);
            }
            catch {
            }
            finally {
                isOpen = false;
            }
        }

        public void Open()
        {
            if (IsOpen) {
                throw new IOException("Port is already open.");
            }

            // There are up to 20 attempts, 500 ms apart, so a device that never opens fails after
            // about 10 seconds (20 × 500 ms).
            int maxTry = 20;
            Exception tempEx = null;

            // A handle left from an earlier open, for example one marked closed after an error, is
            // closed and cleared first, with any errors ignored.
            if (handle != IntPtr.Zero && maxTry > 0) {
                try {
                    D2XX.Close(handle);
                }
                catch { }
                handle = IntPtr.Zero;
            }

            while (maxTry > 0) {
                try {
                    D2XX.OpenEx(serialNumber, FtOpenExFlags.OpenBySerialNumber, ref handle);
                    // Setting maxTry to zero ends the loop. Clearing tempEx keeps an earlier
                    // failed attempt from being rethrown.
                    maxTry = 0;
                    tempEx = null;
                }
                catch (Exception ex) {
                    --maxTry;
                    Thread.Sleep(500);
                    tempEx = ex;
                }
            }

            // Only the last attempt's exception reaches the caller.
            if (tempEx != null) {
                throw tempEx;
            }

            // This runs before isOpen is set. Unsupported settings throw, leave the port marked
            // closed with its handle open, and the next Open closes that handle.
            UpdateDataCharacteristics();
            
            isOpen = true;

            // Each Open starts a new receive thread. Passing this makes the port the sender of
            // DataReceived.
            rxThread = new Thread(RxThreadMain) { IsBackground = true };
            rxThread.Start(this);
        }
        
        void RxThreadMain(object state)
        {
            try {
                waitHandle = CreateEvent(IntPtr.Zero, false, false, string.Empty);

                while (true) {
                    // Notification is re-armed on every pass. A signaled wait, result 0, raises
                    // DataReceived on this thread. A result of 0x80 ends the loop, and a timeout
                    // just loops again.
                    D2XX.SetEventNotification(handle, FtEventMask.RxChar, waitHandle);
                    UInt32 result = WaitForSingleObject(waitHandle, 1000);
                    
                    if (result == 0x00) {
                        if (dataReceived != null) {
                            dataReceived(state, new EventArgs());
                        }
                    }
                    else if (result == 0x80) {
                        break;
                    }
                }
            }
            catch (ThreadAbortException) {
                // When aborted, notification is turned off and the event handle is closed, with
                // errors ignored.
                try {
                    D2XX.SetEventNotification(handle, FtEventMask.None, waitHandle);
                    CloseHandle(waitHandle);
                }
                catch {
                }
            }
            catch (Ftd2xxException) {
                // After a driver error the port closes itself, which skips the join because this
                // is the receive thread, and the event is released.
                try {
                    Close();
                    CloseHandle(waitHandle);
                }
                catch {
                }
            }
        }
        
        public int Read(byte[] buffer, int offset, int count)
        {
            CheckOpen();

            // The request is capped at what is queued. Asking for 100 bytes with 12 waiting reads
            // 12, and the method returns the driver's count.
            count = Math.Min(count, BytesToRead);

            byte[] b = new byte[count];
            uint bytesRead = D2XX.Read(handle, b, (uint)count);
            Array.Copy(b, 0, buffer, offset, count);

            return (int)bytesRead;
        }

        public string ReadExisting()
        {
            // This has no open check. The bytes are decoded with the platform default encoding.
            int bytesToRead = BytesToRead;
            byte[] buffer = new byte[bytesToRead];
            D2XX.Read(handle, buffer, (uint)bytesToRead);
            return Encoding.Default.GetString(buffer);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            byte[] dat = new byte[count];

            // Only the slice starting at offset goes to the driver, in a fresh array of count
            // bytes.
            Array.Copy(buffer, offset, dat, 0, count);

            D2XX.Write(handle, dat, (uint)count);
        }

        private void CheckOpen()
        {
            if (!isOpen) {
                throw new InvalidOperationException("Operation not supported on a closed port.");
            }
        }

        void UpdateDataCharacteristics()
        {
            // The baud rate is sent before the data bits and stop bits are checked, so a rejected
            // setting leaves the new rate applied.
            D2XX.SetBaudRate(handle, (uint)baudRate);

            FtWordLength ftWordLength = FtWordLength.Bits7;
            // Only 7 or 8 data bits are accepted. Any other count throws IOException.
            if (dataBits == 7 || dataBits == 8) {
                ftWordLength = dataBits == 7 ? FtWordLength.Bits7 : FtWordLength.Bits8;
            }
            else {
                throw new IOException(string.Format("Data bit count {0} not supported.", dataBits));
            }

            FtStopBits ftStopBits = FtStopBits.StopBits1;
            // Only one or two stop bits are accepted. None and OnePointFive throw IOException.
            if (stopBits == StopBits.One || stopBits == StopBits.Two) {
                ftStopBits = stopBits == StopBits.One ? FtStopBits.StopBits1 : FtStopBits.StopBits2;
            }
            else {
                throw new IOException(string.Format("Stop bits {0} not supported.", stopBits));
            }

            // Parity maps to FtParity by member name, so Parity.Even becomes FtParity.Even. A name
            // missing from FtParity makes Enum.Parse throw.
            FtParity ftParity = (FtParity)Enum.Parse(typeof(FtParity), parity.ToString());

            D2XX.SetDataCharacteristics(handle, ftWordLength, ftStopBits, ftParity);
            // The driver takes one flow control, so request-to-send with XOn/XOff uses RTS/CTS.
            // 0x11 and 0x13 are passed as the xon and xoff characters.
            FtFlowControl ftFlowControl = handshake == Handshake.XOnXOff ? FtFlowControl.XonXoff : handshake == Handshake.None ? FtFlowControl.None : FtFlowControl.RtsCts;
            D2XX.SetFlowControl(handle, ftFlowControl, 0x11, 0x13);
        }

        public override string ToString()
        {
            // An unnamed port falls back to the default type-name text.
            if (serialNumber != null) {
                return serialNumber;
            }
            return base.ToString();
        }
    }
}
