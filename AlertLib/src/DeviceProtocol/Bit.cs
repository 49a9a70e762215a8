/*
 * Names each single bit of a byte as a combinable flag, from bit 0 upward.
 */
using System;

namespace AlertLib.DeviceProtocol
{
    [Flags]
    public enum Bit : byte
    {
        None  = 0x00,
        Bit0  = 0x01,
        Bit1  = 0x02,
        Bit2  = 0x04,
        Bit3  = 0x08,
        Bit4  = 0x10,
        Bit5  = 0x20,
        Bit6  = 0x40,
        Bit7  = 0x80
    }

}
