/*
 * Cloneable current dose: a radiation type paired with a double value.
 */
using System;

namespace AlertLib.PAL
{
    public interface ICurrentDose : ICloneable
    {
        RadiationType Type { get; }

        double Value { get; }
    }
}
