using System.Drawing;
using System.Windows.Forms;

namespace VelroRia.Controls
{
    /// <summary>
    /// Shows the hex dump text of a memory image (MemoryBuffer.AsInfoHex) in a fixed-width font.
    /// </summary>
    public class InfoHexBox : TextBox
    {
        public InfoHexBox()
        {
            this.Multiline = true;
            this.ReadOnly = true;
            this.ScrollBars = ScrollBars.Both;
            this.WordWrap = false;
            this.Font = new Font(FontFamily.GenericMonospace, 9f);
        }

        public string InfoHex
        {
            get { return this.Text; }
            set { this.Text = value; }
        }
    }
}
