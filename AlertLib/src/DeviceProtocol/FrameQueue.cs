/*
 * Specializes VelroRia's ProducerConsumerQueue to carry ApplicationCommandFrame items.
 */
using VelroRia;

namespace AlertLib.DeviceProtocol
{
    public class FrameQueue : ProducerConsumerQueue<ApplicationCommandFrame>
    {
        public FrameQueue() : base() { }
        public FrameQueue(int maxcount) : base(maxcount) { }
    }
}
