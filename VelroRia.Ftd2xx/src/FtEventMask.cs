/*
 * Bit flags for events to watch; values can be combined with OR.
 */
using System;

namespace VelroRia.Ftd2xx
{
    [Flags]
    public enum FtEventMask : uint
    {
        None = 0,
        RxChar = 1,
        ModemStatus = 2,
        LineStatus = 4
    }
}
