/*
 * Byte flags for display; Sievert is zero, so it holds whenever Rad is clear.
 */
using System;
using System.ComponentModel;
using VelroRia;

namespace AlertLib.RealPDM
{
    [Flags]
    [Editor(typeof(FlagsEnumTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public enum DisplayFlags : byte
    {
        Sievert = 0x00,
        Rad = 0x01,
        OnlineHidden = 0x80
    }
}
