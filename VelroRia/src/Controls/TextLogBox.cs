using System.Windows.Forms;

namespace VelroRia.Controls
{
    /// <summary>
    /// A read-only text box that collects log lines through AppendText.
    /// </summary>
    public class TextLogBox : TextBox
    {
        public TextLogBox()
        {
            this.ReadOnly = true;
        }
    }
}
