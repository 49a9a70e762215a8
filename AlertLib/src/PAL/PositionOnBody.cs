/*
 * Body position stored in a byte; the values skip numbers and Other is 254.
 */
namespace AlertLib.PAL
{
    public enum PositionOnBody : byte
    {
        Head = 1,
        Hand = 2,
        Torso = 3,
        Belly = 5,
        Leg = 10,
        Other = 254
    }
}
