/*
 * Represents one thermo compensation entry: a raw temperature reading ThermoAD, four Cref bytes
 * and four offsets. Only ThermoAD, CrefA to CrefD, OffsetC and OffsetB carry member numbers, 0 to
 * 6. Index and Thermo have none.
 */
using System;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment]
    public class ThermoCompensationDataV1
    {
        int index;
        short thermoAd;

        public ThermoCompensationDataV1()
        {
        }
        
        public ThermoCompensationDataV1(int index)
        {
            this.index = index;
        }

        public int Index { get { return index; } set { index = value; } }
        /// <summary>
        /// Thermo maps the raw value linearly as thermoAd*0.412 - 277.75, so ThermoAD 700 reads as
        /// 10.65. The setter reverses the mapping and truncates toward zero: setting 10.7 gives
        /// 288.45/0.412 = 700.12, which stores 700.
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
        /// <summary>
        /// OffsetA and OffsetD carry no MemSegmentMember, and OffsetC takes member 5, ahead of
        /// OffsetB at 6.
        /// </summary>
        public byte OffsetA { get; set; }
        [MemSegmentMember(5)]
        public byte OffsetC { get; set; }
        [MemSegmentMember(6)]
        public byte OffsetB { get; set; }
        public byte OffsetD { get; set; }
    }
}
