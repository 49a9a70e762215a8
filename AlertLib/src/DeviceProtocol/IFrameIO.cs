/*
 * Frame exchange contract: frames are pushed with a direction, popped with a millisecond timeout,
 * and announced through the IncomingFrame event.
 */
namespace AlertLib.DeviceProtocol
{
    public delegate void FrameEventHandler(object sender, FrameEventArgs e);

    public interface IFrameIO
    {
        void PushFrame(ApplicationCommandFrame acf, FrameDirection trx);

        int ResponseTimeout
        {
            get;
            set;
        }

        ApplicationCommandFrame PopFrame(int millisecondstimeout);
        event FrameEventHandler IncomingFrame;
    }
}
