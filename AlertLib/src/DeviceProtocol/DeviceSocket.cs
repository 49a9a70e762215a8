/*
 * Wraps a frame link as one addressed device and builds request/response commands, retries and
 * chunked flash transfers on top of it. Outgoing frames get this device's id and go to the link.
 * Incoming non-event frames are queued for PopFrame, and every incoming frame is raised as
 * IncomingFrame. TrySimplexIO sends with retries, and TryDuplexIO also waits for a matching reply;
 * the command, flash and discovery methods build on TryDuplexIO, except the fragmented
 * external-flash read, which sends with TrySimplexIO and drains several replies. Errors are kept
 * in lastexception, and a pending error makes the command helpers refuse to send until it is
 * cleared. ThrowsExceptions is a nesting counter that decides whether that error is thrown when
 * the outermost operation ends, and flash operations report 0 to 100 progress through
 * ProgressChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelroRia;

namespace AlertLib.DeviceProtocol
{
    public class DeviceSocket:IFrameIO, IReportsProgress 
    {
        /// <summary>
        /// Used as the scale of every progress value (done * MAXQUEUESIZE / total gives 0 to 100)
        /// and as the 100 ms ping timeout on non-radio links.
        /// </summary>
        private const int MAXQUEUESIZE = 100;
        /// <summary>
        /// Downstream link that receives every Tx frame. When it is null, PushFrame(Tx) sends
        /// nothing and ResponseTimeout reads 0.
        /// </summary>
        private IFrameIO linkio;
        /// <summary>
        /// Stamped into the Address of every frame sent through PushFrame(Tx).
        /// </summary>
        private uint deviceid;
        private bool open = false;
        /// <summary>
        /// When true, the external-flash loops run their body only once, so each call moves at most
        /// one chunk or fragment. The internal-flash loops ignore it.
        /// </summary>
        private bool runasync = false;

        /// <summary>
        /// Counts of extra attempts. TrySimplexIO and TryDuplexIO make count + 1 attempts. The
        /// flash loops instead stop once the number of failures in a row passes the count; see each
        /// loop for the exact limit.
        /// </summary>
        public int TrySimplexIORetries = 5;
        public int TryDuplexIORetries = 5;
        public int ReadExtFlashRetries = 5;
        public int WriteExtFlashRetries = 3;
        /// <summary>
        /// Static and private, so one value is shared by every instance. Read only by ReadIntFlash
        /// and WriteIntFlash.
        /// </summary>
        static int ReadIntFlashRetries = 5;
        static int WriteIntFlashRetries = 5;

        /// <summary>
        /// throwexceptions goes through the ThrowsExceptions setter. False raises the suppression
        /// depth to 1, so errors are only recorded in LastException. True leaves the depth at 0, so
        /// the outermost operation throws its final error.
        /// </summary>
        public DeviceSocket(IFrameIO txwriter, uint id = 0, bool throwexceptions = false)
        {
            linkio = txwriter;
            deviceid = id;
            ThrowsExceptions = throwexceptions;
        }

        private void OnProgressChanged(ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged.Invoke(this, e);
            }
        }

        #region FrameIO

        public IFrameIO LinkIO
        {
            get { return linkio; }
            set { linkio = value; }
        }

        public uint Id { get { return deviceid; } }

        public bool IsOpen
        {
            get
            {
                return open;
            }
            set
            {
                open = value;
            }
        }

        public bool RunAsync
        {
            get
            {
                return runasync;
            }
            set
            {
                runasync = value;
            }
        }

        /// <summary>
        /// Receive queue fed by PushFrame(Rx) and drained by PopFrame. The transfer methods clear
        /// it before sending, so stale replies are not read as answers.
        /// </summary>
        private FrameQueue rxfq = new FrameQueue(100);
        public void ClearRx()
        {
            rxfq.Clear();
        }

        #endregion

        #region Exceptions
        /// <summary>
        /// Suppression depth. At 0, errors are thrown; each ThrowsExceptions = false adds one, and
        /// each ThrowsExceptions = true removes one, never going below 0. The field is public, so
        /// outside code can change the depth directly.
        /// </summary>
        public int throwsexceptions = 0;
        public bool ThrowsExceptions
        {
            get
            {
                return throwsexceptions == 0;
            }
            set
            {
                // Leaving the outermost suppressed section rethrows any error still pending.
                // Example: at depth 1 on entry, TryDuplexIO raises the depth to 2 and lowers it
                // back to 1, and nothing is thrown. At depth 0 on entry, it returns to 0, and a
                // pending lastexception is thrown here before TryDuplexIO returns.
                if (value)
                {
                    throwsexceptions = Math.Max(0, throwsexceptions - 1);
                    if (throwsexceptions == 0 && lastexception != null)
                    {
                        throw lastexception;
                    }
                }
                else
                {
                    throwsexceptions++;
                }
            }
        }

        /// <summary>
        /// Pending error of the last operation. While it is non-null, tryokcommand and TryGetCmd
        /// send nothing and report failure, so callers must set it to null before a new command.
        /// The flash methods, TrySimplexIO, TryDuplexIO and GetConnectedDevices overwrite it
        /// themselves.
        /// </summary>
        public DeviceProtocolException lastexception = null;
        public DeviceProtocolException LastException
        {
            get
            {
                return lastexception;
            }
            // At depth 0, assigning a non-null error throws it at once. Assigning null clears the
            // pending error without throwing.
            set
            {
                lastexception = value;
                if (ThrowsExceptions && value != null)
                {
                    throw value;
                }
            }
        }
        #endregion

        /// <summary>
        /// For Rx, non-event frames are queued for PopFrame, and every Rx frame, event or not, is
        /// announced through IncomingFrame. For Tx, a null frame or a missing link means nothing is
        /// sent.
        /// </summary>
        public void PushFrame(ApplicationCommandFrame acf, FrameDirection trx)
        {
            if (trx == FrameDirection.Rx)
            {
                if (!acf.IsEventFrame)
                {
                    rxfq.Push(acf);
                }
                OnIncomingFrame(new FrameEventArgs(acf));
            }
            else
            {
                if (acf != null && linkio != null)
                {
                    // The frame object is changed in place, so the caller's frame keeps this
                    // device id afterwards.
                    acf.Address = deviceid;
                    linkio.PushFrame(acf, FrameDirection.Tx);
                }
            }
        }

        /// <summary>
        /// Proxied to the link, so sockets given the same link object share one timeout. Without a
        /// link, it reads 0 and ignores writes.
        /// </summary>
        public int ResponseTimeout
        {
            get
            {
                if (linkio != null)
                {
                    return linkio.ResponseTimeout;
                }
                return 0;
            }
            set
            {
                if (linkio != null)
                {
                    linkio.ResponseTimeout = value;
                }
            }
        }

        /// <summary>
        /// Waits up to the given time for the next queued non-event frame. The callers here treat a
        /// null result as nothing having arrived.
        /// </summary>
        public ApplicationCommandFrame PopFrame(int millisecondstimeout)
        {
            return rxfq.Pop(millisecondstimeout);
        }

        public event FrameEventHandler IncomingFrame;

        protected virtual void OnIncomingFrame(FrameEventArgs e)
        {
            if (IncomingFrame != null)
            {
                IncomingFrame(this, e);
            }
        }
        #region CMDs

        private bool tryokcommand(ApplicationCommandFrame.FrameOperation mode, ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata)
        {
            return tryokcommand(mode, main, sub, txdata, ResponseTimeout);
        }

        /// <summary>
        /// Succeeds only when the exchange completed, the reply carries the same Main and Sub, and
        /// its first data byte is 1. A pending lastexception makes it return false without sending.
        /// A mismatched or not-OK reply sets LastException, which throws at depth 0.
        /// </summary>
        private bool tryokcommand(ApplicationCommandFrame.FrameOperation mode, ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata, int responsetimeout)
        {
            if (lastexception != null)
            {
                return false;
            }
            ApplicationCommandFrame acf = new ApplicationCommandFrame(mode, main, sub, txdata);
            // Uses the default TryDuplexIORetries. TryDuplexIO records its own failures in
            // lastexception, which the next check reads.
            ApplicationCommandFrame rxacf = TryDuplexIO(acf, responsetimeout);
            if (lastexception != null)
            {
                return false;
            }
            if (rxacf == null)
            {
                return false;
            }
            if (rxacf.Main != main || rxacf.Sub != sub)
            {
                LastException = new DeviceProtocolException("Problem communicating with device, responded with wrong frame");
                return false;
            }
            if (rxacf[0] != (byte)1)
            {
                LastException = new DeviceProtocolException("Problem communicating with device, report not OK");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets TrySimplexIORetries, TryDuplexIORetries, ReadExtFlashRetries and
        /// WriteExtFlashRetries to the same value.
        /// </summary>
        public void SetRetries(int retries)
        {
            TryDuplexIORetries = ReadExtFlashRetries = TryDuplexIORetries = TrySimplexIORetries = WriteExtFlashRetries = retries;
        }

        /// <summary>
        /// Sends a Set operation whose reply must report OK. The overload below uses an explicit
        /// response timeout instead of ResponseTimeout.
        /// </summary>
        public bool TrySetCmd(ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata)
        {
            return tryokcommand(ApplicationCommandFrame.FrameOperation.Set, main, sub, txdata);
        }

        public bool TrySetCmd(ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata, int millisecondsTimeout)
        {
            return tryokcommand(ApplicationCommandFrame.FrameOperation.Set, main, sub, txdata, millisecondsTimeout);
        }

        /// <summary>
        /// Same OK-flag check as TrySetCmd, but it sends a Get operation.
        /// </summary>
        public bool TryCheckCmd(ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata)
        {
            return tryokcommand(ApplicationCommandFrame.FrameOperation.Get, main, sub, txdata);
        }

        public bool TryCheckCmd(ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata, int millisecondsTimeout)
        {
            return tryokcommand(ApplicationCommandFrame.FrameOperation.Get, main, sub, txdata, millisecondsTimeout);
        }

        public int TryGetCmd(ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata, out byte[] rxdata, int millisecondsTimeout)
        {
            // Uses TryDuplexIORetries as the retry count.
            return TryGetCmd(main, sub, txdata, out rxdata, millisecondsTimeout, TryDuplexIORetries);
        }

        /// <summary>
        /// Returns -1 when a pending error blocks sending or the exchange failed. When the reply
        /// matches, it returns the number of data bytes copied into rxdata. It returns 0 with
        /// rxdata null when the matching reply is empty, or when the reply belongs to another
        /// command, which also sets LastException. Example: a matching reply with DataSize 6 gives
        /// a 6-byte rxdata and returns 6.
        /// </summary>
        public int TryGetCmd(ApplicationCommandFrame.MainCommand main, ApplicationCommandFrame.SubCommand sub, byte[] txdata, out byte[] rxdata, int millisecondsTimeout, int ioretries)
        {
            if (lastexception != null)
            {
                rxdata = null;
                return -1;
            }
            ApplicationCommandFrame acf = new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Get, main, sub, txdata);
            ApplicationCommandFrame rxacf = TryDuplexIO(acf, millisecondsTimeout, ioretries);
            if (lastexception != null)
            {
                rxdata = null;
                return -1;
            }

            if (rxacf == null)
            {
                rxdata = null;
                return -1;
            }
            if (rxacf.Main == main && rxacf.Sub == sub)
            {
                if (rxacf.DataSize > 0)
                {
                    rxdata = new byte[rxacf.DataSize];
                    // Copies exactly DataSize bytes into a new array, so rxdata does not share
                    // storage with the frame.
                    Array.Copy(rxacf.data, 0, rxdata, 0, rxacf.DataSize);
                    return rxacf.DataSize;
                }
                rxdata = null;
                return 0;
            }
            LastException = new DeviceProtocolException("Problem communicating with device, responded with wrong frame");
            rxdata = null;
            return 0;
        }
        #endregion

        public bool TrySimplexIO(ApplicationCommandFrame txfrm)
        {
            return TrySimplexIO(txfrm, TrySimplexIORetries);
        }

        /// <summary>
        /// Sends without waiting for a reply; success means the link marked the frame ACK.
        /// Exceptions from the link are wrapped into DeviceProtocolException and treated like a
        /// missing ACK, with 50 ms of sleep after each failure.
        /// </summary>
        public bool TrySimplexIO(ApplicationCommandFrame txfrm, int ioretries)
        {
            // The loop test uses a postfix increment, so there are ioretries + 1 attempts at most.
            // With ioretries 0 the test is 0 < 0, and the loop stops after one try; with 5, there
            // are six sends at most.
            int retries = 0;
            // Suppresses throwing during the retry loop, so failed attempts are only recorded. The
            // matching ThrowsExceptions = true after the loop throws the last error when this call
            // is the outermost.
            ThrowsExceptions = false;
            do
            {
                try
                {
                    PushFrame(txfrm, FrameDirection.Tx);
                    // txstatus is read right after PushFrame returns, so the link must have set it
                    // by then. Without a link, the frame's existing status decides.
                    if (txfrm.txstatus == TransferStatus.ACK)
                    {
                        lastexception = null;
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device, device did not ACK");
                    }
                }
                catch (Exception e)
                {
                    if (e is DeviceProtocolException)
                    {
                        lastexception = e as DeviceProtocolException;
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device", e);
                    }
                }
                if (lastexception != null)
                {
                    System.Threading.Thread.Sleep(50);
                }
            } while (lastexception != null && (retries ++) < ioretries);
            ThrowsExceptions = true;
            LastException = lastexception;
            return lastexception == null;
        }

        public ApplicationCommandFrame TryDuplexIO(ApplicationCommandFrame txfrm, int millisecondsTimeout)
        {
            return TryDuplexIO(txfrm, millisecondsTimeout, TryDuplexIORetries);
        }

        /// <summary>
        /// Sends txfrm and waits for the reply. Each attempt pushes the frame, and if it is ACKed,
        /// pops a frame, discarding frames whose Main or Sub differ. There are up to ioretries + 1
        /// attempts with 50 ms after each failure. Returns the reply frame, or null with the reason
        /// left in lastexception.
        /// </summary>
        public ApplicationCommandFrame TryDuplexIO(ApplicationCommandFrame txfrm, int millisecondsTimeout, int ioretries)
        {
            int retries = 0;
            int resyncs = 0;
            ApplicationCommandFrame rxfrm = null;
            ThrowsExceptions = false;
            // Cleared once before the first attempt only, so a late reply to an earlier attempt
            // can still be taken by a later one.
            ClearRx();
            do
            {
                try
                {
                    PushFrame(txfrm, FrameDirection.Tx);
                    if (txfrm.txstatus == TransferStatus.ACK)
                    {
                        System.Threading.Thread.Sleep(20);
                        rxfrm = PopFrame(millisecondsTimeout);
                        if (rxfrm != null)
                        {
                            // resyncs is not reset between attempts, so at most three stray frames
                            // are skipped per call in total. A null pop ends the skipping early.
                            while (rxfrm != null &&
                                    (rxfrm.Main != txfrm.Main ||
                                        rxfrm.Sub != txfrm.Sub) &&
                                        (resyncs++) < 3)
                            {
                                rxfrm = PopFrame(millisecondsTimeout);
                            }
                            if (rxfrm != null && (rxfrm.Main == txfrm.Main ||
                                        rxfrm.Sub == txfrm.Sub))
                            {
                                lastexception = null;
                            } else 
                            {
                                rxfrm = null;
                                lastexception = new DeviceProtocolException("Problem communicating with device, device did not respond, answer frame out of sync");
                            }
                        }
                        else
                        {
                            lastexception = new DeviceProtocolException("Problem communicating with device, device did not respond in time");
                        }
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device, device did not ACK");
                    }
                }
                catch (Exception e)
                {
                    if (e is DeviceProtocolException)
                    {
                        lastexception = e as DeviceProtocolException;
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device", e);
                    }
                }
                if (lastexception != null)
                {
                    System.Threading.Thread.Sleep(50);
                }
            } while (lastexception != null && (retries++) < ioretries);
            ThrowsExceptions = true;
            LastException = lastexception;
            System.Threading.Thread.Sleep(20);
            return rxfrm;
        }

        /// <summary>
        /// Reads each segment with PriorityIndex &gt; 0 and read access, using the fragmented
        /// reader with 1024-byte fragments. When synchronized is true, segments already
        /// synchronized are skipped.
        /// </summary>
        public bool ReadExtFlash(MemoryBuffer buffer, bool synchronized)
        {
            bool ok = true;
            // mbSize and mbCount make the inner progress span the whole buffer. Example: a
            // 4096-byte buffer, 2048 bytes done in earlier segments and 500 in the current one
            // give (500 + 2048) * 100 / 4096 = 62. Both are reset to 0 afterwards, so later single
            // reads report against their own length.
            mbSize = buffer.Size;
            mbCount = 0;
            foreach (MemorySegment ms in buffer)
            {
                if (ms.PriorityIndex > 0 && ms.AccessRead)
                {
                    if (!ms.Synchronized || !synchronized)
                    {
                        // Once any segment fails, ok stays false, but the remaining segments are
                        // still read.
                        ok &= ReadExtFlash(ms, 1024);
                        mbCount += ms.Size;
                    }
                }
            }
            mbSize = 0;
            mbCount = 0;
            return ok;
        }

        /// <summary>
        /// Chunked single-frame read of the whole segment into its own bytes. Synchronized becomes
        /// true only if every byte arrived.
        /// </summary>
        public bool ReadExtFlash(MemorySegment segment)
        {
            return (segment.Synchronized = (ReadExtFlash(segment.Address, segment.Size, 0, segment.AsBytes).Size == segment.Size));
        }

        /// <summary>
        /// Same read, but it also returns the retry tally kept in FlashCommandResult.
        /// </summary>
        public FlashCommandResult ReadExtFlashWithResult(MemorySegment segment)
        {
            FlashCommandResult result = ReadExtFlash(segment.Address, segment.Size, 0, segment.AsBytes);
            segment.Synchronized = (result.Size == segment.Size);
            return result;
        }

        /// <summary>
        /// Size is the number of bytes copied. Retries counts only the failures this loop records
        /// itself (empty reply, wrong packet, time out), not failures reported by TryDuplexIO.
        /// </summary>
        public struct FlashCommandResult
        {
            public int Retries;
            public int Size;
        }

        /// <summary>
        /// Reads length bytes from sourceaddress into data starting at destinationindex, one
        /// request per chunk of at most 42 bytes. Example: length 100 asks for 42, 42 and 16 bytes
        /// at offsets 0, 42 and 84. A reply is accepted only if its address equals the next unread
        /// address, and acc then advances by the length the device reports. Size is below length if
        /// the retries ran out.
        /// </summary>
        public FlashCommandResult ReadExtFlash(int sourceaddress, int length, int destinationindex, byte[] data)
        {
            int rw = 0;
            int acc = 0;
            ApplicationCommandFrame frm = null;
            FlashCommandResult cmdresult = new FlashCommandResult();
            // A non-positive length returns a zero result without touching the link or the error
            // state.
            if (length <= 0)
            {
                return cmdresult;
            }
            ThrowsExceptions = false;
            ClearRx();
            // Starts with no pending error, so each chunk's outcome is judged from lastexception
            // alone.
            lastexception = null;

            // With RunAsync true, the body runs once, so a call moves at most one chunk and
            // returns the partial count.
            do
            {
                int count = Math.Min(42, length - acc);
                // ioretries 0 makes TryDuplexIO try once. Repeating is left to this loop, so the
                // address check and progress run between attempts.
                frm = TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Get, ApplicationCommandFrame.MainCommand.ExternalFlash, ApplicationCommandFrame.SubCommand.ValueA, new ExternalFlashRange(sourceaddress + acc, (ushort)count)), ResponseTimeout, 0);
                if (lastexception == null)
                {
                    if (frm != null)
                    {
                        if (frm.Main == ApplicationCommandFrame.MainCommand.ExternalFlash &&
                              frm.Sub == ApplicationCommandFrame.SubCommand.ValueA &&
                              frm.Sequence == ApplicationCommandFrame.FrameSequence.Response)
                        {
                            // Reply layout read here: 32-bit address at offset 0, 16-bit length at
                            // 4, payload from 6.
                            uint address = BitConverter.ToUInt32(frm.data, 0);
                            ushort lenght = BitConverter.ToUInt16(frm.data, 4);
                            if (lenght > 0)
                            {
                                if (sourceaddress + acc == address)
                                {
                                    // The destination offset address - sourceaddress +
                                    // destinationindex equals acc + destinationindex, because the
                                    // address was just checked.
                                    Array.Copy(frm.data, 6, data, address - sourceaddress + destinationindex, lenght);
                                    acc += lenght;
                                    rw = 0;
                                }
                                else
                                {
                                    lastexception = new DeviceProtocolException("Problem communicating with device, flash read address out of order");
                                }
                            }
                            else
                            {
                                lastexception = new DeviceProtocolException("Problem communicating with device, no data in response");
                                cmdresult.Retries++;
                            }
                            // When called under the buffer read, mbSize is the buffer size and
                            // mbCount the bytes of earlier segments. Otherwise progress is
                            // relative to this range.
                            if (mbSize <= 0)
                            {
                                OnProgressChanged(new ProgressChangedEventArgs(acc * MAXQUEUESIZE / length, string.Empty));
                            }
                            else
                            {
                                OnProgressChanged(new ProgressChangedEventArgs((acc + mbCount) * MAXQUEUESIZE / mbSize, string.Empty));
                            }
                            // Pumps the Windows Forms message queue, so a UI calling this on its
                            // own thread keeps processing messages during the transfer.
                            System.Windows.Forms.Application.DoEvents();
                        }
                        else
                        {
                            lastexception = new DeviceProtocolException("Problem communicating with device, wrong packet came");
                            cmdresult.Retries++;
                        }
                        System.Threading.Thread.Sleep(20);
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device, time out waiting for packet");
                        cmdresult.Retries++;
                    }
                }
                if (acc >= length )
                {
                    break;
                }
                if (lastexception != null)
                {
                    // rw counts failed chunks in a row and is reset by every accepted one. With
                    // ReadExtFlashRetries 5, the sixth failure in a row ends the read.
                    if ((rw++) >= ReadExtFlashRetries)
                    {
                        break;
                    }
                }
            } while (!runasync);
            // Leaving suppression may throw the final error here when this was the outermost call.
            ThrowsExceptions = true;
            LastException = lastexception;
            System.Threading.Thread.Sleep(20);
            cmdresult.Size = acc;
            return cmdresult;
        }

        /// <summary>
        /// Fragmented read with the given fragment size. Synchronized is set from whether all bytes
        /// arrived.
        /// </summary>
        public bool ReadExtFlash(MemorySegment segment, int maxfragmentsize)
        {
            return (segment.Synchronized = (ReadExtFlash(segment.Address, segment.Size, 0, segment.AsBytes, maxfragmentsize) == segment.Size));
        }

        /// <summary>
        /// Progress context set by ReadExtFlash(MemoryBuffer, bool): the buffer's total bytes and
        /// the bytes of earlier segments. A value of 0 means progress is measured against the
        /// current range only.
        /// </summary>
        private int mbSize = 0;
        private int mbCount = 0;

        /// <summary>
        /// One request asks for up to maxfragmentsize bytes, and the device answers with several
        /// frames, each carrying its own address and length. Frames are gathered until they cover
        /// the request or PopFrame times out, then deduplicated and copied in address order. A hole
        /// before a frame is filled by a chunked ReadExtFlash of just the hole. Returns the number
        /// of contiguous bytes placed in data.
        /// </summary>
        public int ReadExtFlash(int sourceaddress, int length, int destinationindex, byte[] data, int maxfragmentsize)
        {
            int rw = 0;
            int acc = 0;
            ApplicationCommandFrame frm = null;
            SortedDictionary<uint, ApplicationCommandFrame> dict = new SortedDictionary<uint, ApplicationCommandFrame>();
            if (length <= 0)
            {
                return 0;
            }
            // A non-positive fragment size returns 0, as a non-positive length does.
            if (maxfragmentsize <= 0)
            {
                return 0;
            }
            ThrowsExceptions = false;
            ClearRx();
            lastexception = null;

            // As in the chunked reader, RunAsync true limits the call to a single pass.
            do
            {
                int count = Math.Min(maxfragmentsize, length - acc);
                // Sent without waiting for a reply; TrySimplexIO's own retries cover the send. The
                // replies are collected from the queue below.
                TrySimplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Get, ApplicationCommandFrame.MainCommand.ExternalFlash, ApplicationCommandFrame.SubCommand.ValueB, new ExternalFlashRange(sourceaddress + acc, (ushort)count)));
                if (lastexception == null)
                {
                    long totalbyteslenght = 0;
                    dict.Clear();
                    // Collects replies until their summed lengths reach count or a pop times out.
                    // A duplicate address is kept only once and does not add to the total.
                    do
                    {
                        frm = PopFrame(ResponseTimeout);
                        if (frm != null &&
                              frm.Main == ApplicationCommandFrame.MainCommand.ExternalFlash &&
                              frm.Sub == ApplicationCommandFrame.SubCommand.ValueB &&
                              frm.Sequence == ApplicationCommandFrame.FrameSequence.Response)
                        {
                            // Same layout as the single-frame reply: 32-bit address, 16-bit
                            // length, payload from offset 6.
                            uint address = BitConverter.ToUInt32(frm.data, 0);
                            ushort lenght = BitConverter.ToUInt16(frm.data, 4);
                            if (!dict.ContainsKey(address))
                            {
                                dict.Add(address, frm);
                                totalbyteslenght += lenght;
                            }
                            if (mbSize <= 0)
                            {
                                OnProgressChanged(new ProgressChangedEventArgs(((int)totalbyteslenght + acc) * MAXQUEUESIZE / length, string.Empty));
                            }
                            else
                            {
                                OnProgressChanged(new ProgressChangedEventArgs(((int)totalbyteslenght + acc + mbCount) * MAXQUEUESIZE / mbSize, string.Empty));
                            }
                        }
                    } while (frm != null && totalbyteslenght < count);
                    // Frames are walked in ascending address order, because the dictionary is
                    // sorted by key.
                    if (dict.Count > 0)
                    {
                        totalbyteslenght = 0;
                        foreach (KeyValuePair<uint, ApplicationCommandFrame> kv in dict)
                        {
                            frm = kv.Value;
                            uint address = kv.Key;
                            ushort lenght = BitConverter.ToUInt16(frm.data, 4);
                            // Fills a hole before this frame with the chunked reader. Example:
                            // reading from 0 with 42-byte frames at 0 and 84, the walk copies
                            // 0..41, finds 84 > 42, reads the 42-byte hole at 42, then copies the
                            // frame at 84. The hole read clears the receive queue, which does not
                            // lose data here, because every frame was already moved into dict.
                            if (sourceaddress + acc < address)
                            {
                                MemorySegment local = new MemorySegment(sourceaddress + acc, Math.Min((int)(address - (sourceaddress + acc)), length));
                                // A hole read that fails without leaving its own error is recorded
                                // as missing data.
                                if (ReadExtFlash(local))
                                {
                                    Array.Copy(local.databuffer, 0, data, acc + destinationindex, local.Size);
                                    acc += local.Size;
                                    totalbyteslenght += local.Size;
                                }
                                else if (lastexception == null)
                                {
                                    lastexception = new DeviceProtocolException("Problem communicating with device, data missing");
                                }
                            }
                            // A frame starting before the current position, such as one
                            // overlapping bytes already copied, also counts as missing data.
                            if (lastexception == null)
                            {
                                if (sourceaddress + acc == address)
                                {
                                    Array.Copy(frm.data, 6, data, address - sourceaddress + destinationindex, lenght);
                                    acc += lenght;
                                    totalbyteslenght += lenght;
                                }
                                else
                                {
                                    lastexception = new DeviceProtocolException("Problem communicating with device, data missing");
                                }

                            }
                            System.Threading.Thread.Sleep(0);
                        }
                        // rw is reset only when this fragment was fully covered without error. A
                        // short fragment with no error keeps rw, and the next pass requests the
                        // rest from sourceaddress + acc.
                        if (totalbyteslenght == count && lastexception == null)
                        {
                            rw = 0;
                        }
                        System.Threading.Thread.Sleep(10);
                    }
                    else
                    {
                        // No frame for this fragment arrived at all.
                        lastexception = new DeviceProtocolException("Problem communicating with device, time out waiting for frames");
                    }
                }
                if (mbSize <= 0)
                {
                    OnProgressChanged(new ProgressChangedEventArgs(acc * MAXQUEUESIZE / length, string.Empty));
                }
                else
                {
                    OnProgressChanged(new ProgressChangedEventArgs((acc + mbCount) * MAXQUEUESIZE / mbSize, string.Empty));
                }
                if (acc >= length)
                {
                    break;
                }
                if (lastexception != null)
                {
                    // Same limit as the chunked reader: with ReadExtFlashRetries 5, the sixth
                    // failed pass in a row ends the read.
                    if ((rw++) >= ReadExtFlashRetries)
                    {
                        break;
                    }
                }
            } while (!runasync);
            ThrowsExceptions = true;
            LastException = lastexception;
            return acc;
        }

        /// <summary>
        /// Writes each segment with PriorityIndex &gt; 0 and write access, skipping synchronized
        /// ones when synchronized is true. Each result is stored in the segment's Synchronized
        /// flag.
        /// </summary>
        public bool WriteExtFlash(MemoryBuffer buffer, bool synchronized)
        {
            bool ok = true;
            foreach (MemorySegment ms in buffer)
            {
                if (ms.PriorityIndex > 0 && ms.AccessWrite)
                {
                    if (!synchronized || !ms.Synchronized)
                    {
                        ok &= (ms.Synchronized = WriteExtFlash(ms));
                    }
                }
            }
            return ok;
        }

        public bool WriteExtFlash(MemorySegment segment)
        {
            return (segment.Synchronized = (WriteExtFlash(segment.Address, segment.Size, 0, segment.AsBytes) == segment.Size));
        }

        /// <summary>
        /// Writes length bytes from data at sourceindex to destinationaddress in chunks of at most
        /// 42 bytes, one TryDuplexIO attempt each. A chunk counts as written when the matching
        /// reply's first data byte is 1, and acc then advances by the requested count. Returns the
        /// number of bytes confirmed.
        /// </summary>
        public int WriteExtFlash(int destinationaddress, int length, int sourceindex, byte[] data)
        {
            int rw = 0;
            int acc = 0;
            ApplicationCommandFrame frm = null;
            if (length <= 0)
            {
                return 0;
            }
            ThrowsExceptions = false;
            ClearRx();
            lastexception = null;

            do
            {
                // Clears stale replies before every chunk; TryDuplexIO clears again before
                // sending.
                rxfq.Clear();
                int count = Math.Min(42, length - acc);
                frm = TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Set, ApplicationCommandFrame.MainCommand.ExternalFlash, ApplicationCommandFrame.SubCommand.ValueA, new ExternalFlashData(destinationaddress + acc, (ushort)count, data, sourceindex + acc)),ResponseTimeout,0);
                if (lastexception == null)
                {
                    if (frm != null)
                    {
                        if (frm.Main == ApplicationCommandFrame.MainCommand.ExternalFlash &&
                              frm.Sub == ApplicationCommandFrame.SubCommand.ValueA &&
                              frm.Sequence == ApplicationCommandFrame.FrameSequence.Response)
                        {
                            if (frm[0] == (byte)1)
                            {
                                acc += count;
                                rw = 0;
                                OnProgressChanged(new ProgressChangedEventArgs(acc * MAXQUEUESIZE / length, string.Empty));
                                System.Windows.Forms.Application.DoEvents();
                            }
                            else
                            {
                                lastexception = new DeviceProtocolException("Problem communicating with device, report not OK");
                            }
                        }
                        else
                        {
                            lastexception = new DeviceProtocolException("Problem communicating with device, wrong packet came");
                        }
                        System.Threading.Thread.Sleep(10);

                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device, time out waiting for OK");
                    }
                }
                rw++; // if frame was ok then this will only increment min once per fragment, so only ok fragments have rw counted to here
                // rw is reset to 0 only on success, just before this increment, so after an
                // accepted chunk it stands at 1. With WriteExtFlashRetries 3, three failures end
                // the write at the start, but two in a row end it after any accepted chunk.
                if (acc >= length || (lastexception != null && rw >= WriteExtFlashRetries))
                {
                    break;
                }
            } while (!runasync);
            ThrowsExceptions = true;
            LastException = lastexception;
            // Progress is reported as 100 when the loop ends, whatever acc reached.
            OnProgressChanged(new ProgressChangedEventArgs(MAXQUEUESIZE, string.Empty));
            return acc;
        }

        /// <summary>
        /// Same segment selection as the external-flash buffer read, but segments are read with the
        /// chunked internal reader and without buffer-wide progress.
        /// </summary>
        public bool ReadIntFlash(MemoryBuffer buffer, bool synchronized)
        {
            bool ok = true;
            foreach (MemorySegment ms in buffer)
            {
                if (ms.PriorityIndex > 0 && ms.AccessRead)
                {
                    if (!ms.Synchronized || !synchronized)
                    {
                        ok &= ReadIntFlash(ms);
                    }
                }
            }
            return ok;
        }

        public bool ReadIntFlash(MemorySegment segment)
        {
            return (segment.Synchronized = (ReadIntFlash(segment.Address, segment.Size, 0, segment.AsBytes) == segment.Size));
        }

        /// <summary>
        /// Reads internal flash in chunks of at most 42 bytes with 16-bit addresses. The request
        /// truncates sourceaddress + acc to ushort, while the reply's 16-bit address is compared
        /// with the full int position. Reply layout: address at 0, length at 2, payload from 4. The
        /// loop ignores RunAsync and stops only on completion or after the sixth failure in a row
        /// with ReadIntFlashRetries 5.
        /// </summary>
        public int ReadIntFlash(int sourceaddress, int length, int destinationindex, byte[] data)
        {
            int rw = 0;
            int acc = 0;
            ApplicationCommandFrame frm = null;
            if (length <= 0)
            {
                return 0;
            }
            ThrowsExceptions = false;
            lastexception = null;
            ClearRx();

            do
            {
                int count = Math.Min(42, length - acc);
                frm = TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Get, ApplicationCommandFrame.MainCommand.InternalFlash, ApplicationCommandFrame.SubCommand.ValueA, new InternalFlashRange((ushort)(sourceaddress + acc), (ushort)count)), ResponseTimeout,0);
                if (lastexception == null)
                {
                    if (frm != null)
                    {
                        if (frm.Main == ApplicationCommandFrame.MainCommand.InternalFlash &&
                              frm.Sub == ApplicationCommandFrame.SubCommand.ValueA &&
                              frm.Sequence == ApplicationCommandFrame.FrameSequence.Response)
                        {
                            ushort address = BitConverter.ToUInt16(frm.data, 0);
                            ushort lenght = BitConverter.ToUInt16(frm.data, 2);
                            if (lenght > 0)
                            {
                                if (address == sourceaddress + acc)
                                {
                                    Array.Copy(frm.data, 4, data, address - sourceaddress + destinationindex, lenght);
                                    acc += lenght;
                                    rw = 0;
                                }
                                else
                                {
                                    lastexception = new DeviceProtocolException("Problem communicating with device, data at wrong address");
                                }
                            }
                            else
                            {
                                lastexception = new DeviceProtocolException("Problem communicating with device, no data in response");
                            }
                            OnProgressChanged(new ProgressChangedEventArgs(acc * MAXQUEUESIZE / length, string.Empty));
                            System.Windows.Forms.Application.DoEvents();
                        }
                        else
                        {
                            lastexception = new DeviceProtocolException("Problem communicating with device, wrong packet came");
                        }
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device, time out waiting for packet");
                    }
                }
                // Pauses 10 ms after every chunk, successful or not.
                System.Threading.Thread.Sleep(10);
                if (acc >= length)
                {
                    break;
                }
                if (lastexception != null)
                {
                    if ((rw++) >= ReadIntFlashRetries)
                    {
                        break;
                    }
                }
            } while (true);
            ThrowsExceptions = true;
            LastException = lastexception;
            return acc;
        }

        /// <summary>
        /// Stores each segment's result in its Synchronized flag.
        /// </summary>
        public bool WriteIntFlash(MemoryBuffer buffer, bool synchronized)
        {
            bool ok = true;
            foreach (MemorySegment ms in buffer)
            {
                if (ms.PriorityIndex > 0 && ms.AccessWrite)
                {
                    if (!ms.Synchronized || !synchronized)
                    {
                        ok &= (ms.Synchronized = WriteIntFlash(ms));
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Unlike WriteExtFlash(MemorySegment), this leaves segment.Synchronized unchanged; only
        /// the buffer overload sets it.
        /// </summary>
        public bool WriteIntFlash(MemorySegment segment)
        {
            return (WriteIntFlash(segment.Address, segment.Size, 0, segment.AsBytes) == segment.Size);
        }

        /// <summary>
        /// Writes internal flash in chunks of at most 42 bytes. A chunk is accepted only when the
        /// reply's first byte is 1 and the InternalFlashRange read from offset 2 echoes the
        /// requested address and count; acc then advances by count. As in ReadIntFlash, the address
        /// is truncated to 16 bits, RunAsync is ignored, and failures in a row beyond
        /// WriteIntFlashRetries end the write.
        /// </summary>
        public int WriteIntFlash(int destinationaddress, int length, int sourceindex, byte[] data)
        {
            int rw = 0;
            int acc = 0;
            ApplicationCommandFrame frm = null;
            if (length <= 0)
            {
                return 0;
            }
            ThrowsExceptions = false;
            lastexception = null;
            ClearRx();
            do
            {
                int count = Math.Min(42, length - acc);
                // Always ValueA, so the echo check below always runs.
                ApplicationCommandFrame.SubCommand writecommand = ApplicationCommandFrame.SubCommand.ValueA;
                frm = TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Set, ApplicationCommandFrame.MainCommand.InternalFlash, writecommand, new InternalFlashData((ushort)(destinationaddress + acc), (ushort)count, data, sourceindex + acc)), ResponseTimeout, 0);
                if (lastexception == null)
                {
                    if (frm != null)
                    {
                        if (frm.Main == ApplicationCommandFrame.MainCommand.InternalFlash &&
                              frm.Sub == writecommand &&
                              frm.Sequence == ApplicationCommandFrame.FrameSequence.Response)
                        {
                            if (frm[0] == (byte)1)
                            {
                                if (writecommand == ApplicationCommandFrame.SubCommand.ValueA)
                                {
                                    InternalFlashRange flashaddresslength = frm.ReadStruct<InternalFlashRange>(2);
                                    if (flashaddresslength.Address == (destinationaddress + acc))
                                    {
                                        if (flashaddresslength.Lenght != count)
                                        {
                                            lastexception = new DeviceProtocolException("Problem communicating with device, not all bytes OK");
                                        }
                                    }
                                    else
                                    {
                                        lastexception = new DeviceProtocolException("Problem communicating with device, OK at wrong address");
                                    }
                                }
                                if (lastexception == null)
                                {
                                    acc += count;
                                    rw = 0;
                                    OnProgressChanged(new ProgressChangedEventArgs(acc * MAXQUEUESIZE / length, string.Empty));
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            else
                            {
                                lastexception = new DeviceProtocolException("Problem communicating with device, report not OK");
                            }
                        }
                        else
                        {
                            lastexception = new DeviceProtocolException("Problem communicating with device, wrong packet came");
                        }
                    }
                    else
                    {
                        lastexception = new DeviceProtocolException("Problem communicating with device, time out waiting for OK");
                    }
                }
                System.Threading.Thread.Sleep(10);
                if (acc >= length )
                {
                    break;
                }
                if (lastexception != null)
                {
                    if ((rw++) >= WriteIntFlashRetries)
                    {
                        break;
                    }
                }
            } while (true);
            ThrowsExceptions = true;
            LastException = lastexception;
            return acc;
        }

        /// <summary>
        /// Asks the device for its address with no retries: 5000 ms on the two radio link types,
        /// 100 ms otherwise. Returns the first 4 reply bytes as a 32-bit value, or null when there
        /// is no link, no reply or a shorter reply. An error pending from before makes the ping
        /// return null without sending.
        /// </summary>
        public uint? PingTarget()
        {
            byte[] rxbytes = null;
            uint? addr = null;
            ThrowsExceptions = false;
            if (linkio != null)
            {
                if (linkio is RadioDataLink || linkio is FtdiRadioDataLink)
                {
                    TryGetCmd(ApplicationCommandFrame.MainCommand.PingRequest, ApplicationCommandFrame.SubCommand.ValueA, null, out rxbytes, 5000, 0);
                }
                else
                {
                    TryGetCmd(ApplicationCommandFrame.MainCommand.PingRequest, ApplicationCommandFrame.SubCommand.ValueA, null, out rxbytes, MAXQUEUESIZE, 0);
                }
                if (rxbytes != null && rxbytes.Length >= 4)
                {
                    addr = BitConverter.ToUInt32(rxbytes, 0);
                }
                else
                {
                    addr = null;
                }
            }
            // The error is cleared before suppression ends, so a failed ping leaves no pending
            // error and does not rethrow it here.
            lastexception = null;
            ThrowsExceptions = true;
            return addr;
        }

        /// <summary>
        /// Queries attached device ids with a 500 ms timeout and the default retry count, clearing
        /// any earlier error first. The reply is read as consecutive 32-bit ids, ignoring trailing
        /// bytes that do not fill 4, so a 9-byte reply yields 2 ids. Returns null on error or on an
        /// empty reply. It does not raise the suppression depth, so at depth 0 a failure is thrown
        /// from inside TryGetCmd.
        /// </summary>
        public uint[] GetConnectedDevices()
        {
            uint[] newlist = null;
            byte[] rxbytes = null;

            lastexception = null;

            TryGetCmd(ApplicationCommandFrame.MainCommand.GetDevices, ApplicationCommandFrame.SubCommand.ValueG, null, out rxbytes, 500);

            if (lastexception == null && rxbytes != null)
            {
                newlist = new uint[rxbytes.Length / 4];
                for (int i = 0; i < newlist.Length; i++)
                {
                    newlist[i] = BitConverter.ToUInt32(rxbytes, i * 4);
                }
            }
            return newlist;
        }

        public event ProgressChangedEventHandler ProgressChanged;
    }
}
