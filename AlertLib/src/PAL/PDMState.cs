/*
 * Connection state: disconnected, in cradle or on radio, numbered 0 to 2.
 */
namespace AlertLib.PAL
{
    public enum PDMState
    {
        Disconnected = 0,
        InCradle = 1,
        OnRadio = 2
    }
}
