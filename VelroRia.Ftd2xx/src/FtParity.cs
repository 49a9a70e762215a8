/*
 * Parity modes as byte values: None 0, Odd 1, Even 2, Mark 3, Space 4.
 */
namespace VelroRia.Ftd2xx
{
    public enum FtParity : byte
    {
        None,
        Odd,
        Even,
        Mark,
        Space
    }
}
