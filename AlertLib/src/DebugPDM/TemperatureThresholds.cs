/*
 * Holds four ushort temperature thresholds as one segment of the ExternalFlashV1_03 layout. Member
 * order is low disable, low enable, high enable, high disable. The values are stored exactly as
 * given, and nothing here checks that they are in order or different from each other.
 */
using System.ComponentModel;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 730)]
    public class TemperatureThresholds : FlashSegment<TemperatureThresholds>
    {
        /// <summary>
        /// These are raw ushort values with no conversion, unlike the Thermo property of the thermo
        /// compensation entries.
        /// </summary>
        ushort lowTempDisable;
        ushort lowTempEnable;
        ushort highTempEnable;
        ushort highTempDisable;

        [Description("LowTempDisable")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public ushort LowTempDisable { get { return lowTempDisable; } set { lowTempDisable = value; } }
        [Description("LowTempEnable")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public ushort LowTempEnable { get { return lowTempEnable; } set { lowTempEnable = value; } }
        [Description("HighTempEnable")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public ushort HighTempEnable { get { return highTempEnable; } set { highTempEnable = value; } }
        [Description("HighTempDisable")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public ushort HighTempDisable { get { return highTempDisable; } set { highTempDisable = value; } }
    }
}
