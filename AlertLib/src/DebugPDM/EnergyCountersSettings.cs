/*
 * Holds nine ushort energy figures as one segment of the ExternalFlashV1_03 layout, in
 * MemSegmentMember order 0 to 8. Eight are per-second rates: CPU, accelerometer, radio, bump
 * detection, one-channel ASIC, four-channel ASIC, LED and board. The last is a per-pulse bias
 * figure. The properties store and return the values exactly as given, with no checks or
 * conversion.
 */
using System.ComponentModel;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 702)]
    public class EnergyCountersSettings : FlashSegment<EnergyCountersSettings>
    {
        /// <summary>
        /// Each figure is a ushort, so every entry is limited to 0..65535.
        /// </summary>
        ushort cpuEnergyPerSecond;
        ushort accelerometerEnergyPerSecond;
        ushort radioEnergyPerSecond;
        ushort bumpDetectionEnergyPerSecond;
        ushort asic1ChEnergyPerSecond;
        ushort asic4ChEnergyPerSecond;
        ushort ledEnergyPerSecond;
        ushort boardEnergyPerSecond;
        /// <summary>
        /// Unlike the eight rates above it, this value is per pulse rather than per second, and it
        /// takes the last member number, 8.
        /// </summary>
        ushort biasEnergyPerPulse;

        /// <summary>
        /// Each Description only repeats its property name, so a property grid shows no units or
        /// extra text for these entries.
        /// </summary>
        [Description("CpuEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public ushort CpuEnergyPerSecond { get { return cpuEnergyPerSecond; } set { cpuEnergyPerSecond = value; } }
        [Description("AccelerometerEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public ushort AccelerometerEnergyPerSecond { get { return accelerometerEnergyPerSecond; } set { accelerometerEnergyPerSecond = value; } }
        [Description("RadioEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public ushort RadioEnergyPerSecond { get { return radioEnergyPerSecond; } set { radioEnergyPerSecond = value; } }
        [Description("BumpDetectionEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public ushort BumpDetectionEnergyPerSecond { get { return bumpDetectionEnergyPerSecond; } set { bumpDetectionEnergyPerSecond = value; } }
        [Description("Asic1ChEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 4)]
        public ushort Asic1ChEnergyPerSecond { get { return asic1ChEnergyPerSecond; } set { asic1ChEnergyPerSecond = value; } }
        [Description("Asic4ChEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 5)]
        public ushort Asic4ChEnergyPerSecond { get { return asic4ChEnergyPerSecond; } set { asic4ChEnergyPerSecond = value; } }
        [Description("LedEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 6)]
        public ushort LedEnergyPerSecond { get { return ledEnergyPerSecond; } set { ledEnergyPerSecond = value; } }
        [Description("BoardEnergyPerSecond")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 7)]
        public ushort BoardEnergyPerSecond { get { return boardEnergyPerSecond; } set { boardEnergyPerSecond = value; } }
        [Description("BiasEnergyPerPulse")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 8)]
        public ushort BiasEnergyPerPulse { get { return biasEnergyPerPulse; } set { biasEnergyPerPulse = value; } }
    }
}
