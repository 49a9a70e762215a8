// Stand-in for the Janus WinForms suite: Janus.Windows.UI.Tab (tab control) on a TabControl.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.UI.Tab
{
    public enum TabVisualStyle { Normal, Office2007, Office2010 }
    public enum TabStripAlignment { Top, Bottom, Left, Right }
    public enum TextOrientation { Horizontal, Rotate90, Rotate270 }

    /// <summary>
    /// A tab control whose pages can be hidden and shown again (UITabPage.TabVisible). A tab strip
    /// on the left or right draws each tab itself: the page's image above its text, the text
    /// turned as TextOrientation says.
    /// </summary>
    public class UITab : TabControl, ISupportInitialize
    {
        private TabStripAlignment tabStripAlignment;

        public int FirstTabOffset { get; set; }
        public int TabStripOffset { get; set; }
        public Size ImageSize { get; set; }
        public TextOrientation TextOrientation { get; set; }
        public TabVisualStyle VisualStyle { get; set; }

        public TabStripAlignment TabStripAlignment
        {
            get { return tabStripAlignment; }
            set
            {
                tabStripAlignment = value;
                Alignment = (TabAlignment)System.Enum.Parse(typeof(TabAlignment), value.ToString());
                DrawMode = value == TabStripAlignment.Left || value == TabStripAlignment.Right ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            TabPage page = TabPages[e.Index];
            Rectangle bounds = e.Bounds;
            e.Graphics.FillRectangle(e.Index == SelectedIndex ? SystemBrushes.Window : SystemBrushes.Control, bounds);
            Image image = (page as UITabPage)?.Image;
            if (image != null)
            {
                Size size = ImageSize.IsEmpty ? image.Size : ImageSize;
                e.Graphics.DrawImage(image, new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + 4, size.Width, size.Height));
                bounds = Rectangle.FromLTRB(bounds.Left, bounds.Top + size.Height + 4, bounds.Right, bounds.Bottom);
            }
            GraphicsState state = e.Graphics.Save();
            e.Graphics.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
            if (TextOrientation != TextOrientation.Horizontal)
                e.Graphics.RotateTransform(TextOrientation == TextOrientation.Rotate90 ? 90 : 270);
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                e.Graphics.DrawString(page.Text, Font, SystemBrushes.ControlText, 0, 0, format);
            e.Graphics.Restore(state);
        }

        /// <summary>
        /// Mono's TabControl reads its selected page on Enter, which throws while it has no page
        /// (focus moves on when the page holding it is removed).
        /// </summary>
        protected override void OnEnter(System.EventArgs e)
        {
            if (TabCount > 0) base.OnEnter(e);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class UITabPage : TabPage
    {
        private bool tabVisible = true;
        private UITab hiddenFrom;
        private int hiddenIndex;

        public Image Image { get; set; }

        /// <summary>
        /// False takes the page off its tab control, True puts it back where it was. Adding the
        /// page to a tab control shows it.
        /// </summary>
        public bool TabVisible
        {
            get { return tabVisible; }
            set
            {
                if (value == tabVisible)
                    return;
                UITab tab = Parent as UITab;
                if (!value && tab != null)
                {
                    hiddenFrom = tab;
                    hiddenIndex = tab.TabPages.IndexOf(this);
                    tab.TabPages.Remove(this);
                }
                tabVisible = value;
                if (value && hiddenFrom != null && Parent == null)
                    hiddenFrom.TabPages.Insert(System.Math.Min(hiddenIndex, hiddenFrom.TabPages.Count), this);
            }
        }

        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                tabVisible = true;
                hiddenFrom = null;
            }
        }
    }
}
