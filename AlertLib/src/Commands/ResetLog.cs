/*
 * Builds a ResetLogData record and sends it on the DoseLog main command to reset the dose log with
 * the caller's flags.
 */
using System;
using VelroRia;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    [MemSegment]
    public class ResetLogData
    {
        [MemSegmentMember(0)]
        public byte Accumulated { get { return accumulated; } set { accumulated = value; } }
        byte accumulated;

        [MemSegmentMember(1)]
        public byte Timer { get { return timer; } set { timer = value; } }
        byte timer;

        [MemSegmentMember(2)]
        public ResetLogFlags ResetLogFlags { get { return resetLogFlags; } set { resetLogFlags = value; } }
        ResetLogFlags resetLogFlags;

        [MemSegmentMember(3)]
        public ResetDoseFlags ResetDoseFlags { get { return resetDoseFlags; } set { resetDoseFlags = value; } }
        ResetDoseFlags resetDoseFlags;

        [MemSegmentMember(4, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime UTCTime { get { return utcTime; } set { utcTime = value; } }
        DateTime utcTime;
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.DoseLog)]
    public class DoseLog : CommandBase<DoseLog>
    {
        public DoseLog(DeviceSocket socket) : base(socket) { }

        public void ResetLog(ResetLogFlags logFlags, ResetDoseFlags doseFlags)
        {
            // Accumulated and Timer are always 0x01, so only the two flag sets vary. UTCTime is
            // the local time when the call runs, encoded by UTCDateTimeSerializer.
            ResetLogData data = new ResetLogData()
            {
                Accumulated = 0x01,
                Timer = 0x01,
                ResetLogFlags = logFlags,
                ResetDoseFlags = doseFlags,
                UTCTime = DateTime.Now
            };

            // The result of Set is discarded, so ResetLog gives the caller no sign of success.
            Set<ResetLogData>(ApplicationCommandFrame.SubCommand.ResetDoseLog, data);
        }
    }
}
