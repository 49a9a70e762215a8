/*
 * Cloneable, comparable dose sample: a time and a double value.
 */
using System;

namespace AlertLib.PAL
{ 
    public interface IDoseLogSample : ICloneable, IComparable<IDoseLogSample>
    {
        DateTime Time { get; }

        double Value { get; }
    }
}
