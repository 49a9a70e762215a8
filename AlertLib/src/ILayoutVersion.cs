/*
 * Describes a memory layout version: an offset, a string encoding, and Match to test whether it
 * applies to a device socket.
 */
using System.Text;
using AlertLib.DeviceProtocol;

namespace AlertLib
{
    public interface ILayoutVersion
    {
        int Offset { get; }
        Encoding StringEncoding { get; }
        bool Match(DeviceSocket socket);
    }
}
