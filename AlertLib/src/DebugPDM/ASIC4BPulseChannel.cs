/*
 * Presents the settings of a B-variant pulse channel over the inherited RawData, with B always
 * true. CompCurr sits at position 8 rather than 10.
 */
using AlertLib.Util;
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment]
    public class ASIC4BPulseChannel : ASIC4XPulseChannel
    {
        public override bool B { get { return true; } }

        public override byte CompCurr { get { return (byte)BitInt.Get(RawData, 8, 2); } set { BitInt.Set(RawData, 8, 2, value); } }
        public byte AmpCurr { get { return (byte)BitInt.Get(RawData, 12, 2); } set { BitInt.Set(RawData, 12, 2, value); } }
        /// <summary>
        /// Any nonzero stored value reads as true, and writing stores 1 for true and 0 for false.
        /// </summary>
        public bool CountReset { get { return BitInt.Get(RawData, 14, 1) > 0; } set { BitInt.Set(RawData, 14, 1, value ? 1 : 0); } }
    }
}
