/*
 * Converts logger dose values between double and a scaled 64-bit integer for LoggerCurrentDose,
 * which LoggerData reads together with the device's UTC time. LoggerData also watches incoming
 * frames and turns online second data off when a ValueB frame arrives on LoggerDataControl.
 */
using System;
using VelroRia;
using AlertLib.DeviceProtocol;
using System.IO;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    public class LoggerHP10Serializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            // Multiplies by 10000 and truncates toward zero, e.g. 2.5 becomes 25000; obj must be a
            // boxed double.
            writer.Write((long)((double)obj * 10000.0));
        }

        public object Deserialize(BinaryReader reader)
        {
            // Inverse of Serialize: raw × 0.1 / 1000 divides by 10000, e.g. 25000 gives 2.5.
            return ((long)(reader.ReadInt64()) * 0.1 / 1000);
        }
    }

    [MemSegment]
    public class LoggerCurrentDose
    {
        [MemSegmentMember(0, Serializer = typeof(LoggerHP10Serializer))]
        public double HP10Dose { get { return hp10Dose; } set { hp10Dose = value; } }
        double hp10Dose;

        [MemSegmentMember(1, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime UTCTime { get { return utcTime; } set { utcTime = value; } }
        DateTime utcTime;
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.LoggerDataControl)]
    public class LoggerData : CommandBase<LoggerData>
    {
        public LoggerData(DeviceSocket socket) : base(socket) 
        {
            socket.IncomingFrame += new FrameEventHandler(socket_IncomingFrame);
        }

        private void socket_IncomingFrame(object sender, FrameEventArgs e)
        {
            if (e.Frame.Main == ApplicationCommandFrame.MainCommand.LoggerDataControl && 
                e.Frame.Sub == ApplicationCommandFrame.SubCommand.ValueB)
                try
                {
                    // The disabling Set is queued to the thread pool instead of being sent from
                    // inside the frame handler; any failure to queue is swallowed.
                    System.Threading.ThreadPool.QueueUserWorkItem(DisableOnlineSecondDataThread);
                }
                catch { }
        }

        private void DisableOnlineSecondDataThread(object state)
        {
            // Exceptions from the Set are swallowed, since nothing waits on this work item.
            try
            {
                this.OnlineSecondDataActivated = false;
            }
            catch { }
        }

        public LoggerCurrentDose CurrentDose 
        { 
            get 
            {
                return Get<LoggerCurrentDose>(ApplicationCommandFrame.SubCommand.LoggerDataControl);
            } 
        }

        public bool OnlineSecondDataActivated 
        { 
            get 
            {
                // Only exactly 0x01 counts as activated; any other byte reads as false.
                return Get<ValueTypeMemSegment<byte>>(ApplicationCommandFrame.SubCommand.DisableReq).Value == 0x01;
            }
            set
            {
                Set<ValueTypeMemSegment<byte>>(ApplicationCommandFrame.SubCommand.DisableReq, new ValueTypeMemSegment<byte>((byte)(value ? 0x01 : 0x00))); 
            }
        }
    }
}
