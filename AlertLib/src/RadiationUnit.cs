/*
 * Byte-backed choice of dose unit: Gray is 0 and Sievert is 1.
 */
using AlertLib.Ctrls;
using Janus.Windows.GridEX;

namespace AlertLib
{
    public enum RadiationUnit : byte
    {
        Gray = 0,
        Sievert = 1,
    }
}
