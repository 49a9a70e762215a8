/*
 * Status codes numbered upward from 0 (Ok), each carrying readable text in a Description attribute
 * that reflection can read, for example to show an error message.
 */
using System.Linq;
using System.ComponentModel;

namespace VelroRia.Ftd2xx
{
    public enum FtStatus : uint
    {
        [Description("Ok")]
        Ok = 0,
        /// <summary>
        /// InvalidHandle takes 1, one more than Ok, and each following member adds one.
        /// </summary>
        [Description("Invalid handle")]
        InvalidHandle,
        [Description("Device not found")]
        DeviceNotFound,
        [Description("Device not opened")]
        DeviceNotOpened,
        [Description("IO error")]
        IoError,
        [Description("Insufficient resources")]
        InsufficientResources,
        [Description("Invalid parameter")]
        InvalidParameter,
        [Description("Invalid baud rate")]
        InvalidBaudRate,

        /// <summary>
        /// Implicit numbering continues here, so DeviceNotOpenedForErase is 8 and
        /// DeviceListNotReady is 19; inserting or reordering members shifts every later value.
        /// </summary>
        [Description("Device not opened for erase")]
        DeviceNotOpenedForErase,
        [Description("Device not opened for write")]
        DeviceNotOpenedForWrite,
        [Description("Failed to write device")]
        FailedToWriteDevice,
        [Description("Failed to read from EEPROM")]
        EepromReadFailed,
        [Description("Failed to write to EEPROM")]
        EepromWriteFailed,
        [Description("Failed to erase EEPROM")]
        EepromEraseFailed,
        [Description("EEPROM not present")]
        EepromNotPresent,
        [Description("EEPROM not programmed")]
        EepromNotProgrammed,
        [Description("Invalid arguments")]
        InvalidArgs,
        [Description("Not supported")]
        NotSupported,
        [Description("Other error")]
        OtherError,
        [Description("Device list not ready")]
        DeviceListNotReady
    }
}
