/*
 * How a time range relates to another: inside, outside or intersecting.
 */
namespace AlertLib.PAL
{
    public enum TimeRangeIntersectionMode
    {
        Inside = 0,
        Outside = 1,
        Intersects = 2
    }
}
