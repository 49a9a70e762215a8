/*
 * Describes the radio base frequency, channel and connect mode as one external flash segment, so
 * the shared segment code can read and write all three together through these properties.
 */
using System.ComponentModel;
using VelroRia;
using AlertLib.RealPDM;
using TypeConverter = System.ComponentModel.TypeConverterAttribute;

namespace AlertLib.DebugPDM
{
    /// <summary>
    /// Radio settings block at external flash offset 620, fields stored in member order.
    /// </summary>
    [MemSegment(typeof(ExternalFlashV1_03), 620)]
    public class RadioSettings : FlashSegment<RadioSettings> 
    {
        /// <summary>
        /// The fields keep the values between a read and a write; the setters accept any short or
        /// byte value without checking it against a valid radio range.
        /// </summary>
        short baseFrequency;
        byte channel;
        byte connectMode;

        [Description("Radio base frequency")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public short BaseFrequency
        {
            get { return baseFrequency; }
            set { baseFrequency = value; }
        }

        [Description("Radio channel")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public byte Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        [Description("Connect mode")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public byte ConnectMode
        {
            get { return connectMode; }
            set { connectMode = value; }
        }
    }
}
