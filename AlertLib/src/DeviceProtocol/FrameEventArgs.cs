namespace AlertLib.DeviceProtocol
{
    /// <summary>
    /// Carries a frame that arrived on a link or socket.
    /// </summary>
    public class FrameEventArgs : System.EventArgs
    {
        private readonly ApplicationCommandFrame frame;

        public FrameEventArgs(ApplicationCommandFrame frame)
        {
            this.frame = frame;
        }

        public ApplicationCommandFrame Frame { get { return frame; } }
    }
}
