using System;
using System.Drawing;
using System.Configuration;
using System.Windows.Forms;

namespace VelroRia
{
    public class WindowSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// The one form whose closing saves the state; setting a new form detaches the old one
        /// first.
        /// </summary>
        Form window;

        /// <summary>
        /// Create window settings instance.
        /// </summary>
        /// <param name="id">Settings referenceid. Create new using guidgen.exe.</param>
        public WindowSettings(Guid id)
            : base(id.ToString())
        {
        }

        /// <summary>
        /// Set the window.
        /// </summary>
        public Form Window
        {
            set
            {
                //Unsubscribe to event.
                if (window != null)
                    window.FormClosing -= window_FormClosing;
                //Save window.
                window = value;
                //Load window location/size/state
                var s = FormState;
                // FormState is null until something is saved, so the form keeps its own placement
                // on first run.
                if (s != null) s.SetWindow(window);
                //Subscribe to event.
                window.FormClosing += window_FormClosing;
            }
        }

        /// <summary>
        /// Main window location/size/state data.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public WindowState FormState
        {
            get
            {
                return (WindowState)this["FormState"];
            }
            set
            {
                this["FormState"] = value;
            }
        }

        /// <summary>
        /// Save window state.
        /// </summary>
        /// <param name="sender">Window.</param>
        /// <param name="e">Arguments.</param>
        void window_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Save window location/size/state on exit.
            FormState = new WindowState(window);
            Save();
        }
        
        /// <summary>
        /// Stored as XML in the user settings, so it needs the public parameterless constructor and
        /// public read/write properties.
        /// </summary>
        [Serializable]
        public class WindowState
        {
            private Point location_;
            private Size size_;
            private FormWindowState formWindowState_;

            /// <summary>
            /// Set window default values, called after deserialization.
            /// </summary>
            public WindowState()
            {
                location_ = new Point(50, 50);
                size_ = new Size(300, 300);
                formWindowState_ = FormWindowState.Normal;
            }

            /// <summary>
            /// Set window initial values.
            /// </summary>
            /// <param name="location">Initial location.</param>
            /// <param name="size">Initial size.</param>
            /// <param name="formWindowState">Initial window state.</param>
            public WindowState(Point location, Size size, FormWindowState formWindowState)
            {
                location_ = location;
                size_ = size;
                formWindowState_ = formWindowState;
            }

            /// <summary>
            /// Initialize from window instance.
            /// </summary>
            /// <param name="window"></param>
            public WindowState(Form window)
            {
                //Window is normal.
                if (window.WindowState == FormWindowState.Normal)
                {
                    location_ = window.Location;
                    size_ = window.Size;
                    formWindowState_ = window.WindowState;
                }
                //Window is minimize or maximized. Use normal rectangle.
                else
                {
                    // When minimized or maximized, Location and Size give the current shape, not
                    // the normal one to bring back.
                    var r = window.RestoreBounds;
                    location_ = new Point(r.Left, r.Top);
                    size_ = new Size(r.Width, r.Height);
                    formWindowState_ = window.WindowState == FormWindowState.Minimized
                        ? FormWindowState.Normal
                        : window.WindowState;
                }
            }

            /// <summary>
            /// Window location.
            /// </summary>
            public Point Location
            {
                get { return location_; }
                set { location_ = value; }
            }

            /// <summary>
            /// Window size.
            /// </summary>
            public Size Size
            {
                get { return size_; }
                set { size_ = value; }
            }

            /// <summary>
            /// Window state.
            /// </summary>
            public FormWindowState FormWindowState
            {
                get { return formWindowState_; }
                set { formWindowState_ = value; }
            }

            /// <summary>
            /// Set window position, size and state.
            /// </summary>
            /// <param name="window"></param>
            public void SetWindow(Form window)
            {
                //Manual location (position + size)
                window.StartPosition = FormStartPosition.Manual;
                window.Location = location_;
                window.Size = size_;
                //Is the desired top-left corner in the screen working area?
                var r = GetScreenWorkingArea();
                // Checks only a title-bar-high strip along the top, so the form is kept only if it
                // can still be grabbed and dragged.
                var tly = new Rectangle(location_, new Size(size_.Width, SystemInformation.CaptionHeight));
                if(!r.IntersectsWith(tly))
                    window.Location = r.Location; //Move to home corner
                //Now apply window saved state (This doesn't rearrange the desktop)
                window.WindowState = formWindowState_;
            }

            /// <summary>
            /// Collect the area available on the screen, or rather the total area covered by all screens.
            /// </summary>
            /// <returns>Enclosing screen area.</returns>
            private Rectangle GetScreenWorkingArea()
            {
                int l, r, t, b;
                // Starts at the extreme values so the first screen sets every edge.
                l = t = Int32.MaxValue;
                r = b = Int32.MinValue;
                //Go around the edges
                foreach (Screen ss in Screen.AllScreens)
                {
                    var wa = ss.WorkingArea;
                    if (wa.Bottom < t) t = wa.Bottom;
                    if (wa.Bottom > b) b = wa.Bottom;
                    if (wa.Top < t) t = wa.Top;
                    if (wa.Top > b) b = wa.Top;
                    if (wa.Left < l) l = wa.Left;
                    if (wa.Left > r) r = wa.Left;
                    if (wa.Right < l) l = wa.Right;
                    if (wa.Right > r) r = wa.Right;
                }
                // The box around all screens, so gaps between monitors count as inside; e.g. two
                // 1920x1040 areas side by side give 0,0,3840,1040.
                return new Rectangle(l, t, r - l, b - t);
            }
        }
    }
}
