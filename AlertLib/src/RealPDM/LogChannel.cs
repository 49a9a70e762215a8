/*
 * Log channel choice where zero is off and the channels start at 1.
 */
namespace AlertLib.RealPDM
{
    public enum LogChannel
    {
        Off = 0,
        Channel0 = 1,
        Channel1 = 2,
        Channel2 = 3,
        Channel3 = 4,
        CalibratedData = 5
    }
}
