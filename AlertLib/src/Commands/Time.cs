/*
 * Groups the date and time commands. Small record types carry one or two fields. Command classes,
 * each bound to a main command, read or write those records with sub-command 0x21. CurrentDateTime
 * adds three set modes that return a SetDateTimeResult. SetForwards builds on GetCurrent and
 * MinorSet to move the device clock forward one hour per request, stopping at the first result
 * that is not Ok. Local-time properties are computed from the stored UTC value through
 * UTCDateTimeSerializer's daylight helpers.
 */
using System;
using System.ComponentModel;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    /// <summary>
    /// Single-field payload used both for reads and as the argument of every date-time set in this
    /// file.
    /// </summary>
    [MemSegment]
    public class UTCTime
    {
        private DateTime dateTime;

        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }
    }

    /// <summary>
    /// Reply of GetCurrent: the time plus a raw PLTTime int. Unlike PDMConnectionStatus.PLTTime,
    /// this one is a stored member of its own and is not derived from DateTime.
    /// </summary>
    [MemSegment]
    public class PDMTime
    {
        private DateTime dateTime;
        private int pltTime;

        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        public DateTime DateTimeLocal
        {
            get { return UTCDateTimeSerializer.ApplyDaylightChanges(DateTime); }
            set { DateTime = UTCDateTimeSerializer.SubtractDaylightChanges(value); }
        }

        [MemSegmentMember(1)]
        public int PLTTime
        {
            get { return pltTime; }
            set { pltTime = value; }
        }
    }

    /// <summary>
    /// Read-only: the firmware date is fetched on each access and cannot be set.
    /// </summary>
    [MainCommand(ApplicationCommandFrame.MainCommand.FirmwareDateTime)]
    public class FirmwareDateTime : CommandBase<FirmwareDateTime>
    {
        public FirmwareDateTime(DeviceSocket socket) : base(socket) { }

        public DateTime DateTime
        {
            get { return Get<UTCTime>((ApplicationCommandFrame.SubCommand)0x21).DateTime; }
        }
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.ProductionDateTime)]
    public class ProductionDateTime : CommandBase<ProductionDateTime>
    {
        public ProductionDateTime(DeviceSocket socket) : base(socket) { }
        public DateTime DateTime
        {
            get { return Get<UTCTime>((ApplicationCommandFrame.SubCommand)0x21).DateTime; }
            set { Set<UTCTime>((ApplicationCommandFrame.SubCommand)0x21, new UTCTime { DateTime = value }); }
        }
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.ServiceDateTime)]
    public class ServiceDateTime : CommandBase<ServiceDateTime>
    {
        public ServiceDateTime(DeviceSocket socket) : base(socket) { }
        public DateTime DateTime
        {
            get { return Get<UTCTime>((ApplicationCommandFrame.SubCommand)0x21).DateTime; }
            set { Set<UTCTime>((ApplicationCommandFrame.SubCommand)0x21, new UTCTime { DateTime = value }); }
        }
    }

    /// <summary>
    /// Byte code returned by the auto, minor and major set requests; only Ok lets SetForwards
    /// continue.
    /// </summary>
    public enum SetDateTimeResultCode : byte
    {
        Ok = 0,
        TooCloseToExposure = 1,
        TooEarlyInHour = 2,
        TooLateInHour = 3,
        TBD = 4,
    }

    [MemSegment]
    public class SetDateTimeResult
    {
        private DateTime updateDateTime;
        private SetDateTimeResultCode resultCode;

        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime UpdateDateTime
        {
            get { return updateDateTime; }
            set { updateDateTime = value; }
        }

        [MemSegmentMember(1)]
        public SetDateTimeResultCode ResultCode
        {
            get { return resultCode; }
            set { resultCode = value; }
        }

    }

    [MainCommand(ApplicationCommandFrame.MainCommand.CurrentDateTime)]
    public class CurrentDateTime : CommandBase<CurrentDateTime>
    {
        public CurrentDateTime(DeviceSocket socket) : base(socket) { }

        public PDMTime GetCurrent()
        {
            return Get<PDMTime>((ApplicationCommandFrame.SubCommand)0x21);
        }

        public void SetCurrent(DateTime dateTime)
        {
            Set<UTCTime>((ApplicationCommandFrame.SubCommand)0x21, new UTCTime { DateTime = dateTime });
        }

        /// <summary>
        /// AutoSet, MinorSet and MajorSet send the same UTCTime payload and differ only in
        /// sub-command: 0x22, 0x23 and 0x24.
        /// </summary>
        public SetDateTimeResult AutoSet(DateTime dateTime)
        {
            return Set<UTCTime, SetDateTimeResult>((ApplicationCommandFrame.SubCommand)0x22, new UTCTime { DateTime = dateTime });
        }

        public SetDateTimeResult MinorSet(DateTime dateTime)
        {
            return Set<UTCTime, SetDateTimeResult>((ApplicationCommandFrame.SubCommand)0x23, new UTCTime { DateTime = dateTime });
        }

        public SetDateTimeResult MajorSet(DateTime dateTime)
        {
            return Set<UTCTime, SetDateTimeResult>((ApplicationCommandFrame.SubCommand)0x24, new UTCTime { DateTime = dateTime });
        }

        /// <summary>
        /// Requires a target later than the device's current time, otherwise it throws
        /// ArgumentException. Example: with the device at 10:00 and a target of 13:30 there are 3
        /// whole hours, so MinorSet runs for 11:00, 12:00 and 13:00, then once more for 13:30. With
        /// less than an hour to go the loop is skipped and only the final set runs.
        /// </summary>
        public SetDateTimeResult SetForwards(DateTime dateTime, BackgroundWorker worker = null)
        {
            var currentDateTime = GetCurrent().DateTime;

            SetDateTimeResult result;
							
            if (dateTime <= currentDateTime)
                throw new ArgumentException("PDM time can only be set forwards in time.");

            int hourStepsToGo = (int)dateTime.Subtract(currentDateTime).TotalHours;
            for (int i = 0; i < hourStepsToGo; i++)
            {
                currentDateTime = currentDateTime.AddHours(1);
                result = MinorSet(currentDateTime);
                // The first refused step is returned at once, and no later steps are sent.
                if (result.ResultCode != SetDateTimeResultCode.Ok) return result;
                if (worker != null)
                {
                    // Cancellation returns null instead of a result and leaves the device at the
                    // last accepted hour.
                    if (worker.CancellationPending) return null;
                    // The percentage uses the index before it advances, so 3 steps report 0, 33
                    // and 66, never 100.
                    worker.ReportProgress((int)((i * 100) / hourStepsToGo), currentDateTime);
                }
            }
            return MinorSet(dateTime);
        }
    }
}
