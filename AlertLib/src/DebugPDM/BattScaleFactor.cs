/*
 * Holds a single signed 16-bit battery scale factor, tagged member 0 of a segment at offset 0x27A
 * in the ExternalFlashV1_03 layout.
 */
using AlertLib.RealPDM;
using AlertLib.Util;
namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 0x27A)]
    public class BattScaleFactor : FlashSegment<BattScaleFactor>
    {
        private short scaleFactor;

        [System.ComponentModel.Description("Battery scale factor, 256=1.0"), MemSegmentMember(0)]
        public short ScaleFactor
        {
            set { scaleFactor = value; }
            get { return scaleFactor; }
        }
    }
}
