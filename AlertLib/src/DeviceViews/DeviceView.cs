using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlertLib.DeviceViews
{
    /// <summary>
    /// Base of the device views: a title line above the view's own controls, and a content refresh
    /// that a data source's RefreshContent event can call from any thread.
    /// </summary>
    public class DeviceView : UserControl
    {
        private readonly Label title = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft };

        public DeviceView()
        {
            title.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(title);
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        /// <summary>
        /// Shows the data source's current content; overridden by each view.
        /// </summary>
        public virtual void RefreshContent()
        {
        }

        protected void RefreshContentHandler(object sender, EventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(RefreshContent));
            else
                RefreshContent();
        }
    }
}
