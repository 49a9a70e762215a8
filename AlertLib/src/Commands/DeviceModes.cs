/*
 * Byte-backed and plain enums that name device operating modes, power-mode flags, processor and
 * product types, and the production-mode switch.
 */
using System;

namespace AlertLib.Commands
{
    public enum OperatingModeData : byte
    {
        Unknown = 0,
        Startup = 0x40,
        Sleep = 0x41,
        BootLoader = 0x42,
        BootLoaderNoMain = 0x43,
        OnlineCradle = 0x50,
        OfflineBackground = 0x51,
        OnlineBackground = 0x52,
        OnlineBasestation = 0x53,
        OfflineHighDose = 0x54,
        OnlineHighDose = 0x55,
        OfflineCradle = 0x56,
    }

    /// <summary>
    /// A flag set over bits 0 to 3; On | AlwaysOn is 0x05.
    /// </summary>
    [Flags]
    public enum PowerMode : byte
    {
        On = 0x01,
        Advanced = 0x02,
        AlwaysOn = 0x04,
        BumpDetect = 0x08,
    }

    public enum ProcessorType : ushort
    {
        Unknown = 0,
        MSP430F22XX = 2274,
        MSP430F1611 = 1611,
    }

    public enum ProductType : ushort
    {
        /// <summary>
        /// NotSet is 0xFFFF, the all-ones ushort, while defined products start at 0.
        /// </summary>
        NotSet = 0xFFFF,
        SelvoDorRealTimeDosimeter = 0,
        PersonalDosimeterR2 = 1,
    }

    public enum ProductionMode
    {
        Off = 0,
        On = 1,
    }
}
