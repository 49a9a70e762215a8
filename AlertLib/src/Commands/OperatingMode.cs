/*
 * Reads the device's current operating mode, requests a soft reset, and starts the main program or
 * the boot loader through FrameHandler.
 */
using VelroRia;
using AlertLib.DeviceProtocol;

namespace AlertLib.Commands
{
    [MainCommand(ApplicationCommandFrame.MainCommand.OperatingMode)]
    public class OperatingMode : CommandBase<OperatingMode>
    {
        public OperatingMode(DeviceSocket deviceSocket) : base(deviceSocket) { }

        public OperatingModeData Mode
        {
            get { return Get<ValueTypeMemSegment<OperatingModeData>>(ApplicationCommandFrame.SubCommand.OperatingMode).Value; }
        }

        public bool SoftReset()
        {
            // Any exception from the Set is swallowed and true is returned anyway, so the caller
            // cannot tell whether the reset was sent.
            try
            {
                Set(ApplicationCommandFrame.SubCommand.SoftReset);
            }
            catch { }

            return true;
        }

        public bool RunMain()
        {
            return FrameHandler.Set<OperatingMode>(Socket, ApplicationCommandFrame.SubCommand.RunMain);
        }

        public bool RunBootLoader()
        {
            // Sends the fixed value 1122334455 as the payload, the same constant FactoryDefaults
            // uses as its default password.
            return FrameHandler.Set<OperatingMode, ValueTypeMemSegment<uint>>(Socket, ApplicationCommandFrame.SubCommand.RunBoot, new ValueTypeMemSegment<uint>(1122334455));
        }
    }
}
