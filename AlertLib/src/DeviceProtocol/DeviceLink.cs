/*
 * Turns ApplicationCommandFrame objects into framed bytes for a HID link and two serial links, and
 * turns received bytes back into frames. SerialDataLink's DataReceived event pulses rxmonitor to
 * wake Read. A serialreceiver worker, whose loop RadioDataLink and CradleDataLink supply, parses
 * the bytes into frames and pushes them onto rxfq. A framereceiver worker pops rxfq and raises
 * IncomingFrame. Ack bytes seen by the receiver go to ackstate, where writeframe can wait for
 * them. Open must run first, because it creates rxfq and starts both workers; Close stops them in
 * turn.
 */
#region References
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.ComponentModel;
using VelroRia;
using System.Windows.Forms;
#endregion

namespace AlertLib.DeviceProtocol
{
    class HidPdmDataLink: HidDataLink
    {
        /// <summary>
        /// Header template: two fixed marker bytes, then slots 2 and 3, which WriteFrame overwrites
        /// with the frame size and its bitwise complement on every call.
        /// </summary>
        readonly byte[] sod = { 0x5A, 0xA5, 0x00, 0x00 };
        /// <summary>
        /// Trailer slots for the frame checksum, low byte first, filled by WriteFrame.
        /// </summary>
        readonly byte[] eod = { 0x00, 0x00 };
        /// <summary>
        /// Wraps an already chosen device; sets a 500 ms response timeout and the fixed port name
        /// shown for HID links.
        /// </summary>
        public HidPdmDataLink(HidLib.ILinkDevice device) : base(device)
        {
            ResponseTimeout = 500;
            PortName = "HID PDM";
        }

        /// <summary>
        /// Opens in Pdm2 protocol mode with the single id 0x09F0 passed to the base; the other
        /// settings match the other constructor.
        /// </summary>
        public HidPdmDataLink(): base(HidLib.CommunicationProtocolMode.Pdm2, new ushort[] { 0x09F0 })
        {
            ResponseTimeout = 500;
            PortName = "HID PDM";
        }

        public override void Open()
        {
            base.Open();
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Builds header, payload and trailer and sends them in one Write. Example: a 3-byte frame
        /// gives the header 5A A5 03 FC, then the 3 payload bytes, then the checksum low and high,
        /// 9 bytes in all. The size is cast to a byte, so only its low 8 bits go into the header.
        /// </summary>
        protected override void WriteFrame(ApplicationCommandFrame sf)
        {
            sod[2] = (byte)sf.FrameSize;
            sod[3] = (byte)~sf.FrameSize;

            int crc = sf.CRC;
            eod[1] = (byte)((crc >> 8) & 0xFF);
            eod[0] = (byte)(crc & 0xFF);

            byte[] data = sf.AsBytes;
            var b = new byte[sod.Length + data.Length + eod.Length];

            // Construct packet
            sod.CopyTo(b, 0);
            data.CopyTo(b, sod.Length);
            eod.CopyTo(b, sod.Length + data.Length);

            // Write it all to device
            CurrentDevice.Write(b);

        }

        protected override ApplicationCommandFrame ReadFrame(byte[] buffer)
        {
            // A leading 0xF9 (the value of SerialDataLink.RxACKchr) is dropped by shifting the
            // whole buffer one byte left, so the header check below sees the next byte first; the
            // last byte keeps its old value.
            if (buffer[0] == 0xF9)
            {
                Array.Copy(buffer, 1, buffer, 0, buffer.Length - 1);
            }
            // Anything not starting A5 5A is rejected with null; byte 2 is then taken as the
            // payload size, and the payload starts at offset 4, after the four header bytes.
            if (buffer[0] != 0xA5 || buffer[1] != 0x5A)
            {
                return null;
            }
            var sf = new ApplicationCommandFrame(buffer, 4, buffer[2]);
            if (!sf.Valid)
            {
                return null;
            }
                
            // Only a frame that passes ApplicationCommandFrame's own validity check is
            // acknowledged, with a single 0x06 byte, before it is returned.
            Write(new byte[] { 0x06 }, 0, 1);
            return sf;
        }
    }
    /// <summary>
    /// Carries an exception raised on a worker thread out to UnhandledException subscribers.
    /// </summary>
    public class ExceptionEventArgs : System.EventArgs 
    {
        public readonly Exception Exception;
        public ExceptionEventArgs(Exception ex) { Exception = ex; }
    }

    /// <summary>
    /// Serial port link shared by the radio and cradle links: it owns the port, the two background
    /// workers and the ack state, while subclasses supply writeframe and the receive loop. The base
    /// versions of both do nothing, so this class alone neither sends nor parses frames.
    /// </summary>
    public class SerialDataLink: IDataLink, IFrameIO
    {
        /// <summary>
        /// Raised from serialreceiver's completion handler when its DoWork ended with an exception,
        /// such as a DeviceProtocolException thrown by Read.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> UnhandledException;

        #region public

        public const byte SOT = 0xA5;       // IEC, transportbyte
        public const byte TOS = 0x5A;       // IEC, transportbyte
        public const byte SOH = 0x02;       // IEC, dlenbyte

        public const byte ACK = 0x06;       // IEC, endbyte RxBuffer Transmitter has received block
        public const byte NAK = 0x15;       // IEC, endbyte RxBuffer Transmitter has repeat block

        /// <summary>
        /// RxACKchr and RxNAKchr are the ack bytes CradleDataLink's receive loop looks for;
        /// RadioDataLink matches ACK and NAK instead.
        /// </summary>
        public const byte RxACKchr = 0xF9;  // Endbyte RXBUF transmitter has received block
        public const byte TxACKchr = 0x06;  // Endbyte RXBUF Block Received with no errors
        public const byte RxNAKchr = 0xEA;  // Endbyte RXBUF transmitter asked for retransmit
        public const byte TxNAKchr = 0x15;  // Endbyte RXBUF Block Received with errors
        #endregion

        #region private

        /// <summary>
        /// Backing value for the base responsetimeout; the subclasses override that property with
        /// their own fields, so this value is used only when it is not overridden.
        /// </summary>
        private int RESPONSETIMEOUT = 5000;
        /// <summary>
        /// Bytes put back by a receive loop after a failed parse; Read returns them before touching
        /// the port. Every use checks for null, and while it is null nothing is put back.
        /// </summary>
        protected ArrayBuffer<byte> pushback = null;
        protected System.IO.Ports.SerialPort sspio = new System.IO.Ports.SerialPort();
        /// <summary>
        /// Holds the latest ack status; the receive loop sets it and writeframe waits on it.
        /// </summary>
        protected TransferState ackstate = new TransferState();

        #region IO
        protected BackgroundWorker serialreceiver = new BackgroundWorker();
        protected object rxmonitor = new object();    // syncronize serial rx thread and framereceiver
        #endregion

        #region framereceiver
        /// <summary>
        /// Created by Open and set to null by Close once framereceiver stops; PushFrame with the Rx
        /// direction needs it to be non-null.
        /// </summary>
        protected FrameQueue rxfq = null;
        protected BackgroundWorker framereceiver = new BackgroundWorker();
        #endregion

        #endregion

        /// <summary>
        /// Defaults to 115200 baud, 8N1, no handshake; PortName must be set before Open.
        /// </summary>
        public SerialDataLink()
        {
            // defaults
            sspio.BaudRate = 115200;
            sspio.DataBits = 8;
            sspio.Parity = Parity.None;
            sspio.StopBits = StopBits.One;
            sspio.Handshake = Handshake.None;

            // Each DataReceived event only wakes a Read that is waiting on rxmonitor; the receive
            // worker reads the bytes themselves.
            sspio.DataReceived += new SerialDataReceivedEventHandler(sspio_DataReceived);

            #region IO
            // Cancellation is cooperative: Close calls CancelAsync, and the DoWork loops poll
            // CancellationPending between reads.
            serialreceiver.WorkerSupportsCancellation = true;
            serialreceiver.DoWork += new DoWorkEventHandler(serialreceiver_DoWork);
            serialreceiver.RunWorkerCompleted += new RunWorkerCompletedEventHandler(serialreceiver_RunWorkerCompleted);
            #endregion
            #region framereceiver
            framereceiver.WorkerSupportsCancellation = true;
            framereceiver.DoWork += new DoWorkEventHandler(framereceiver_DoWork);
            #endregion
        }

        /// <summary>
        /// Reports errors only; a cancelled or normally finished worker raises nothing, and with no
        /// subscriber the error is dropped.
        /// </summary>
        void serialreceiver_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (UnhandledException != null)
                {
                    var args = new ExceptionEventArgs(e.Error);
                    UnhandledException(sender, args);
                }
            }
        }
        /// <summary>
        /// Runs on the port's event thread; Pulse wakes at most one waiter, which is the receive
        /// worker blocked in Read.
        /// </summary>
        private void sspio_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (rxmonitor)
            {
                System.Threading.Monitor.Pulse(rxmonitor);
            }
        }

        #region demultiplexed frame
        /// <summary>
        /// Delivers queued received frames to IncomingFrame handlers on this worker's thread, so a
        /// slow handler does not stall byte reading in serialreceiver.
        /// </summary>
        private void framereceiver_DoWork(object sender, DoWorkEventArgs e)
        {
            ApplicationCommandFrame sf;
            BackgroundWorker b = sender as BackgroundWorker;

            rxfq.IsActive = true;
            while (!b.CancellationPending)
            {
                // The 1000 ms timeout limits how long a cancellation goes unnoticed when no frames
                // arrive; a null result is skipped.
                sf = rxfq.Pop(1000);
                if (sf != null)
                {
                    OnIncomingFrame(new FrameEventArgs(sf));
                }
            }
            // Close holds the framereceiver lock while it waits up to 500 ms; this PulseAll ends
            // that wait, and Close throws if the pulse never comes.
            e.Cancel = true;
            lock (framereceiver)
            {
                System.Threading.Monitor.PulseAll(framereceiver);
            }
        }
        #endregion

        /// <summary>
        /// Serves pushback first; otherwise waits up to 250 ms for port data and reads what is
        /// there, returning 0 when nothing arrived or there is no room. Example: buffer length 260,
        /// offset 2 and count 5 give nb 5; offset 260 gives nb 0 and an immediate 0. Callers loop,
        /// because a read may return fewer bytes than asked.
        /// </summary>
        public virtual int Read(byte[] buffer, int offset, int count)
        {
            int nb = Math.Min(buffer.Length - offset, count);
            if (nb > 0)
            {
                if (pushback != null && pushback.Count > 0)
                {
                    // Pushed-back bytes are returned on their own, without port data mixed in, so
                    // a re-parse sees them in their original order.
                    return pushback.PopTo(ref buffer, offset, count);
                }
                try
                {
                    // The wait is bounded, so a missed pulse, or a Close, costs at most 250 ms
                    // before the port is checked again.
                    if (sspio.BytesToRead <= 0)
                    {
                        lock (rxmonitor)
                        {
                            System.Threading.Monitor.Wait(rxmonitor, 250);
                        }
                    }
                    if (sspio.BytesToRead > 0)
                    {
                        return sspio.Read(buffer, offset, nb);
                    }
                }
                catch (Exception ex)
                {
                    // Port errors are wrapped; inside a receive worker this ends the worker and
                    // reaches UnhandledException.
                    throw new DeviceProtocolException("Could not read from serial port", ex);
                }
            }
            return 0;
        }

        public virtual void Write(byte[] buffer, int offset, int count)
        {
            sspio.Write(buffer, offset, count);
        }

        /// <summary>
        /// Subclasses override this to keep their own timeout value; ResponseTimeout reads and
        /// writes through it.
        /// </summary>
        protected virtual int responsetimeout
        {
            get { return RESPONSETIMEOUT; }
            set { RESPONSETIMEOUT = value; }
        }

        /// <summary>
        /// The base returns false without sending; RadioDataLink and CradleDataLink supply the real
        /// frame writer.
        /// </summary>
        protected virtual bool writeframe(ApplicationCommandFrame sf)
        {
            return false;
        }

        /// <summary>
        /// Empty in the base; a subclass loop placed here must finish with PulseAll on
        /// serialreceiver, because Close waits for that pulse.
        /// </summary>
        protected virtual void serialreceiver_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        #region acknowledge

        /// <summary>
        /// Hands the status to ackstate so that a thread blocked in WaitAck can return it.
        /// </summary>
        public void SetAck(TransferStatus state)
        {
            ackstate.Pulse(state);
        }
        
        /// <summary>
        /// Sets WAITING before a send so that an ack left over from an earlier frame is not taken
        /// for the new one.
        /// </summary>
        public void ResetAck()
        {
            SetAck(TransferStatus.WAITING);
        }

        /// <summary>
        /// Blocks up to the given time for a SetAck; the result comes from ackstate.WaitAckNak.
        /// </summary>
        public TransferStatus WaitAck(int millisecondstimeout)
        {
            return ackstate.WaitAckNak(millisecondstimeout);
        }
        #endregion

        #region IDataLink
        public virtual bool IsOpen
        {
            get { return sspio.IsOpen; }
        }

        public virtual string PortName
        {
            get { return sspio.PortName; }
            set { sspio.PortName = value; }
        }

        /// <summary>
        /// Does nothing when the port is already open. Otherwise it drains stale input and resets
        /// the ack, creates a fresh rxfq, opens the port and raises RTS, then waits 3 s before
        /// starting both workers; any failure, including the inner already-open check, is rethrown
        /// wrapped.
        /// </summary>
        public virtual void Open()
        {
            if (!sspio.IsOpen)
            {
                Clear();

                try
                {
                    if (sspio.IsOpen)
                    {
                        throw new DeviceProtocolException(string.Format("Count not open port {0}. port is already open.", sspio.PortName));
                    }
                    // The queue must exist before framereceiver starts, since its DoWork sets
                    // rxfq.IsActive first.
                    rxfq = new FrameQueue();
                    sspio.Open();
                    sspio.RtsEnable = true;
                    // Fixed 3 s pause after raising RTS and before any byte is read; Open blocks
                    // the caller for that long.
                    Thread.Sleep(3000);
                    framereceiver.RunWorkerAsync(this);
                    serialreceiver.RunWorkerAsync(this);
                }
                catch (Exception ex)
                {
                    throw new DeviceProtocolException("Serial port could not be opened", ex);
                }
            }
        }

        /// <summary>
        /// Stops the byte receiver first, then the frame dispatcher, then drops RTS and closes the
        /// port, throwing DeviceProtocolException on any timeout; does nothing when the port is
        /// already closed.
        /// </summary>
        public virtual void Close()
        {
            if (sspio.IsOpen)
            {
                if (serialreceiver.IsBusy)
                {
                    lock (serialreceiver)
                    {
                        // CancelAsync only sets a flag; PulseAll on rxmonitor wakes a Read that is
                        // waiting for data, so the loop reaches its CancellationPending check
                        // without sitting out the 250 ms wait.
                        serialreceiver.CancelAsync();
                        lock (rxmonitor)
                        {
                            System.Threading.Monitor.PulseAll(rxmonitor);
                        }
                        // Monitor.Wait releases the serialreceiver lock, letting the worker take
                        // it for its final PulseAll; 5 s without that pulse throws.
                        if (!System.Threading.Monitor.Wait(serialreceiver, 5000))
                        {
                            throw new DeviceProtocolException("Serial port could not be closed, operation timed out");
                        }
                        // IsBusy turns false only after the worker's completion has run, which
                        // BackgroundWorker may post to the UI thread; DoEvents lets that message
                        // loop run, for at most 50 rounds of 10 ms.
                        for (int n = 0; serialreceiver.IsBusy && n < 50; n++)
                        {                            
                            Application.DoEvents();
                            Thread.Sleep(10);
                        }
                        if (serialreceiver.IsBusy)
                        {
                            throw new DeviceProtocolException("Serial port could not be closed, operation timed out");
                        }
                    }
                }
                if (framereceiver.IsBusy)
                {
                    lock (framereceiver)
                    {
                        framereceiver.CancelAsync();
                        // Clears IsActive, the flag framereceiver's DoWork set when it started,
                        // before waiting up to 500 ms for that worker's final pulse.
                        rxfq.IsActive = false;
                        if (!System.Threading.Monitor.Wait(framereceiver, 500))
                        {
                            throw new DeviceProtocolException("Framereceiver not be stopped, operation timed out");
                        }
                        // The next Open creates a new queue.
                        rxfq = null;
                    }
                }
                if (sspio.IsOpen)
                {
                    try
                    {
                        // RTS is dropped before closing, the reverse of the order in Open.
                        sspio.RtsEnable = false;
                        sspio.Close();
                    }
                    catch (Exception ex)
                    {
                        throw new DeviceProtocolException("Serial port could not be closed", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Discards any unread port bytes, ignoring errors from that, and resets the ack state even
        /// when the port is closed.
        /// </summary>
        public virtual void Clear()
        {
            if (sspio.IsOpen)
            {
                try
                {
                    sspio.ReadExisting();
                }
                catch { }
            }
            ResetAck();
        }

        /// <summary>
        /// Sends the whole array through the virtual three-argument Write.
        /// </summary>
        public virtual void Write(byte[] data)
        {
            Write(data, 0, data.Length);
        }
        #endregion

        #region IFrameIO
        /// <summary>
        /// Tx frames go to the subclass writeframe, whose ack result is discarded here; Rx frames
        /// are queued for framereceiver.
        /// </summary>
        public virtual void PushFrame(ApplicationCommandFrame acf, FrameDirection trx)
        {
            if (trx == FrameDirection.Tx)
            {
                writeframe(acf);
            }
            else
            {
                rxfq.Push(acf);
            }
        }

        /// <summary>
        /// Goes through the virtual responsetimeout, so each link type reports its own default:
        /// 5000 ms here and for the radio link, 500 ms for the cradle link.
        /// </summary>
        public int ResponseTimeout
        {
            get { return responsetimeout; }
            set { responsetimeout = value; }
        }

        /// <summary>
        /// Returns null in every case; received frames reach callers through IncomingFrame.
        /// </summary>
        public ApplicationCommandFrame PopFrame(int millisecondstimeout)
        {
            return null;
        }

        public event FrameEventHandler IncomingFrame;
        /// <summary>
        /// Handlers run on framereceiver's worker thread.
        /// </summary>
        protected virtual void OnIncomingFrame(FrameEventArgs e)
        {
            if (IncomingFrame != null)
            {
                IncomingFrame(this, e);
            }
        }
        #endregion

    }

    /// <summary>
    /// Serial link for a radio device: a frame is SOH (0x02), a length byte, the payload and a
    /// one-byte additive checksum, and each sent frame waits up to ACKTIMEOUT for an ACK or NAK
    /// byte.
    /// </summary>
    public class RadioDataLink : SerialDataLink
    {
        const int ACKTIMEOUT = 1000;
        int RADIORESPONSETIMEOUT = 5000;

        #region internals
        /// <summary>
        /// Header bytes: a fixed SOH, then a length slot that writeframe overwrites for each frame.
        /// </summary>
        byte[] sod = new byte[2] { 0x02, 0x00 };
        /// <summary>
        /// One-byte checksum trailer, rewritten for each frame.
        /// </summary>
        byte[] eod = new byte[1];
        #endregion

        public RadioDataLink(): base()
        {
            sod[0] = 0x02;
        }

        #region internals
        #region settings
        protected override int responsetimeout
        {
            get { return RADIORESPONSETIMEOUT; }
            set { RADIORESPONSETIMEOUT = value; }
        }
        #endregion

        #region crc check
        /// <summary>
        /// Adds count bytes from offset and compares the low 8 bits of the sum with the byte right
        /// after them. Example: bytes 03 10 20 30 sum to 0x63, so the byte at offset+count must be
        /// 0x63.
        /// </summary>
        protected bool checkcrc(byte[] buffer, int offset, int count)
        {
            int crc = 0;
            for (int i = offset; i < (offset + count); i++)
            {
                crc += buffer[i];
            }
            return (buffer[offset + count] == (byte)(crc & 0xFF));
        }
        #endregion

        #region application commands
        #region write
        /// <summary>
        /// Sends sod, the frame bytes and the checksum in one port write, then blocks for the ack.
        /// The trailer is (CRC + length) &amp; 0xFF, since + binds tighter than &amp;; for example,
        /// CRC 0x1F0 and length 0x20 give 0x210 &amp; 0xFF = 0x10.
        /// </summary>
        protected override bool writeframe(ApplicationCommandFrame sf)
        {
            sf.txstatus = TransferStatus.WAITING;
            // The reset comes before sending so that an ack arriving quickly is not wiped out
            // afterwards.
            ResetAck();
            if (IsOpen)
            {
                try
                {
                    // prepare fields
                    sod[1] = (byte)sf.BinSize;
                    eod[0] = (byte)(sf.CRC + sod[1] & 0xFF);
                    byte[] scmd = sf.AsBytes;
                    // concatenate frame
                    byte[] frame = new byte[sod.Length + scmd.Length + eod.Length];

                    int offset = 0;
                    for (int i = 0; i < sod.Length; i++)
                    {
                        frame[i] = sod[i];
                    }
                    offset += sod.Length;
                    for (int i = 0; i < scmd.Length; i++)
                    {
                        frame[offset + i] = scmd[i];
                    }
                    offset += scmd.Length;
                    for (int i = 0; i < eod.Length; i++)
                    {
                        frame[offset + i] = eod[i];
                    }
                    // write frame
                    sspio.Write(frame, 0, frame.Length);
                }
                catch (Exception ex)
                {
                    throw new DeviceProtocolException("Could not write to serial port", ex);
                }
                // The status from WaitAck is kept, so writeframe reports ACK only when the device
                // acknowledges the frame.
                sf.txstatus = WaitAck(ACKTIMEOUT);
            }
            else
            {
                throw new DeviceProtocolException("Could not write to serial port, port not open");
            }
            return (sf.txstatus == TransferStatus.ACK);
        }
        #endregion

        #region receive
        /// <summary>
        /// Reads one byte at a time until cancelled: ACK or NAK bytes update the ack state, SOH
        /// starts a frame, and any other byte is skipped. A frame continues with length L, then L
        /// payload bytes and a checksum; for example, L=4 puts the payload at indices 2-5 and the
        /// checksum at index 6.
        /// </summary>
        protected override void serialreceiver_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker b = sender as BackgroundWorker;
            while (!b.CancellationPending)
            {
                int nrx = 0;
                // 260 bytes hold SOH, a length up to 255, its payload and the checksum (1+1+255+1
                // = 258).
                byte[] rxbuffer = new byte[260];
                // lookup frame header
                nrx = Read(rxbuffer, 0, 1);
                if (nrx > 0)
                {
                    if (rxbuffer[0] == ACK)
                    {
                        // The received byte is cast straight to TransferStatus, whereas
                        // CradleDataLink maps its bytes to ACK and NAK explicitly.
                        SetAck((TransferStatus)rxbuffer[0]);
                    }
                    else if (rxbuffer[0] == NAK)
                    {
                        SetAck((TransferStatus)rxbuffer[0]);
                    }
                    else if (rxbuffer[0] == SOH)
                    {  // start of radio application command
                        nrx = Read(rxbuffer, 1, 1);
                        // A zero length is ignored, and the loop goes back to looking for a header
                        // byte.
                        if (nrx == 1 && rxbuffer[1] > 0)
                        {  // read bytes
                            // Up to 10 Read calls, each possibly waiting 250 ms, collect L+1 bytes
                            // from index 2; each call asks only for what is still missing, and the
                            // loop stops once nrx reaches L+1.
                            for (int r = nrx = 0; r < 10 && nrx <= rxbuffer[1]; nrx += Read(rxbuffer, 2 + nrx, rxbuffer[1] + 1 - nrx), r++) ;
                            // check our luck
                            if (nrx == rxbuffer[1] + 1)
                            {
                                // The checksum covers the length byte and the payload (indices 1
                                // to L+1) and is compared with the byte at index L+2.
                                if (checkcrc(rxbuffer, 1, rxbuffer[1] + 1))
                                {
                                    ApplicationCommandFrame sf = new ApplicationCommandFrame(rxbuffer, 2, (int)rxbuffer[1]);
                                    if (sf.Valid)
                                    {  // we got it
                                        // Sends only the first byte of the short's bytes, which on
                                        // little-endian platforms is 0x06.
                                        Write(BitConverter.GetBytes((short)ACK), 0, 1);
                                        PushFrame(sf, FrameDirection.Rx);
                                        bool ev = sf.IsEventFrame;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Marks the worker cancelled and wakes Close, which waits on serialreceiver for this
            // pulse.
            e.Cancel = true;
            lock (serialreceiver)
            {
                System.Threading.Monitor.PulseAll(serialreceiver);
            }
        }

        #endregion
        #endregion application commands
        #endregion internals
    }

    /// <summary>
    /// Serial link for a cradle: a frame carries a two-byte marker, a length and its complement,
    /// the payload and a 16-bit additive checksum; a write counts as acknowledged as soon as it is
    /// sent.
    /// </summary>
    public class CradleDataLink: SerialDataLink
    {
        const int ACKTIMEOUT = 1000;
        int CRADLERESPONSETIMEOUT = 500;

        #region internals
        /// <summary>
        /// The constructor replaces the first two bytes with TOS then SOT, so sent frames start 5A
        /// A5; slots 2 and 3 take the length and its complement for each frame.
        /// </summary>
        byte[] sod = new byte[4] { 0x02, 0x00, 0x00, 0x00 };
        byte[] eod = new byte[2];
        #endregion

        public CradleDataLink(): base()
        {
            sod[0] = TOS;
            sod[1] = SOT;
        }

        #region internals
        #region settings
        protected override int responsetimeout
        {
            get { return CRADLERESPONSETIMEOUT; }
            set { CRADLERESPONSETIMEOUT = value; }
        }
        #endregion

        #region crc check
        /// <summary>
        /// Sums count bytes from offset, then checks the low byte of the sum at offset+count and
        /// the high byte just after it. Example: payload 10 20 30 sums to 0x0060, so the next two
        /// bytes must be 60 00.
        /// </summary>
        private bool checkcrc(byte[] buffer, int offset, int count)
        {
            int crc = 0;
            for (int i = offset; i < (offset + count); i++)
            {
                crc += buffer[i];
            }
            return (buffer[offset + count + 1] == (byte)((crc >> 8) & 0xFF) && buffer[offset + count] == (byte)(crc & 0xFF));
        }
        #endregion

        #region application commands
        #region write
        /// <summary>
        /// No ack is awaited here: after the port write and a 2 ms pause, the ack state and frame
        /// status are set to ACK directly, so the result is true whenever the write succeeds.
        /// </summary>
        protected override bool writeframe(ApplicationCommandFrame sf)
        {
            sf.txstatus = TransferStatus.WAITING;
            ResetAck();
            if (IsOpen)
            {
                try
                {
                    // prepare fields
                    sod[2] = (byte)sf.FrameSize;
                    // The length goes in as its low byte, with its complement as a check byte; for
                    // example, 0x10 gives 10 EF.
                    sod[3] = (byte)~sf.FrameSize;

                    int crc = sf.CRC;
                    eod[1] = (byte)((crc >> 8) & 0xFF);
                    eod[0] = (byte)(crc & 0xFF);

                    byte[] scmd = sf.AsBytes;
                    // concatenate frame
                    byte[] frame = new byte[sod.Length + scmd.Length + eod.Length];

                    int offset = 0;
                    for (int i = 0; i < sod.Length; i++)
                    {
                        frame[i] = sod[i];
                    }                    
                    offset += sod.Length;
                    for (int i = 0; i < scmd.Length; i++)
                    {
                        frame[offset + i] = scmd[i];
                    }                    
                    offset += scmd.Length;
                    for (int i = 0; i < eod.Length; i++)
                    {
                        frame[offset + i] = eod[i];
                    }
                    // write frame
                    sspio.Write(frame, 0, frame.Length);
                    Thread.Sleep(2);
                }
                catch (Exception ex)
                {
                    throw new DeviceProtocolException("Could not write to serial port", ex);
                }
                SetAck(TransferStatus.ACK);
                sf.txstatus = TransferStatus.ACK;
            }
            else
            {
                throw new DeviceProtocolException("Could not write to serial port, port not open");
            }
            return (sf.txstatus == TransferStatus.ACK);
        }
        #endregion

        #region receive
        /// <summary>
        /// Looks for ACK/NAK bytes or for a frame starting SOT then TOS. After a good header it
        /// reads the payload and checksum, then acks and queues a valid frame. Otherwise it pushes
        /// back the bytes after the first one, so a later Read can resync on them.
        /// </summary>
        protected override void serialreceiver_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker b = sender as BackgroundWorker;
            while (!b.CancellationPending)
            {
                int nrx = 0;
                // Room for the four header bytes, up to 255 payload bytes and the two checksum
                // bytes.
                byte[] rxbuffer = new byte[262];
                // lookup frame header
                nrx = Read(rxbuffer, 0, 1);
                if (nrx > 0)
                {
                    if (rxbuffer[0] == RxACKchr)
                    {
                        SetAck(TransferStatus.ACK);
                    }
                    else if (rxbuffer[0] == RxNAKchr)
                    {
                        SetAck(TransferStatus.NAK);
                    }
                    else if (rxbuffer[0] == SOT)
                    {  // probable start of application command
                        nrx = Read(rxbuffer, 1, 1);
                        if (nrx == 1 && rxbuffer[1] == TOS)
                        {  // supposed to be start of application command
                            // Asking for two header bytes may return only one; the second is then
                            // read on its own into index 3.
                            nrx = Read(rxbuffer, 2, 2);
                            if (nrx == 1)
                            {
                                nrx += Read(rxbuffer, 3, 1);
                            }
                            // The length must be nonzero and equal to the complement of byte 3,
                            // such as 0x10 with 0xEF; otherwise the bytes read so far are dropped.
                            if (nrx == 2 && rxbuffer[2] == (~rxbuffer[3] & 0xFF) && rxbuffer[2] > 0)
                            {  // correctly setup frame, payload size = value of rxbuffer[2]
                                // Reads L payload bytes plus 2 checksum bytes from index 4 in at
                                // most 10 Read calls, each asking only for what is still missing.
                                for (int r = nrx = 0; r < 10 && nrx < rxbuffer[2] + 2; nrx += Read(rxbuffer, 4 + nrx, rxbuffer[2] + 2 - nrx), r++) ;
                                if (nrx == rxbuffer[2] + 2)
                                {
                                    if (checkcrc(rxbuffer, 4, rxbuffer[2]))
                                    { // we got it
                                        ApplicationCommandFrame sf = new ApplicationCommandFrame(rxbuffer, 4, (int)rxbuffer[2]);
                                        if (sf.Valid)
                                        {  // we got it
                                            bool ev = sf.IsEventFrame;
                                            Write(BitConverter.GetBytes((short)ACK), 0, 1);
                                            PushFrame(sf, FrameDirection.Rx);
                                        }
                                        else
                                        {    // frame is invalid, recover data
                                            // Everything from index 1 through the last checksum
                                            // byte goes back, L+5 bytes in all; for example, L=3
                                            // pushes back indices 1-8.
                                            if (pushback != null)
                                            {
                                                // we have filled rxbuffer with at least 2 bytes so start at 1
                                                pushback.Push(rxbuffer, 1, rxbuffer[2] + 3 + 2);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (pushback != null)
                                        {
                                            // we have filled rxbuffer with at least 2 bytes so start at 1
                                            pushback.Push(rxbuffer, 1, rxbuffer[2] + 3 + 2);
                                        }
                                    }
                                }
                                else
                                {
                                    // After a short read, TOS, the two length bytes and the nrx
                                    // payload bytes received go back, nrx+3 bytes from index 1.
                                    if (pushback != null)
                                    {
                                        // we have filled rxbuffer with at least (nrx - 1) bytes so push it back
                                        pushback.Push(rxbuffer, 1, nrx + 3);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // As in RadioDataLink, the final PulseAll ends Close's wait on serialreceiver.
            e.Cancel = true;
            lock (serialreceiver)
            {
                System.Threading.Monitor.PulseAll(serialreceiver);
            }
        }

        #endregion

        #endregion application commands
        #endregion internals
    }
}
