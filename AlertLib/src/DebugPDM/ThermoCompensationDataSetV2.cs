/*
 * Holds twenty ThermoCompensationDataV2 entries as one segment registered for all layout versions.
 * Each entry's Index is kept equal to its array position, as in the V1 set, and here the entry
 * count is public as DataCount.
 */
using System;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(AllLayoutVersions), 96)]
    public class ThermoCompensationDataSetV2 : FlashSegment<ThermoCompensationDataSetV2>
    {
        public const int DataCount = 20;
        ThermoCompensationDataV2[] thermoCompensationData = new ThermoCompensationDataV2[DataCount];

        [MemSegmentMember(0)]
        public ThermoCompensationDataV2[] ThermoCompensationData { get { return thermoCompensationData; } set { thermoCompensationData = value; } }
        
        /// <summary>
        /// Creates every entry up front, so entry i starts with Index i and no slot is null.
        /// </summary>
        public ThermoCompensationDataSetV2()
        {
            for (int i = 0; i < thermoCompensationData.Length; i++)
                thermoCompensationData[i] = new ThermoCompensationDataV2(i);
        }

        /// <summary>
        /// Resets each Index to the entry's current position. An array given to the setter can have
        /// any length, and this loop follows its Length.
        /// </summary>
        public void ReIndex()
        {
            for (int i = 0; i < this.thermoCompensationData.Length; i++)
            {
                thermoCompensationData[i].Index = i;
            }
        }
    }
}
