/*
 * Presents the settings of an A-variant pulse channel as properties over the inherited RawData.
 * Each property reads or writes a two-wide field through BitInt at position 8, 10 or 12, and B
 * always returns false.
 */
using AlertLib.Util;
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment]
    public class ASIC4APulseChannel : ASIC4XPulseChannel
    {
        public override bool B { get { return false; } }

        public byte MainAmpCurrent { get { return (byte)BitInt.Get(RawData, 8, 2); } set { BitInt.Set(RawData, 8, 2, value); } }
        public override byte CompCurr { get { return (byte)BitInt.Get(RawData, 10, 2); } set { BitInt.Set(RawData, 10, 2, value); } }
        public byte PreampCurr { get { return (byte)BitInt.Get(RawData, 12, 2); } set { BitInt.Set(RawData, 12, 2, value); } }
    }
}
