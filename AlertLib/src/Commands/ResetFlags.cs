/*
 * Flag sets that select which dose and which logs to reset, with Description texts for display.
 */
using System;
using System.ComponentModel;

namespace AlertLib.Commands
{
    [Flags]
    public enum ResetDoseFlags : byte
    {
        Empty = 0,
        [Description("Reset HP(10) Dose")]
        ResetHp10 = 0x01,
    }

    [Flags]
    public enum ResetLogFlags : byte
    {
        Empty = 0,
        [Description("Reset HP(10) Second Log")]
        ResetHp10Second = 0x01,
        [Description("Reset HP(10) Hour Log")]
        ResetHp10Hour = 0x02,
        [Description("Reset HP(3) Day Log")]
        ResetHp3Day = 0x04,
        [Description("Reset HP(0,07) Day Log")]
        ResetHp007Day = 0x08,
        /// <summary>
        /// All is 0x0F, the OR of the four single-log bits.
        /// </summary>
        [Description("Reset all logs")]
        All = 0x0F,
    }
}
