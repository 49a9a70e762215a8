/*
 * A HID transport for application command frames. A link either wraps one given device or lets a
 * HidDeviceManager report devices, adopting the first one and opening on connect. While open, a
 * background thread reads 62-byte reports and raises IncomingHidFrame with the raw bytes. It then
 * asks the subclass's ReadFrame to parse them and raises IncomingFrame for each frame returned.
 * Outgoing frames reach the subclass's WriteFrame through PushFrame, and HidRadioDataLink lays
 * them out as a 9-byte header followed by the data.
 */
using System;
using System.Collections.Generic;
using HidLib;
using System.Threading;
using VelroRia;

namespace AlertLib.DeviceProtocol
{
    /// <summary>
    /// Event data pairing a raw HID buffer with the byte count reported for it.
    /// </summary>
    public class HidFrameEventArgs : EventArgs
    {
        private readonly byte[] frameBytes;
        private readonly int frameByteCount;
        public byte[] FrameBytes { get { return frameBytes; } }
        public int FrameByteCount { get { return frameByteCount; } }

        public HidFrameEventArgs(byte[] bytes, int byteCount)
        {
            frameBytes = bytes;
            frameByteCount = byteCount;
        }
    }

    abstract class HidDataLink : IDataLink, IFrameIO
    {
        public const ushort Vid = 9433;
        private readonly DeviceSocketManager socketManager;
        private readonly HidDeviceManager deviceManager;

        private Thread hidReader;
        /// <summary>
        /// Loop flag for HidReaderWork. It also backs IsOpen, so Open and Close use it to decide
        /// whether there is anything to do.
        /// </summary>
        private bool readerRunning;

		public event FrameEventHandler IncomingFrame;
        public event Action<IDataLink> LinkConnected;
        public event Action<IDataLink> LinkDisconnected;
        /// <summary>
        /// Raised for every HID read attempt, including timed-out ones that report -1, before any
        /// frame parsing.
        /// </summary>
        public event Action<byte[], int> IncomingHidFrame;

        protected ILinkDevice CurrentDevice { get; private set; }
        protected abstract void WriteFrame(ApplicationCommandFrame frame);
        protected abstract ApplicationCommandFrame ReadFrame(byte[] buffer);

        /// <summary>
        /// Binds a fixed device up front. No device manager is created, so Initialize does nothing,
        /// no connect or disconnect notifications arrive, and the reader starts only when Open is
        /// called.
        /// </summary>
        public HidDataLink(ILinkDevice link)
        {
            socketManager = new DeviceSocketManager(this as IFrameIO);
            CurrentDevice = link;
        }

        /// <summary>
        /// Watches for HID devices matching Vid and the given product IDs. Discovery starts only
        /// when Initialize calls Start.
        /// </summary>
        public HidDataLink(CommunicationProtocolMode mode, params ushort[] pid)
        {
            socketManager = new DeviceSocketManager(this as IFrameIO);
            deviceManager = new HidDeviceManager(Vid, pid, mode);
            deviceManager.DeviceConnected += this.OnLinkConnected;
            deviceManager.DeviceDisconnected += this.OnLinkDisconnected;
        }

        public void Initialize()
        {
            if (deviceManager == null)
                return;

            deviceManager.Start();
        }

        /// <summary>
        /// Each socket gets one retry and a 500 ms response timeout, independent of this link's
        /// ResponseTimeout property.
        /// </summary>
        public DeviceSocket CreateSocket(uint id = 0)
        {
            DeviceSocket socket = socketManager.GetDeviceSocket(id);
            socket.SetRetries(1);
            socket.ResponseTimeout = 500;
            return socket;
        }

        protected virtual void OnLinkConnected(object sender, EventArgsLinkConnectivity args)
        {
            // Only the first connected device is adopted. Later ones are ignored until the current
            // one disconnects and CurrentDevice is cleared.
            if (CurrentDevice != null) return;

            CurrentDevice = args.LinkDevice;
            Open();

            if (LinkConnected != null) LinkConnected(this);
        }

        protected virtual void OnLinkDisconnected(object sender, EventArgsLinkConnectivity args)
        {
            // Disconnects of any device other than the adopted one are ignored.
            if (args.LinkDevice != CurrentDevice)
                return;

            Close();
            CurrentDevice = null;

            if (LinkDisconnected != null)
                LinkDisconnected(this);
        }

        protected void HidReaderWork()
        {
            while (readerRunning)
            {
                try
                {
                    // A fresh buffer on each pass, so an array handed to subscribers is never
                    // overwritten by a later read.
                    byte[] rcvBuffer = new byte[62];
                    int byteCount = ReadWithLength(rcvBuffer, 0, rcvBuffer.Length);

                    // Even if there is an error, still call OnIncomingHidFrame
                    // to log all the HID read transactions.
                    if (IncomingHidFrame != null)
                        IncomingHidFrame(rcvBuffer, byteCount);

                    // A value of -1 means CurrentDevice.Read timed out after 250 ms. The loop goes
                    // round again, rechecking readerRunning.
                    if (byteCount < 0)
                        continue;

                    ApplicationCommandFrame acf = ReadFrame(rcvBuffer);

                    if (acf == null)
                        continue;

                    if (IncomingFrame != null)
                        IncomingFrame(this, new FrameEventArgs(acf));
                }
                catch
                {
                }
            }

            // Wakes Close, which waits on hidReader for up to 5000 ms. Without this pulse, Close
            // would time out and throw.
            lock (hidReader)
            {
                Monitor.PulseAll(hidReader);
            }
        }
        #region IDataLink Members
        /// <summary>
        /// Waits up to 250 ms for an input report and copies it from its third byte onward. Returns
        /// false on timeout.
        /// </summary>
        public bool Read(byte[] buffer, int offset, int count)
        {
            int readCount = Math.Min(buffer.Length - offset, count);
            if (!CurrentDevice.Read(250))
                return false;

            Array.Copy(CurrentDevice.InputReportBuffer, 2, buffer, offset, readCount);

            return true;
        }

        public int ReadWithLength(byte[] buffer, int offset, int count)
        {
            int readCount = Math.Min(buffer.Length - offset, count);
            if (!CurrentDevice.Read(250))
                return -1;

            Array.Copy(CurrentDevice.InputReportBuffer, 2, buffer, offset, readCount);

            // Byte 1 of the input report is returned as the length. A report of one byte or less
            // returns its own length instead.
            if (CurrentDevice.InputReportBuffer.Length <= 1)
                return CurrentDevice.InputReportBuffer.Length;

            return CurrentDevice.InputReportBuffer[1];
        }
        public void Write(byte[] data)
        {
            Write(data, 0, data.Length);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            // Copies the requested slice into its own array, since CurrentDevice.Write is given a
            // whole array.
            byte[] dataOut = new byte[count];
            Array.Copy(buffer, offset, dataOut, 0, count);
            CurrentDevice.Write(dataOut);
        }

        /// <summary>
        /// Open from Open until Close (the reader thread runs meanwhile), not that the device is
        /// connected.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return readerRunning;
            }
        }


        public string PortName { get; set; }

        public int ResponseTimeout { get; set; }
        #endregion

        #region IFrameIO Members
        public virtual void Open()
        {
            if(IsOpen) return;
            
            try
            {
                readerRunning = true;
                hidReader = new Thread(this.HidReaderWork);
                hidReader.IsBackground = true;
                hidReader.Start();
            }
            catch (Exception e)
            {
                throw new DeviceProtocolException("HID link could not be opened.", e);
            }
        }

        public virtual void Close()
        {
            if (!IsOpen) return;

            // Clearing the flag ends the reader loop. Monitor.Wait releases the lock so the reader
            // can enter it and pulse back, and the device is disconnected only after that pulse.
            readerRunning = false;
            lock (hidReader)
            {
                if (!Monitor.Wait(hidReader, 5000))
                    throw new DeviceProtocolException("hidReader could not be stopped, operation timed out");

                CurrentDevice.Disconnect();
            }
        }
        public void PushFrame(ApplicationCommandFrame acf, FrameDirection trx)
        {
            if (trx == FrameDirection.Tx)
            {
                if (!IsOpen)
                {
                    throw new DeviceProtocolException("Could not write to port, port not open");
                }

                try
                {
                    WriteFrame(acf);
                    // Marked ACK as soon as WriteFrame returns. No acknowledgement is awaited.
                    acf.txstatus = TransferStatus.ACK;
                }
                catch (Exception ex)
                {
                    throw new DeviceProtocolException("Could not write to serial port", ex);
                }
            }
            else
            {
                // Rx frames go straight to IncomingFrame, and PopFrame returns no queued frames.
                if (IncomingFrame != null)
                    IncomingFrame(this, new FrameEventArgs(acf));
            }
        }

		public ApplicationCommandFrame PopFrame(int millisecondstimeout)
		{
			return null;
		}

        public void Clear()
        {
        }
        #endregion
    }

    class HidRadioDataLink : HidDataLink
    {
        /// <summary>
        /// Header buffer reused by every WriteFrame call. Its length, 9, is also the data offset
        /// ReadFrame uses.
        /// </summary>
        private readonly byte[] sod = new byte[9];

        public HidRadioDataLink()
            : base(CommunicationProtocolMode.RadioModule, 38744) 
        {
            ResponseTimeout = 5000;
            PortName = "HID Radio";
        }

        protected override void WriteFrame(ApplicationCommandFrame frame)
        {
            uint address = frame.Address;
            sod[0] = 0x10;
            // The length counts the seven bytes after it (type, four address bytes, main, sub)
            // plus the data. For 3 data bytes it is 10, and the report written is 12 bytes.
            sod[1] = (byte)(frame.DataSize + 7);
            sod[2] = (byte)frame.Type;
            // The address goes out little-endian: 0x12345678 is written as 78 56 34 12.
            sod[3] = (byte)(address & 0xff);
            sod[4] = (byte)((address & 0xff00) >> 8);
            sod[5] = (byte)((address & 0xff0000) >> 16);
            sod[6] = (byte)((address & 0xff000000) >> 24);
            sod[7] = (byte)frame.Main;
            sod[8] = (byte)frame.Sub;
            // Bit 0x40 of the sub byte marks a Get. ReadFrame masks it back out, and bit 0x80
            // carries the sequence flag.
            if (frame.Operation == ApplicationCommandFrame.FrameOperation.Get)
                sod[8] |= 0x40;
            byte[] tempData = new byte[frame.DataSize];
            Array.Copy(frame.data, tempData, tempData.Length);

            byte[] dataRadio = new byte[sod.Length + tempData.Length];
            sod.CopyTo(dataRadio, 0);
            tempData.CopyTo(dataRadio, sod.Length);

            CurrentDevice.Write(dataRadio);
        }

        protected override ApplicationCommandFrame ReadFrame(byte[] buffer)
        {
            // Strip off the 0xF9 ACK (Seen on the last RX)
            if(buffer[0] == 0xF9)
                Array.Copy(buffer,1,buffer,0,buffer.Length-1);

            // A report that does not start with 0x10, after the optional strip, is not an
            // application frame and yields null.
            if (buffer[0] != 0x10)
                return null;

            uint address = ((uint)buffer[3]) | ((uint)buffer[4] << 8) | ((uint)buffer[5] << 16) | ((uint)buffer[6] << 24);
            // buffer[1] follows WriteFrame's layout, so the data size is that value minus the
            // seven header bytes after it, and the data starts at offset 9.
            int dataSize = buffer[1] - 7;
            byte[] data = new byte[dataSize];
            Array.Copy(buffer, sod.Length, data, 0, dataSize);
            byte mainSub = buffer[8];
            ApplicationCommandFrame.MainCommand main = (ApplicationCommandFrame.MainCommand)buffer[7];
            // The lower six bits are the sub command. For example, 0x45 gives sub 0x05 with the
            // Get bit 0x40 set.
            ApplicationCommandFrame.SubCommand sub = (ApplicationCommandFrame.SubCommand)(byte)(mainSub & 0x3F);
            ApplicationCommandFrame.FrameOperation op = (ApplicationCommandFrame.FrameOperation)(mainSub & 0x40);
            ApplicationCommandFrame.FrameSequence seq = (ApplicationCommandFrame.FrameSequence)(mainSub & 0x80);
            ApplicationCommandFrame returnFrame = new ApplicationCommandFrame(op, main, sub, data);
            returnFrame.Sequence = seq;
            returnFrame.Address = address;

            // All application frames should be valid, due to higher level comms protocols, fail silently :)
            return returnFrame.Valid ? returnFrame : null;
        }
    }
}
