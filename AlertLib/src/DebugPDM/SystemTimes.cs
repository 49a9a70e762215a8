/*
 * Groups the last configuration, production, service and one further timestamp into a single
 * external flash segment, exposing each as a settable DateTime that the shared segment code can
 * read and write together.
 */
using System;
using System.ComponentModel;
using VelroRia;
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    /// <summary>
    /// Four timestamps at external flash offset 512, each written by UTCDateTimeSerializer in
    /// member order.
    /// </summary>
    [MemSegment( typeof(ExternalFlashV1_03), 512 )]
    public class SystemTimes : FlashSegment<SystemTimes>
    {
        /// <summary>
        /// Each field holds DateTime's default value until the segment is filled; the setters store
        /// the value as given, with no conversion or range check.
        /// </summary>
        DateTime lastConfiguration;
        DateTime productionDate;
        DateTime serviceDate;
        DateTime other;

        [Description("Date and time of last configuration")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime LastConfiguration
        {
            get { return lastConfiguration; }
            set { lastConfiguration = value; }
        }

        [Description("Date and time of producation date")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime ProductionDate
        {
            get { return productionDate; }
            set { productionDate = value; }
        }

        [Description("Date and time of last service")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime ServiceDate
        {
            get { return serviceDate; }
            set { serviceDate = value; }
        }

        /// <summary>
        /// Position 3 makes this the last of the four timestamps in the block, after ServiceDate.
        /// </summary>
        [Description("Miscellaneous date and time")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime Other
        {
            get { return other; }
            set { other = value; }
        }
    }
}
