/*
 * Internal choice of communication protocol, numbered from zero.
 */
namespace HidLib
{
    internal enum CommunicationProtocolMode
    {
        Standard = 0,
        Pdm2 = 1,
        RadioModule = 2
    }
}
