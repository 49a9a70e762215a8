/*
 * Reads firmware identification from the device. Each property getter sends one Get on the
 * FirmwareVersion main command with its own sub command and unwraps the single value; ProductType
 * can also be written. Nothing is cached, so every property access is a device round trip.
 */
using AlertLib.DeviceProtocol;
using VelroRia;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    [MainCommand(ApplicationCommandFrame.MainCommand.FirmwareVersion)]
    public class FirmwareVersion : CommandBase<FirmwareVersion>
    {
        public FirmwareVersion(DeviceSocket deviceSocket) : base(deviceSocket) { }

        public string Main
        {
            get
            {
                return Get<ValueTypeMemSegment<string>>(ApplicationCommandFrame.SubCommand.FirmwareVersion).Value;
            }
        }

        public string Boot
        {
            get
            {
                return Get<ValueTypeMemSegment<string>>(ApplicationCommandFrame.SubCommand.BootVersion).Value;
            }
        }

        public ProcessorType ProcessorType 
        {
            get
            {
                return Get<ValueTypeMemSegment<ProcessorType>>(ApplicationCommandFrame.SubCommand.ProcessorType).Value;
            }
        }

        public ProductType ProductType
        {
            get
            {
                return Get<ValueTypeMemSegment<ProductType>>(ApplicationCommandFrame.SubCommand.ProductType).Value;
            }
            set
            {
                // The result of Set is discarded, so the setter cannot report a failure.
                Set<ValueTypeMemSegment<ProductType>>(ApplicationCommandFrame.SubCommand.ProductType, new ValueTypeMemSegment<ProductType>(value));
            }

        }

        public override string ToString()
        {
            // Makes two device reads, Main and ProcessorType; Boot and ProductType are left out.
            return string.Format("Main:\t{0}\r\nCPU:\t{1}", this.Main, ProcessorType);
        }
    }
}
