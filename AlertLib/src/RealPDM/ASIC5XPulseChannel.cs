/*
 * Base for ASIC5X pulse channels: a two-byte RawData buffer whose first byte is CountCref, with
 * subclasses supplying B and the placement of CompCurr.
 */
namespace AlertLib.RealPDM
{
    public abstract class ASIC5XPulseChannel
    {
        private byte[] rawData = new byte[2];

        protected ASIC5XPulseChannel()
        {
        }

        /// <summary>
        /// Both conversions return their argument unchanged, so CountCref reads and writes
        /// rawData[0] as is.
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

        [MemSegmentMember(0)]
        public byte[] RawData
        {
            get
            {
                return this.rawData;
            }
            // Accepts any array as it stands; CountCref then needs at least one element.
            set
            {
                this.rawData = value;
            }
        }

        public byte CountCref
        {
            get
            {
                return Cref2Byte(this.rawData[0]);
            }
            set
            {
                this.rawData[0] = Byte2Cref(value);
            }
        }

        public abstract byte CompCurr { get; set; }
    }
}
