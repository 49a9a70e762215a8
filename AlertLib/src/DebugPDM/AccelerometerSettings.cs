/*
 * Holds accelerometer activity settings as one segment of the ExternalFlashV1_03 layout. The
 * values form four groups: inactive, active A, active B and interaction. Each group has a start
 * time, a reset time and a threshold, with the units given in its Description text. The
 * MemSegmentMember numbers on the properties run from 0 to 11 and give each value's order within
 * the segment. The properties only store and return their backing fields, with no range checks or
 * conversion.
 */
using System.ComponentModel;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 666)]
    public class AccelerometerSettings : FlashSegment<AccelerometerSettings>
    {
        /// <summary>
        /// The backing fields carry no attributes; the MemSegmentMember numbers sit on the
        /// properties below.
        /// </summary>
        byte inactiveStartTime;
        byte inactiveResetTime;
        /// <summary>
        /// The thresholds in the inactive and active groups are ushort, so each is limited to
        /// 0..65535.
        /// </summary>
        ushort inactiveThreshold;

        byte activeStartTimeA;
        byte activeResetTimeA;
        ushort activeThresholdA;

        byte activeStartTimeB;
        byte activeResetTimeB;
        ushort activeThresholdB;

        byte interactionStartTime;
        byte interactionResetTime;
        /// <summary>
        /// The interaction threshold is the only uint here, range 0..4294967295. All the times are
        /// bytes, range 0..255.
        /// </summary>
        uint interactionVectorThreshold;

        [Description("Inactive start time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public byte InactiveStartTime { get { return inactiveStartTime; } set { inactiveStartTime = value; } }
        [Description("Inactive reset time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public byte InactiveResetTime { get { return inactiveResetTime; } set { inactiveResetTime = value; } }
        [Description("Inactive threshold [mg]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public ushort InactiveThreshold { get { return inactiveThreshold; } set { inactiveThreshold = value; } }

        /// <summary>
        /// Groups A and B share identical Description text, so only the property name tells them
        /// apart where descriptions are shown.
        /// </summary>
        [Description("Active start time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public byte ActiveStartTimeA { get { return activeStartTimeA; } set { activeStartTimeA = value; } }
        [Description("Active reset time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 4)]
        public byte ActiveResetTimeA { get { return activeResetTimeA; } set { activeResetTimeA = value; } }
        [Description("Active threshold [mg]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 5)]
        public ushort ActiveThresholdA { get { return activeThresholdA; } set { activeThresholdA = value; } }

        [Description("Active start time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 6)]
        public byte ActiveStartTimeB { get { return activeStartTimeB; } set { activeStartTimeB = value; } }
        [Description("Active reset time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 7)]
        public byte ActiveResetTimeB { get { return activeResetTimeB; } set { activeResetTimeB = value; } }
        [Description("Active threshold [mg]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 8)]
        public ushort ActiveThresholdB { get { return activeThresholdB; } set { activeThresholdB = value; } }

        [Description("Interaction start time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 9)]
        public byte InteractionStartTime { get { return interactionStartTime; } set { interactionStartTime = value; } }
        [Description("Interaction reset time [s]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 10)]
        public byte InteractionResetTime { get { return interactionResetTime; } set { interactionResetTime = value; } }
        /// <summary>
        /// Member 11 is the last number in the unbroken run from 0 that covers all twelve
        /// properties.
        /// </summary>
        [Description("Interaction vector threshold [mg^2]")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 11)]
        public uint InteractionVectorThreshold { get { return interactionVectorThreshold; } set { interactionVectorThreshold = value; } }
    }
}
