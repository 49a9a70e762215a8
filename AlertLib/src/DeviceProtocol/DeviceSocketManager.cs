using System.Collections.Generic;

namespace AlertLib.DeviceProtocol
{
    /// <summary>
    /// Owns a link and hands out one open DeviceSocket per device address. Frames from the link go
    /// to the socket of their address, then to IncomingFrame; frames sent by the sockets go to the
    /// link.
    /// </summary>
    public class DeviceSocketManager : IFrameIO
    {
        private readonly IFrameIO link;
        private readonly Dictionary<uint, DeviceSocket> sockets = new Dictionary<uint, DeviceSocket>();

        public DeviceSocketManager(IFrameIO link)
        {
            this.link = link;
            link.IncomingFrame += link_IncomingFrame;
        }

        public IDataLink DataLink { get { return link as IDataLink; } }

        public DeviceProtocolException LastException { get; set; }

        public DeviceSocket GetDeviceSocket(uint id)
        {
            lock (sockets)
            {
                DeviceSocket socket;
                if (!sockets.TryGetValue(id, out socket))
                    sockets.Add(id, socket = new DeviceSocket(this, id) { IsOpen = true });
                return socket;
            }
        }

        /// <summary>
        /// The link's timeout, shared by all sockets.
        /// </summary>
        public int ResponseTimeout
        {
            get { return link.ResponseTimeout; }
            set { link.ResponseTimeout = value; }
        }

        public void PushFrame(ApplicationCommandFrame acf, FrameDirection trx)
        {
            if (trx == FrameDirection.Tx)
                link.PushFrame(acf, FrameDirection.Tx);
            else
                link_IncomingFrame(link, new FrameEventArgs(acf));
        }

        public ApplicationCommandFrame PopFrame(int millisecondstimeout)
        {
            return null;
        }

        public event FrameEventHandler IncomingFrame;

        private void link_IncomingFrame(object sender, FrameEventArgs e)
        {
            DeviceSocket socket;
            lock (sockets)
                sockets.TryGetValue(e.Frame.Address, out socket);
            if (socket != null)
                socket.PushFrame(e.Frame, FrameDirection.Rx);
            if (IncomingFrame != null)
                IncomingFrame(this, e);
        }
    }
}
