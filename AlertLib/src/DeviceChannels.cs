/*
 * Channel selector: C1234 is 0, the single channels are 1 to 4 and Calculated is 5.
 */
namespace AlertLib
{
    public enum DeviceChannels
    {
        C1234 = 0,
        C1 = 1,
        C2 = 2,
        C3 = 3,
        C4 = 4,
        Calculated = 5,
    }
}
