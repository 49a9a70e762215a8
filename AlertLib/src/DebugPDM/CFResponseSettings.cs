/*
 * Holds the minimum and maximum CF response as raw bytes plus an average dose step, tagged members
 * 0 to 2 at offset 0x276 in ExternalFlashV1_03. ASICVersion is not tagged and defaults to Asic4.
 * It only selects how the scaled properties convert, so set it before reading or writing them;
 * changing it reinterprets the same stored bytes.
 */
using AlertLib.RealPDM;
using AlertLib.Util;

using System;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 0x276)]
    public class CFResponseSettings : FlashSegment<CFResponseSettings>
    {
        private byte cfResponseMin;
        private byte cfResponseMax;
        private Int16 cfAverageDoseStep;
        private AsicVersion asicVersion = AsicVersion.Asic4;

        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public byte CFResponseMin
        {
            get { return cfResponseMin; }
            set { cfResponseMin = value; }
        }

        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public byte CFResponseMax
        {
            get { return cfResponseMax; }
            set { cfResponseMax = value; }
        }

        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public Int16 CFAverageDoseStep
        {
            get { return cfAverageDoseStep; }
            set { cfAverageDoseStep = value; }
        }

        public AsicVersion ASICVersion
        {
            get { return asicVersion; }
            set { asicVersion = value; }
        }

        public double CFResponseMinScaled
        {
            get { return DecodeCFResponse(CFResponseMin); }
            set { CFResponseMin = EncodeCFResponse(value); }
        }

        public double CFResponseMaxScaled
        {
            get { return DecodeCFResponse(CFResponseMax); }
            set { CFResponseMax = EncodeCFResponse(value); }
        }

        /// <summary>
        /// For any version but Asic3 the value is multiplied by 8 and truncated, so 2.56 becomes
        /// 20, which decodes as 2.5; Asic3 keeps only the whole part.
        /// </summary>
        private byte EncodeCFResponse(double cfResponse)
        {
            if (asicVersion == AsicVersion.Asic3)
            {
                return (byte)cfResponse;
            }
            return (byte)(cfResponse * 8);
        }

        private double DecodeCFResponse(byte cfResponse)
        {
            if (asicVersion == AsicVersion.Asic3)
            {
                return cfResponse;
            }
            return (double)cfResponse / 8.0;
        }
    }
}
