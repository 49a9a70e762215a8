namespace HidLib {
    using System;

    /// <summary>
    /// Names the device that came or went.
    /// </summary>
    internal class EventArgsLinkConnectivity : EventArgs {
        public ILinkDevice LinkDevice { get; private set; }

        public EventArgsLinkConnectivity(ILinkDevice linkDevice) {
            this.LinkDevice = linkDevice;
        }
    }
}
