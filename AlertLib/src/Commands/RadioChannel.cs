/*
 * Byte-backed list of named channel numbers used by RadioParameters.FrequencyChannel, each with a
 * Description text for display.
 */
using System.ComponentModel;

namespace AlertLib.Commands
{
    /// <summary>
    /// The names come in three blocks of ten: 0 to 9, 50 to 59 and 100 to 109. The numbers between
    /// them have no name. A byte read from the device that falls in such a gap still casts to
    /// RadioChannel, but as an unnamed value that has no Description.
    /// </summary>
    public enum RadioChannel : byte
    {
        /// <summary>
        /// Each Description spells out the same number as the value, so display text and value stay
        /// in step.
        /// </summary>
        [Description("Channel 0")]
        Channel0 = 0,
        [Description("Channel 1")]
        Channel1 = 1,
        [Description("Channel 2")]
        Channel2 = 2,
        [Description("Channel 3")]
        Channel3 = 3,
        [Description("Channel 4")]
        Channel4 = 4,
        [Description("Channel 5")]
        Channel5 = 5,
        [Description("Channel 6")]
        Channel6 = 6,
        [Description("Channel 7")]
        Channel7 = 7,
        [Description("Channel 8")]
        Channel8 = 8,
        [Description("Channel 9")]
        Channel9 = 9,
        [Description("Channel 50")]
        Channel50 = 50,
        [Description("Channel 51")]
        Channel51 = 51,
        [Description("Channel 52")]
        Channel52 = 52,
        [Description("Channel 53")]
        Channel53 = 53,
        [Description("Channel 54")]
        Channel54 = 54,
        [Description("Channel 55")]
        Channel55 = 55,
        [Description("Channel 56")]
        Channel56 = 56,
        [Description("Channel 57")]
        Channel57 = 57,
        [Description("Channel 58")]
        Channel58 = 58,
        [Description("Channel 59")]
        Channel59 = 59,
        [Description("Channel 100")]
        Channel100 = 100,
        [Description("Channel 101")]
        Channel101 = 101,
        [Description("Channel 102")]
        Channel102 = 102,
        [Description("Channel 103")]
        Channel103 = 103,
        [Description("Channel 104")]
        Channel104 = 104,
        [Description("Channel 105")]
        Channel105 = 105,
        [Description("Channel 106")]
        Channel106 = 106,
        [Description("Channel 107")]
        Channel107 = 107,
        [Description("Channel 108")]
        Channel108 = 108,
        [Description("Channel 109")]
        Channel109 = 109,
    }
}
