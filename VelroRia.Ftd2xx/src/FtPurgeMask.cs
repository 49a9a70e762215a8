/*
 * Bit flags naming which buffers to purge: Rx, Tx, or both.
 */
using System;

namespace VelroRia.Ftd2xx
{
    [Flags]
    public enum FtPurgeMask : uint
    {
        Rx = 1,
        Tx = 2
    }
}
