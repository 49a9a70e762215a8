/*
 * Audio alarm mode: off, on or GM, numbered 0 to 2.
 */
namespace AlertLib.PAL
{
    public enum AudioMode
    {
        Off = 0,
        On = 1,
        GM = 2
    }
}
