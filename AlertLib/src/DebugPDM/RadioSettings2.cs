/*
 * Holds a single signed-byte RSSI offset, tagged member 0 of a segment at offset 0x2BC in the
 * ExternalFlashV1_03 layout.
 */
using AlertLib.RealPDM;
using AlertLib.Util;
namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 0x2BC)]
    public class RadioSettings2 : FlashSegment<RadioSettings2>
    {
        private sbyte rssiOffset;

        [System.ComponentModel.Description("RSSI offset"), MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public sbyte RssiOffset
        {
            set { rssiOffset = value; }
            get { return rssiOffset; }
        }
    }
}
