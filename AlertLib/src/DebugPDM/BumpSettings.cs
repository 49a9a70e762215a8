/*
 * Holds three byte settings for accelerometer bump detection in the ExternalFlashV1_03 layout.
 * Their Descriptions tie them together: the trigger level is BumpLimit/128 of FullScale, and
 * BumpWindow is divided by the output data rate to give a time.
 */
using System.ComponentModel;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 84)]
    public class BumpSettings : FlashSegment<BumpSettings>
    {
        [Description("Accelerometer scale (max value)")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public byte FullScale { get; set; }
        [Description("Bump trig level, 48/128*8 = 3G (setting/128*full scale)")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public byte BumpLimit { get; set; }
        [Description("Time window for peak detection (parameter/ODR) 8 -> 2/200 = 10ms")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public byte BumpWindow { get; set; }
    }
}
