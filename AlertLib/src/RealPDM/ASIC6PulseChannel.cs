/*
 * Abstract base for ASIC6 pulse channels. It holds a one-byte RawData that subclasses pack their
 * fields into, and leaves B and CompCurr to them.
 */
namespace AlertLib.RealPDM
{
    public abstract class ASIC6PulseChannel
    {
        private byte[] rawData = new byte[1];

        protected ASIC6PulseChannel()
        {
        }

        /// <summary>
        /// Identity conversions: each returns its argument unchanged.
        /// </summary>
        public byte Byte2Cref(byte cref)
        {
            return cref;
        }

        public byte Cref2Byte(byte cref)
        {
            return cref;
        }

        public abstract bool B { get; }

        /// <summary>
        /// Segment member 0; the setter accepts any array, replacing the one-byte default.
        /// </summary>
        [MemSegmentMember(0)]
        public byte[] RawData
        {
            get
            {
                return this.rawData;
            }
            set
            {
                this.rawData = value;
            }
        }

        public abstract byte CompCurr { get; set; }
    }
}
