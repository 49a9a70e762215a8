/*
 * Byte codes: counts channels 1–4, calculated sum 5, and dose quantities 10–12.
 */
namespace AlertLib.PAL
{
    public enum RadiationType : byte
    {
        CountsChannel1 = 1,
        CountsChannel2 = 2,
        CountsChannel3 = 3,
        CountsChannel4 = 4,
        CalculatedSum = 5,
        Hp10 = 10,
        Hp3 = 11,
        Hp007 = 12
    }
}
