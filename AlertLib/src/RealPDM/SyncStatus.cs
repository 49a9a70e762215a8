/*
 * Byte flags for sync results; several can be set at once.
 */
using System;

namespace AlertLib.RealPDM
{
    [Flags]
    public enum SyncStatus : byte
    {
        Ok = 0x01,
        Error = 0x02,
        LogReset = 0x04,
        WrapAround = 0x08,
        Integrity = 0x10
    }
}
