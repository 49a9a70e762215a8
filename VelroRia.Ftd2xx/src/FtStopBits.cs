/*
 * Stop-bit setting as a byte: one stop bit is 0 and two is 2.
 */
namespace VelroRia.Ftd2xx
{
    public enum FtStopBits : byte
    {
        StopBits1,
        StopBits2 = 2
    }
}
