/*
 * Queries and switches a device's power mode through the CradleConnection main command.
 * PowerActivated first tries the GetPowerMode subcommand. If that fails with a protocol error, it
 * falls back to reading one flag byte straight from external flash. PowerMode reads the same
 * subcommand but has no fallback. Both getters change the shared socket's TryDuplexIORetries and
 * put it back in a finally block, so other commands on that socket keep their retry count.
 */
using System;
using VelroRia;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    [MemSegment]
    public class PowerCommandData
    {
        /// <summary>
        /// DateTime defaults to the local time at construction, so each activate or deactivate
        /// request carries the moment it was built, with Flags left at 0.
        /// </summary>
        public PowerCommandData()
        {
            dateTime = DateTime.Now;
        }

        DateTime dateTime;
        byte flags;

        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        [MemSegmentMember(1)]
        public byte Flags
        {
            get { return flags; }
            set { flags = value; }
        }
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.CradleConnection)]
    public class CradleConnection : CommandBase<CradleConnection>
    {
        public CradleConnection(DeviceSocket socket)
            : base(socket)
        {
        }


        public bool PowerActivated
        {
            get
            {
                int retr = Socket.TryDuplexIORetries;
                try
                { 
                    Socket.TryDuplexIORetries = 5;
                    bool toret = Get<ValueTypeMemSegment<byte>>(
                        ApplicationCommandFrame.SubCommand.GetPowerMode).Value == 1;
                    return toret;
                }
                catch (DeviceProtocolException)
                {
                    // Fallback path: reads one byte at external-flash offset 636. The mode counts
                    // as activated when bit 0 is clear; for example, 0x02 reads as activated and
                    // 0x01 as not.
                    MemorySegment m = new MemorySegment(636, 1);
                    Socket.ReadExtFlash(m);
                    byte flags = SegmentSerializer.Deserialize<ValueTypeMemSegment<byte>>(m.MemoryStream).Value;
                    return (flags & 1) == 0;
                }
                finally
                {
                    Socket.TryDuplexIORetries = retr;
                }
            }
            set
            {
                if (value)
                    Set(ApplicationCommandFrame.SubCommand.ActivatePowerMode, new PowerCommandData());
                else
                    Set(ApplicationCommandFrame.SubCommand.DeactivatePowerMode, new PowerCommandData());
            }
        }

        public PowerMode PowerMode
        {
            get
            {
                int retr = Socket.TryDuplexIORetries;
                // This getter makes only one attempt, and a DeviceProtocolException is not caught
                // here, so it reaches the caller after the retry count has been restored.
                Socket.TryDuplexIORetries = 1;
                byte mode;
                try
                {
                    mode = Get<ValueTypeMemSegment<byte>>(ApplicationCommandFrame.SubCommand.GetPowerMode).Value;
                }
                finally
                {
                    Socket.TryDuplexIORetries = retr;
                }
                // The byte is cast without a range check, so a value outside PowerMode's named
                // members comes back as an unnamed enum value.
                return (PowerMode)mode;
            }
            set
            {
                Set(ApplicationCommandFrame.SubCommand.SetPowerMode,
                    new ValueTypeMemSegment<byte>((byte)value));
            }
        }
    }
}
