using System;

namespace AlertLib.DeviceProtocol
{
    /// <summary>
    /// A failure to talk to a device: a port that cannot be used, a missing or wrong reply.
    /// </summary>
    public class DeviceProtocolException : Exception
    {
        public DeviceProtocolException() { }

        public DeviceProtocolException(string message) : base(message) { }

        public DeviceProtocolException(string message, Exception innerException) : base(message, innerException) { }
    }
}
