/*
 * Declares the byte codes for the main and sub command bytes of a frame, which the frame's Main
 * and Sub properties store and IsCommand compares. Main codes use the whole byte, while sub codes
 * must fit in bits 0-5, because the frame masks the sub byte with 0x3f before storing or reading
 * it.
 */
namespace AlertLib.DeviceProtocol
{
    public partial class ApplicationCommandFrame //= Frame Command declarations (Main=bit.0-7,Sub=bit.0-5,Type=bit.0-3,Operation=bit.6,Sequence=bit.7)
    {
        public enum MainCommand : byte
        {
            RemoteConnection = 0x21, AsciiDebug = 0x23, CradleConnection = 0x28, DbgCounts = 0x30, EchoTest = 0x38, FirmwareVersion = 0x40, SerialNumber = 0x41,
            InternalFlash = 0x42, ExternalFlash = 0x43, ChipperCode = 0x44, OperatingMode = 0x45, Premissions = 0x46, FirmwareDateTime = 0x48,
            ProductionDateTime = 0x49, ServiceDateTime = 0x4A, CurrentDateTime = 0x4B, TestTime = 0x4C, Radio = 0x50,
            AsicCommunication = 0x58, DoseData = 0x60, LoggerDataControl = 0x62, DoseLog = 0x66, Misc = 0x78, Energy = 0x7A,
            /// <summary>
            /// GetDevices has the same value as RemoteConnection (0x21), so the two are one value
            /// and no comparison can tell them apart.
            /// </summary>
            GetDevices = 0x21, PingRequest = 0x39
        }

        public enum SubCommand : byte
        {
            Version = 0x20,
            ValueA = 0x21, ValueB = 0x22, Status = 0x23,
            Start = 0x24, Stop = 0x25, Test = 0x26, More = 0x27, Vector = 0x28, Control = 0x29, Configuration = 0x2A, Mode = 0x2B, Info = 0x2C, Select = 0x2D,
            /// <summary>
            /// ValueC and ValueG reuse the codes of Status and More; as with every alias here,
            /// ToString on such a value may return any of the names that share it.
            /// </summary>
            ValueC = 0x23, ValueG = 0x27,
            // Sub commands named for the main command they belong to; values repeat across main commands.
            SerialNumber = 0x21, FirmwareVersion = 0x21, BootVersion = 0x22, ProcessorType = 0x23, ProductType = 0x24,
            ReadEnergyCounters = 0x21, ResetEnergyCounters = 0x22, BattThermo = 0x21, ThermoCalibrationData = 0x22, ASIC4ThermoSqrtData = 0x23,
            ExternalFlashControl = 0x23, ExternalFlashFile = 0x24, ProductionMode = 0x25, FinalizeRecord = 0x26, FinalizeRecordParam = 0x27,
            LoggerDataControl = 0x21, DisableReq = 0x22, OperatingMode = 0x21, SoftReset = 0x22, RunMain = 0x23, RunBoot = 0x24,
            GetPowerMode = 0x21, SetPowerMode = 0x21, ActivatePowerMode = 0x24, DeactivatePowerMode = 0x25, ResetDoseLog = 0x21,
        }
    }
}
