/*
 * Shows a growing text log for one device: when the connected device list reports a change for the
 * chosen ID, that device's log line in the chosen style is appended. Writes from other threads are
 * moved to the UI thread with BeginInvoke. A right-click menu switches between counts and count
 * rate, and each switch appends a new header line. Dispose detaches the change handler.
 */
using System;
using System.Windows.Forms;

namespace AlertLib
{
	/// <summary>
	/// Text box that logs data of one device.
	/// </summary>
	public class DeviceLogTextBox : System.Windows.Forms.TextBox
	{
        private ContextMenuStrip contextmenu;
        /// <summary>
        /// Kept so that Dispose can remove the same delegate it added.
        /// </summary>
        private PDMdevices.DataChangedHandler datahadler;
        private PDMdevices devices;
        private uint id;
        private System.ComponentModel.IContainer components;
        private delegate void writerdelegate(string text);
        private PDMdevice.LogStyle logstyle = PDMdevice.LogStyle.CountRate;

        public DeviceLogTextBox()
		{
			InitializeComponent();

            initializecontextmenu();
			
			this.Multiline = true;
			this.ScrollBars = ScrollBars.Vertical;
		}
		
		/// <summary>
		/// Adding to the container lets the container dispose this box; scroll bars stay at their
		/// default here.
		/// </summary>
		public DeviceLogTextBox(System.ComponentModel.IContainer container)
		{
			container.Add(this);

			InitializeComponent();

            initializecontextmenu();

			this.Multiline = true;
		}

		private void initializecontextmenu()
		{
            contextmenu =  new ContextMenuStrip();
            contextmenu.Items.Add("Conts", null, new EventHandler(contextmenu_counts));
            contextmenu.Items.Add("CountRate", null, new EventHandler(contextmenu_countrate));
		}

        private void contextmenu_counts(object sender, EventArgs e)
        {
            LogStyle = PDMdevice.LogStyle.Counts;
        }

        private void contextmenu_countrate(object sender, EventArgs e)
        {
            LogStyle = PDMdevice.LogStyle.CountRate;
        }

        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
        {  
            // If right click
            if (e.Button == MouseButtons.Right)
            {
                // Show context menu
                contextmenu.Show(this, e.Location);
            }

            base.OnMouseClick(e);  
        }

        /// <summary>
        /// Setting a style, even the current one, appends a header so the following lines are
        /// labelled with its columns.
        /// </summary>
        public PDMdevice.LogStyle LogStyle
        {
            get
            {
                return logstyle;
            }
            set
            {
                logstyle = value;
                appendheader();
            }
        }

        /// <summary>
        /// Zero means no device: the change handler ignores every event while the ID is 0.
        /// </summary>
        public uint DeviceId
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

        public PDMdevices Devices
        {
            get
            {
                return devices;
            }
        }

        /// <summary>
        /// A null list is stored and nothing is subscribed.
        /// </summary>
        public void ConnectDevices(PDMdevices devicelist)
		{
			devices = devicelist;
			
			if (devices != null)
			{
				devices.DataChanged += datahadler = new PDMdevices.DataChangedHandler(devices_DataChanged);
			}
		}

        private void appendheader()
        {
            appendtext(PDMdevice.LogStringHeader(logstyle));
            appendtext(Environment.NewLine);
        }

        private void devices_DataChanged(object sender, PDMdevices.DataChangedArgs e)
		{
			// Reacts only to events for this box's nonzero ID; a device that cannot be found adds
			// nothing.
			if (devices != null && id > 0 && e.Id == id)
			{
				PDMdevice dev = devices.Find(id);

				if (dev != null)
				{
                    appenddataline(dev.LogString(logstyle));
                }
			}
		}

		private void appenddataline(string line)
		{
			if (!IsDisposed)
			{
				if (InvokeRequired)
				{
					// Re-enters itself on the UI thread and returns without waiting for the write.
					BeginInvoke(new writerdelegate(appenddataline), new object[]{line});
				}
				else
				{
					// An empty box, e.g. after its text was cleared, gets a header before the
					// first data line.
					if (this.Text.Length <= 0)
						appendheader();

					appendtext(line);
					appendtext(Environment.NewLine);
				}
			}
		}

		private void appendtext(string text)
		{
			if (!IsDisposed)
			{
				if (InvokeRequired)
				{
					BeginInvoke(new writerdelegate(appendtext), new object[]{text});
				}
				else
				{
					AppendText(text);
				}
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				// Detaching keeps the device list from calling into a disposed box.
				if (devices != null && datahadler != null)
				{
					devices.DataChanged -= datahadler;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
