/*
 * Bit flags that select how a device is identified when opened.
 */
using System;

namespace VelroRia.Ftd2xx
{
    [Flags]
    public enum FtOpenExFlags : uint
    {
        OpenBySerialNumber = 1,
        OpenByDescription = 2,
        OpenByLocation = 4
    }
}
