/*
 * Holds calibration, thresholds and channel selection for four ASIC channels as one flash segment.
 * It sits at 0x0001FFC8 in the ExternalFlashV1_0 layout and at 0x210 in ExternalFlashV1_03, with
 * the same four members in the same order in both. The 12-byte calibrationData packs 28 small
 * fields end to end through BitInt, and the numbered properties decode or encode them on every
 * access, so CalibrationData is the single source of truth. The arrays are fixed at construction
 * and have no setters, so their contents change in place while their lengths stay 12, 4 and 8.
 */
using AlertLib.RealPDM;
using AlertLib.Util;
using System;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_0), 0x0001FFC8)]
    [MemSegment(typeof(ExternalFlashV1_03), 0x210)]
    public class ASICSetting : FlashSegment<ASICSetting>
    {
        /// <summary>
        /// Current fields use bits 0 to 51 (13 per channel, channel 4 first) and count fields use
        /// bits 52 to 91 (10 per channel), so bits 92 to 95 are not touched by these properties.
        /// </summary>
        private byte[] calibrationData = new byte[12];
        private UInt32[] thresholdLevels = new UInt32[4];
        private ChannelEnable[] channelSelectSequence = new ChannelEnable[8];

        #region IC0003 calibration
        /// <summary>
        /// Channel 4 comes first: its reference, capacitor and two gain fields sit at bits 0, 5, 8
        /// and 11, and each field starts where the previous one ended.
        /// </summary>
        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("5  bits")]
        public int CurrentRef_4
        {
            get { return BitInt.Get(calibrationData, 0, 5); }
            set { BitInt.Set(calibrationData, 0, 5, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentCap_4
        {
            get { return BitInt.Get(calibrationData, 5, 3); }
            set { BitInt.Set(calibrationData, 5, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentGain02_4
        {
            get { return BitInt.Get(calibrationData, 8, 3); }
            set { BitInt.Set(calibrationData, 8, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("2  bits")]
        public int CurrentGain01_4
        {
            get { return BitInt.Get(calibrationData, 11, 2); }
            set { BitInt.Set(calibrationData, 11, 2, value); }
        }

        /// <summary>
        /// Channel 3 repeats the 5/3/3/2 layout from bit 13, channel 2 from bit 26 and channel 1
        /// from bit 39.
        /// </summary>
        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("5  bits")]
        public int CurrentRef_3
        {
            get { return BitInt.Get(calibrationData, 13, 5); }
            set { BitInt.Set(calibrationData, 13, 5, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentCap_3
        {
            get { return BitInt.Get(calibrationData, 18, 3); }
            set { BitInt.Set(calibrationData, 18, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentGain02_3
        {
            get { return BitInt.Get(calibrationData, 21, 3); }
            set { BitInt.Set(calibrationData, 21, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("2  bits")]
        public int CurrentGain01_3
        {
            get { return BitInt.Get(calibrationData, 24, 2); }
            set { BitInt.Set(calibrationData, 24, 2, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("5  bits")]
        public int CurrentRef_2
        {
            get { return BitInt.Get(calibrationData, 26, 5); }
            set { BitInt.Set(calibrationData, 26, 5, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentCap_2
        {
            get { return BitInt.Get(calibrationData, 31, 3); }
            set { BitInt.Set(calibrationData, 31, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentGain02_2
        {
            get { return BitInt.Get(calibrationData, 34, 3); }
            set { BitInt.Set(calibrationData, 34, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("2  bits")]
        public int CurrentGain01_2
        {
            get { return BitInt.Get(calibrationData, 37, 2); }
            set { BitInt.Set(calibrationData, 37, 2, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("5  bits")]
        public int CurrentRef_1
        {
            get { return BitInt.Get(calibrationData, 39, 5); }
            set { BitInt.Set(calibrationData, 39, 5, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentCap_1
        {
            get { return BitInt.Get(calibrationData, 44, 3); }
            set { BitInt.Set(calibrationData, 44, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("3  bits")]
        public int CurrentGain02_1
        {
            get { return BitInt.Get(calibrationData, 47, 3); }
            set { BitInt.Set(calibrationData, 47, 3, value); }
        }

        [System.ComponentModel.Category("Asic curren"), System.ComponentModel.Description("2  bits")]
        public int CurrentGain01_1
        {
            // CurrentGain01_1 ends at bit 51, the last bit of the current block.
            get { return BitInt.Get(calibrationData, 50, 2); }
            set { BitInt.Set(calibrationData, 50, 2, value); }
        }

        // Asic channel count calibration
        // Channel count
        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("1  bits")]
        public int CountHystOnOff_4
        {
            // The count block starts at bit 52 with channel 4. Each channel has a 1-bit on/off
            // flag, a 2-bit hysteresis and a 7-bit reference, so channels 3, 2 and 1 start at bits
            // 62, 72 and 82.
            get { return BitInt.Get(calibrationData, 52, 1); }
            set { BitInt.Set(calibrationData, 52, 1, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("2  bits")]
        public int CountHyst_4
        {
            get { return BitInt.Get(calibrationData, 53, 2); }
            set { BitInt.Set(calibrationData, 53, 2, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("7  bits, 1-128 reverse bit order")]
        public int CountRef_4
        {
            // Reads with BitInt's reversed-bit-order flag, then complements and masks to 7 bits,
            // and the setter mirrors this. Setting 5 stores ~5 & 0x7F = 122, and reading 122
            // returns 5. Only the low 7 bits of a value survive, so setting 130 reads back as 2.
            get { return (~BitInt.Get(calibrationData, 55, 7, true) & 0x7F); }
            set { BitInt.Set(calibrationData, 55, 7, true, (~value & 0x7F)); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("1  bits")]
        public int CountHystOnOff_3
        {
            get { return BitInt.Get(calibrationData, 62, 1); }
            set { BitInt.Set(calibrationData, 62, 1, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("2  bits")]
        public int CountHyst_3
        {
            get { return BitInt.Get(calibrationData, 63, 2); }
            set { BitInt.Set(calibrationData, 63, 2, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("7  bits, 1-128 reverse bit order")]
        public int CountRef_3
        {
            // Same encoding as CountRef_4, at bits 65 to 71.
            get { return (~BitInt.Get(calibrationData, 65, 7, true) & 0x7F); }
            set { BitInt.Set(calibrationData, 65, 7, true, (~value & 0x7F)); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("1  bits")]
        public int CountHystOnOff_2
        {
            get { return BitInt.Get(calibrationData, 72, 1); }
            set { BitInt.Set(calibrationData, 72, 1, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("2  bits")]
        public int CountHyst_2
        {
            get { return BitInt.Get(calibrationData, 73, 2); }
            set { BitInt.Set(calibrationData, 73, 2, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("7  bits, 1-128 reverse bit order")]
        public int CountRef_2
        {
            get { return (~BitInt.Get(calibrationData, 75, 7, true) & 0x7F); }
            set { BitInt.Set(calibrationData, 75, 7, true, (~value & 0x7F)); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("1  bits")]
        public int CountHystOnOff_1
        {
            get { return BitInt.Get(calibrationData, 82, 1); }
            set { BitInt.Set(calibrationData, 82, 1, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("2  bits")]
        public int CountHyst_1
        {
            get { return BitInt.Get(calibrationData, 83, 2); }
            set { BitInt.Set(calibrationData, 83, 2, value); }
        }

        [System.ComponentModel.Category("Asic count"), System.ComponentModel.Description("7  bits, 1-128 reverse bit order")]
        public int CountRef_1
        {
            // CountRef_1 occupies bits 85 to 91, the highest bits used.
            get { return (~BitInt.Get(calibrationData, 85, 7, true) & 0x7F); }
            set { BitInt.Set(calibrationData, 85, 7, true, (~value & 0x7F)); }
        }


        /// <summary>
        /// Getter only: the 12-byte array itself is member 0 in both layouts, and every numbered
        /// property above works on this same instance.
        /// </summary>
        [System.ComponentModel.Description("Raw calibration data"), MemSegmentMember(typeof(ExternalFlashV1_0), 0)]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public byte[] CalibrationData
        {
            get { return calibrationData; }
        }

        /// <summary>
        /// Four 32-bit values, member 1 in both layouts; no named accessor wraps them, so callers
        /// index the array directly.
        /// </summary>
        [System.ComponentModel.Description("ASIC thresholds, one for each channel"), MemSegmentMember(typeof(ExternalFlashV1_0), 1)]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public UInt32[] ThresholdLevels
        {
            get { return thresholdLevels; }
        }

        /// <summary>
        /// Eight ChannelEnable entries, member 2 in both layouts, tagged with ConvertType
        /// typeof(byte[]).
        /// </summary>
        [System.ComponentModel.Description("Channel select sequence"), MemSegmentMember(typeof(ExternalFlashV1_0), 2, ConvertType = typeof(byte[]))]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2, ConvertType = typeof(byte[]))]
        public ChannelEnable[] ChannelSelectSequence
        {
            get { return channelSelectSequence; }
        }

        /// <summary>
        /// Unlike the arrays, this single value has a setter; it is member 3 in both layouts, with
        /// ConvertType typeof(byte).
        /// </summary>
        private ChannelEnable activeChannels;
        [System.ComponentModel.Description("Active channels"), MemSegmentMember(typeof(ExternalFlashV1_0), 3, ConvertType = typeof(byte))]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3, ConvertType = typeof(byte))]
        public ChannelEnable ActiveChannels
        {
            get { return activeChannels; }
            set { activeChannels = value; }
        }


        #endregion
    }
}
