/*
 * Base for a pulse channel whose two-byte RawData holds an encoded CountCref in byte 0, while
 * subclasses supply the polarity flag B and their own CompCurr. CountCref encodes with Byte2Cref
 * on write and decodes with Cref2Byte on read, and the two are exact inverses for every byte and
 * either polarity.
 */
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    public abstract class ASIC4XPulseChannel
    {
        /// <summary>
        /// True = inverted.
        /// </summary>
        public abstract bool B { get; }
        private byte[] rawData = new byte[2];
        
        [MemSegmentMember(0)]
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        public byte CountCref
        {
            get
            {
                return Cref2Byte(rawData[0]);
            }
            set
            {
                rawData[0] = Byte2Cref(value);
            }
        }

        /// <summary>
        /// Complements the value, reverses its bit order, then complements again when B is true.
        /// With B false, 1 becomes 0xFE and then 0x7F; with B true the complements cancel, so 1 is
        /// stored as 0x80, its plain bit reversal.
        /// </summary>
        public byte Byte2Cref(byte cref)
        {
            byte res = 0;
            cref = (byte)(255 - cref);

            if ((cref & 0x01) > 0) res |= 0x80;
            if ((cref & 0x02) > 0) res |= 0x40;
            if ((cref & 0x04) > 0) res |= 0x20;
            if ((cref & 0x08) > 0) res |= 0x10;
            if ((cref & 0x10) > 0) res |= 0x08;
            if ((cref & 0x20) > 0) res |= 0x04;
            if ((cref & 0x40) > 0) res |= 0x02;
            if ((cref & 0x80) > 0) res |= 0x01;
            if (B) return (byte)~res;
            return res;
        }

        /// <summary>
        /// Undoes Byte2Cref in reverse order: optional complement, bit reversal, then 255 - res,
        /// which for a byte equals a complement; 0x7F with B false gives back 1.
        /// </summary>
        public byte Cref2Byte(byte cref)
        {
            byte res = 0;
            if (B) cref = (byte)~cref;
            if ((cref & 0x01) > 0) res |= 0x80;
            if ((cref & 0x02) > 0) res |= 0x40;
            if ((cref & 0x04) > 0) res |= 0x20;
            if ((cref & 0x08) > 0) res |= 0x10;
            if ((cref & 0x10) > 0) res |= 0x08;
            if ((cref & 0x20) > 0) res |= 0x04;
            if ((cref & 0x40) > 0) res |= 0x02;
            if ((cref & 0x80) > 0) res |= 0x01;
            return (byte)(255 - res);
        }

        public abstract byte CompCurr { get; set; }
    }
}
