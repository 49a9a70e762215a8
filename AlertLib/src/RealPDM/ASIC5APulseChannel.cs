/*
 * Adds ASIC5A fields on top of the two-byte pulse-channel buffer: three two-wide BitInt fields at
 * positions 8, 10 and 12, with B fixed to false.
 */
namespace AlertLib.RealPDM
{
    using AlertLib.Util;

    [MemSegment]
    public class ASIC5APulseChannel : ASIC5XPulseChannel
    {
        public override bool B => false;

        public byte MainAmpCurrent
        {
            get
            {
                // The three fields sit back to back at 8, 10 and 12, so together they cover
                // positions 8 through 13 without overlap.
                return (byte)BitInt.Get(base.RawData, 8, 2);
            }
            set
            {
                BitInt.Set(base.RawData, 8, 2, value);
            }
        }

        public override byte CompCurr
        {
            get
            {
                return (byte)BitInt.Get(base.RawData, 10, 2);
            }
            set
            {
                BitInt.Set(base.RawData, 10, 2, value);
            }
        }

        public byte PreampCurr
        {
            get
            {
                return (byte)BitInt.Get(base.RawData, 12, 2);
            }
            set
            {
                BitInt.Set(base.RawData, 12, 2, value);
            }
        }
    }
}
