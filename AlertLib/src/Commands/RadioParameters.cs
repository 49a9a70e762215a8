/*
 * Reads and sets the radio's frequency channel and switches the radio on or off over the Radio
 * main command, keeping the last known channel in a cache.
 */
using AlertLib.DeviceProtocol;
namespace AlertLib.Commands
{
    [MainCommand(ApplicationCommandFrame.MainCommand.Radio)]
    public class RadioParameters : CommandBase<RadioParameters>
    {
        private RadioChannel? frequencyChannel;

        public RadioParameters(DeviceSocket deviceSocket)
            : base(deviceSocket)
        {
        }

        /// <summary>
        /// Reads the device with sub-command 0x21 only while the cache is empty. The setter sends
        /// only when the new value differs from the cache; an empty cache always differs, so the
        /// first set always goes out.
        /// </summary>
        public RadioChannel FrequencyChannel
        {
            get
            {
                if (!frequencyChannel.HasValue)
                {
                    frequencyChannel = (RadioChannel)(Get<ValueTypeMemSegment<byte>>((ApplicationCommandFrame.SubCommand)0x21)).Value;
                }
                return frequencyChannel.Value;
            }
            set
            {
                if (frequencyChannel != value)
                {
                    Set((ApplicationCommandFrame.SubCommand)0x21, new ValueTypeMemSegment<byte>((byte)value));
                    frequencyChannel = value;
                }
            }
        }

        /// <summary>
        /// Write-only: true sends sub-command 0x24 and false sends 0x25, neither with a payload.
        /// </summary>
        public bool RadioEnabled
        {
            set
            {
                if (value)
                    Set((ApplicationCommandFrame.SubCommand)0x24);
                else
                    Set((ApplicationCommandFrame.SubCommand)0x25);
            }
        }

        /// <summary>
        /// Replaces the cache without a device call; passing null makes the next read ask the
        /// device.
        /// </summary>
        public void OverrideCachedChannel(RadioChannel? channel)
        {
            frequencyChannel = channel;
        }
    }
}
