/*
 * Shadow styles for a panel: None, Outer or Inner, numbered 0 to 2.
 */
namespace AlertLib.Ctrls
{
    public enum PanelShadow
    {
        None = 0,
        Outer = 1,
        Inner = 2,
    }
}
