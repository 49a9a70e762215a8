/*
 * Represents one thermo compensation entry. ThermoAD is member 0, CrefA to CrefD are members 1 to
 * 4, and OffsetA to OffsetD are members 5 to 8, in letter order. Index and the Thermo view carry
 * no member number.
 */
using System;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment]
    public class ThermoCompensationDataV2
    {
        int index;
        short thermoAd;

        public ThermoCompensationDataV2()
        {
        }
        
        public ThermoCompensationDataV2(int index)
        {
            this.index = index;
        }

        public int Index { get { return index; } set { index = value; } }
        /// <summary>
        /// Uses the same linear mapping as V1. ThermoAD 750 reads as 750*0.412 - 277.75 = 31.25,
        /// and ThermoAD 0 reads as -277.75. The setter's cast drops any fraction toward zero.
        /// </summary>
        public double Thermo { get { return thermoAd * 0.412 - 277.75; } set { thermoAd = (short)((value + 277.75) / 0.412); } }
        [MemSegmentMember(0)]
        public short ThermoAD { get { return thermoAd; } set { thermoAd = value; } }
        [MemSegmentMember(1)]
        public byte CrefA { get; set; }
        [MemSegmentMember(2)]
        public byte CrefB { get; set; }
        [MemSegmentMember(3)]
        public byte CrefC { get; set; }
        [MemSegmentMember(4)]
        public byte CrefD { get; set; }
        [MemSegmentMember(5)]
        public byte OffsetA { get; set; }
        [MemSegmentMember(6)]
        public byte OffsetB { get; set; }
        [MemSegmentMember(7)]
        public byte OffsetC { get; set; }
        [MemSegmentMember(8)]
        public byte OffsetD { get; set; }
    }
}
