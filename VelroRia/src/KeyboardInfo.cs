using System.Windows.Forms;

namespace VelroRia
{
    /// <summary>
    /// The state of a modifier key (Shift, Control or Alt) right now.
    /// </summary>
    public static class KeyboardInfo
    {
        public static KeyStateInfo GetKeyState(Keys key)
        {
            Keys modifier = key == Keys.ShiftKey ? Keys.Shift : key == Keys.ControlKey ? Keys.Control : key == Keys.Menu ? Keys.Alt : key;
            return new KeyStateInfo((Control.ModifierKeys & modifier) == modifier && modifier != Keys.None);
        }
    }

    public class KeyStateInfo
    {
        public KeyStateInfo(bool pressed) { IsPressed = pressed; }

        public bool IsPressed { get; private set; }
    }
}
