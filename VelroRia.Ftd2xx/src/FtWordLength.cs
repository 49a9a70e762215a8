/*
 * Data word length, where each value equals its number of bits.
 */
namespace VelroRia.Ftd2xx
{
    public enum FtWordLength : byte
    {
        Bits8 = 8,
        Bits7 = 7
    }
}
