/*
 * Cloneable dose log that holds its samples and its log type.
 */
using System;

namespace AlertLib.PAL
{
    public interface IDoseLog : ICloneable
    {
        IDoseLogSampleCollection Samples { get; }

        LogType Type { get; }
    }
}
