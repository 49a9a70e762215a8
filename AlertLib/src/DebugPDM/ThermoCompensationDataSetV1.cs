/*
 * Holds twenty ThermoCompensationDataV1 entries as one segment registered for all layout versions.
 * Each entry's Index is kept equal to its position in the array.
 */
using System;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(AllLayoutVersions), 832)]
    public class ThermoCompensationDataSetV1 : FlashSegment<ThermoCompensationDataSetV1>
    {
        const int dataCount = 20;
        ThermoCompensationDataV1[] thermoCompensationData = new ThermoCompensationDataV1[dataCount];

        [MemSegmentMember(0)]
        public ThermoCompensationDataV1[] ThermoCompensationData { get { return thermoCompensationData; } set { thermoCompensationData = value; } }
        
        public ThermoCompensationDataSetV1()
        {
            // Fills every slot so the array never starts with nulls; entry i gets Index i.
            for (int i = 0; i < thermoCompensationData.Length; i++)
                thermoCompensationData[i] = new ThermoCompensationDataV1(i);
        }

        /// <summary>
        /// Rewrites each Index to the entry's position, for use after the array is replaced or
        /// reordered through the setter. It throws if any slot is null.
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
