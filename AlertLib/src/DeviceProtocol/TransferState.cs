namespace AlertLib.DeviceProtocol
{
    using System.Threading;
    public class TransferState
    {
        /// <summary>
        /// Every method locks this object. Wait releases it only while blocked, so a Pulse from
        /// another thread can get in.
        /// </summary>
        object monitor = new object(); // Can be acquired, as a temorary lock. But you cannot wait for TransferStatus when you are inside Lock.
        public TransferStatus State;

        /// <summary>
        /// Wakeup "Lock Monitor" on the next monitor access
        /// </summary>
        public void Pulse() { lock (monitor) { Monitor.Pulse(monitor); } }

        /// <summary>
        /// Set the new state and wake up a waiting thread
        /// </summary>
        public void Pulse(TransferStatus newstate) { lock (monitor) { State = newstate; } lock (monitor) { Monitor.Pulse(monitor); } }

        /// <summary>
        /// Wait pulsed only - return true when pulsed
        /// </summary>
        public bool Wait() { lock (monitor) { return Monitor.Wait(monitor); } }

        /// <summary>
        /// Wait pulsed or millisecondtimeout. Return true if pulsed
        /// </summary>
        public bool Wait(int millisecondstimeout) { lock (monitor) { return Monitor.Wait(monitor, millisecondstimeout); } }

        /// <summary>
        /// Wait for TransferACK or TransferNAK or multisecond timeout. 
        /// Return any state received or TransferTimeout. 
        /// </summary>
        public TransferStatus WaitAckNak(int millisecondstimeout)
        {
            // Monitor locks are reentrant, so the nested lock inside Wait is harmless and the
            // check-then-wait happens under one lock.
            lock (monitor)
            {
                // An ACK or NAK that arrived before the wait is returned at once; without this
                // check the earlier pulse is lost and the call times out.
                if (State == TransferStatus.ACK || State == TransferStatus.NAK) return State;
                // A timeout overwrites State, so a later caller sees Timeout instead of the
                // previous value.
                if (!Wait(millisecondstimeout)) return State = TransferStatus.TIMEOUT;
                return State;
            }
        }
    }
}
