/*
 * Reads and writes the device serial number as a single uint on the SerialNumber sub command; each
 * get or set is a separate device request.
 */
using VelroRia;
using AlertLib.DeviceProtocol;

namespace AlertLib.Commands
{
    [MainCommand(ApplicationCommandFrame.MainCommand.SerialNumber)]
    public class SerialNumber : CommandBase<SerialNumber>
    {
        public SerialNumber(DeviceSocket deviceSocket) : base(deviceSocket) { }

        public uint ID
        {
            get { return Get<ValueTypeMemSegment<uint>>(ApplicationCommandFrame.SubCommand.SerialNumber).Value; }
            set { Set<ValueTypeMemSegment<uint>>(ApplicationCommandFrame.SubCommand.SerialNumber, new ValueTypeMemSegment<uint>(value)); }
        }
    }
}
