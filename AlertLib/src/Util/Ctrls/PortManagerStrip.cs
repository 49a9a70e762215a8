/*
 * Builds a serial-port settings bar from toolbar combo boxes and an open/close button. Each
 * settings box is filled from a PortSettings enum, and the port box is filled from the system's
 * port names, tagged with WMI friendly names when WMI is available. Every box holds ComboBoxItem
 * entries, so selection reads and writes go through the numeric value v; the typed properties,
 * COMx and the Hashtable pair GetSettings/ApplySettings all work this way. The button only flips
 * isopen, locks the settings boxes and raises PortOpenClose, and what happens next is left to
 * event handlers. The port list is rebuilt whenever the port box gains focus, and the previous
 * choice is kept if it still exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.IO.Ports;
using System.Management;

namespace AlertLib.Util.Ctrls
{
    /// <summary>
    /// Control container for collection of controls to handle a serial port connection.
    /// Maintains controls for port number and basic port settings.
    /// </summary>
    public class PortManagerStrip : ToolStrip
    {
        /// <summary>
        /// Names of serial devices found by findfriendlynames, refilled on each enumeration and
        /// searched by getfriendlyname.
        /// </summary>
        private List<string> friendlynames = new List<string>();
        /// <summary>
        /// Kept apart from the port box so the chosen number survives Items.Clear during
        /// re-enumeration and can be re-selected afterwards.
        /// </summary>
        private int comx = -1;
        /// <summary>
        /// Open state as shown by the button; it is flipped by clicks or set directly through
        /// IsOpen, and it decides the button text and which boxes are enabled.
        /// </summary>
        private bool isopen;
        private ToolStripButton openclose;
        private ToolStripComboBox port = new ToolStripComboBox();
        private ToolStripComboBox baud = new ToolStripComboBox();
        private ToolStripComboBox bits = new ToolStripComboBox();
        private ToolStripComboBox parity = new ToolStripComboBox();
        private ToolStripComboBox stopbits = new ToolStripComboBox();
        private ToolStripComboBox handshake = new ToolStripComboBox();
        private ToolStripComboBox newline = new ToolStripComboBox();

        private System.ComponentModel.IContainer components;

        public PortManagerStrip()
        {
            InitializeComponent();

            // Created before initctrls, which attaches the Click handler to this button and would
            // fail on a null field.
            openclose = new ToolStripButton("Open" + Text);

            initctrls();

            // Items appear left to right in this order: port box, button, then the settings boxes.
            Items.Add(port);
            Items.Add(openclose);
            Items.Add(baud);
            Items.Add(bits);
            Items.Add(parity);
            Items.Add(stopbits);
            Items.Add(handshake);
            Items.Add(newline);

            // Attached after initctrls has chosen the first baud rate, so construction raises no
            // BaudrateChanged.
            baud.SelectedIndexChanged += baud_SelectedIndexChanged;
        }

        [Category("Specific events")]
        [Description("Event raised when the port is opened or closed")]
        public event EventHandler PortOpenClose;
        /// <summary>
        /// Raised from openclose_Click with null arguments; IsOpen changes made in code do not
        /// raise it.
        /// </summary>
        protected virtual void OnPortOpenClose(EventArgs e)
        {
            if (PortOpenClose != null)
                PortOpenClose(this, e);
        }

        [Category("Specific events")]
        [Description("Event raised when the selected port is changd")]
        public event EventHandler PortChanged;
        /// <summary>
        /// Raised from port_SelectedIndexChanged only after a real item is selected, so handlers
        /// see an updated COMx.
        /// </summary>
        protected virtual void OnPortChanged(EventArgs e)
        {
            if (PortChanged != null)
                PortChanged(this, e);
        }

        [Category("Specific events")]
        [Description("Event raised when the selected baudrate is changd")]
        public event EventHandler BaudrateChanged;
        /// <summary>
        /// Raised for every baud selection change after construction, including changes made
        /// through Baudrate or ApplySettings.
        /// </summary>
        protected virtual void OnBaudrateChanged(EventArgs e)
        {
            if (BaudrateChanged != null)
                BaudrateChanged(this, e);
        }

        [Category("Settings visible")]
        [Description("Show/Hide baud selector")]
        [DefaultValue(true)]
        public bool BaudVisible
        {
            get { return baud.Visible; }
            set { baud.Visible = value; }
        }

        [Category("Settings visible")]
        [Description("Show/Hide bits selector")]
        [DefaultValue(true)]
        public bool BitsVisible
        {
            get { return bits.Visible; }
            set { bits.Visible = value; }
        }

        [Category("Settings visible")]
        [Description("Show/Hide parity selector")]
        [DefaultValue(true)]
        public bool ParityVisible
        {
            get { return parity.Visible; }
            set { parity.Visible = value; }
        }

        [Category("Settings visible")]
        [Description("Show/Hide stop bits selector")]
        [DefaultValue(true)]
        public bool StopBitsVisible
        {
            get { return stopbits.Visible; }
            set { stopbits.Visible = value; }
        }

        [Category("Settings visible")]
        [Description("Show/Hide handshake selector")]
        [DefaultValue(true)]
        public bool HandshakeVisible
        {
            get { return handshake.Visible; }
            set { handshake.Visible = value; }
        }

        [Category("Settings visible")]
        [Description("Show/Hide new line chr selector")]
        [DefaultValue(true)]
        public bool NewLineVisible
        {
            get { return newline.Visible; }
            set { newline.Visible = value; }
        }

        [Category("Settings default")]
        [Description("Default baudrate")]
        public PortSettings.Baudrate Baudrate
        {
            // Casts the selected item's numeric value to the enum; item values come from the enum,
            // so the '9600' entry returns Baudrate._9600_. The setter selects the item with the
            // same value and leaves the selection unchanged if none matches.
            get { return (PortSettings.Baudrate)((ComboBoxItem)(baud.SelectedItem)).v; }
            set { selectitem(baud, (int)value); }
        }

        [Category("Settings default")]
        [Description("Default number of databits")]
        public PortSettings.Databits Databits
        {
            // Same scheme as Baudrate, e.g. Databits._8_ selects the item whose v is 8.
            get { return (PortSettings.Databits)((ComboBoxItem)(bits.SelectedItem)).v; }
            set { selectitem(bits, (int)value); }
        }

        [Category("Settings default")]
        [Description("Default parity")]
        public PortSettings.Parity Parity
        {
            get { return (PortSettings.Parity)((ComboBoxItem)(parity.SelectedItem)).v; }
            set { selectitem(parity, (int)value); }
        }

        [Category("Settings default")]
        [Description("Default number of stopbits")]
        public PortSettings.Stopbits Stopbits
        {
            get { return (PortSettings.Stopbits)((ComboBoxItem)(stopbits.SelectedItem)).v; }
            set { selectitem(stopbits, (int)value); }
        }

        [Category("Settings default")]
        [Description("Default handshake")]
        public PortSettings.Handshake Handshake
        {
            get { return (PortSettings.Handshake)((ComboBoxItem)(handshake.SelectedItem)).v; }
            set { selectitem(handshake, (int)value); }
        }

        [Category("Settings default")]
        [Description("Default new line char(s)")]
        public PortSettings.Newline Newline
        {
            get { return (PortSettings.Newline)((ComboBoxItem)(newline.SelectedItem)).v; }
            set { selectitem(newline, (int)value); }
        }

        [Description("Text for open close button")]
        [DefaultValue("")]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                // Rebuilds the button label from the new text, e.g. Text ' COM' gives 'Open COM'
                // or 'Close COM' depending on isopen.
                refreshtext();
            }
        }

        public Hashtable GetSettings()
        {
            // Returns a fresh table of seven string entries, e.g. port 'COM3' and baudrate
            // '_115200_', since enums are stored by member name, not by description.
            return GetSettings(new Hashtable());
        }

        private Hashtable GetSettings(Hashtable settings)
        {
            // MergeHashtable uses Hashtable.Add, which throws if a key already exists, so the
            // passed table must not already hold any of the seven keys; a null table is returned
            // as null.
            if (settings != null)
                return new PortSettings()
                {
                    port = COMx,
                    baudrate = this.Baudrate,
                    databits = this.Databits,
                    parity = this.Parity,
                    stopbits = this.Stopbits,
                    handshake = this.Handshake,
                    newline = this.Newline
                }.MergeHashtable(settings);

            return settings;
        }

        public void ApplySettings(Hashtable settings)
        {
            if (settings != null)
            {
                // Parsing goes through PortSettings, so missing keys fall back to its defaults,
                // and an unparsable enum name throws before any box changes.
                PortSettings applyset = new PortSettings();
                applyset.AsHashtable = settings;
                // Each assignment selects the matching item and raises that box's change events; a
                // value with no item leaves the box unchanged, while COMx still stores the number.
                this.COMx = applyset.port;
                this.Baudrate = applyset.baudrate;
                this.Databits = applyset.databits;
                this.Parity = applyset.parity;
                this.Stopbits = applyset.stopbits;
                this.Handshake = applyset.handshake;
                this.Newline = applyset.newline;
            }
        }

        public bool IsOpen
        {
            get { return isopen; }
            set
            {
                isopen = value;
                // Unlike a button click, this updates the controls without raising PortOpenClose;
                // refreshctrls moves to the UI thread when needed.
                refreshctrls();
            }
        }

        /// <summary>
        /// Port number as int for combobox selection, -1 = no port selected
        /// </summary>
        public int COMx
        {
            get { return comx; }
            set
            {
                // comx is stored even when no port item has this number, so PortName can name a
                // port that isn't listed.
                comx = value;
                selectitem(port, value);
            }
        }

        /// <summary>
        /// Port name as string
        /// </summary>
        public string PortName
        {
            get
            {
                // e.g. comx 3 gives 'COM3'.
                return "COM" + comx.ToString();
            }
            set
            {
                int nm;
                // 'COM12' becomes '12' and selects port 12; null or a non-numeric name leaves the
                // selection as it is.
                if (value != null && int.TryParse(value.Replace("COM", ""), out nm))
                    COMx = nm;
            }
        }

        /// <summary>
        /// Linear search by numeric value; every item in these boxes is a ComboBoxItem, so the cast
        /// holds. Returns false without changing the selection when no item has the value.
        /// </summary>
        private bool selectitem(ToolStripComboBox cbx, int val)
        {
            foreach (ComboBoxItem item in cbx.Items)
            {
                if (item.v == val)
                {
                    cbx.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pairs a numeric value (an enum value or a COM number) with display text; the combo box
        /// shows ToString, so s is what the user sees.
        /// </summary>
        private class ComboBoxItem
        {
            public int v;
            public string s;

            public ComboBoxItem(int val, string str)
            {
                v = val;
                s = str;
            }

            public override string ToString()
            {
                return s;
            }
        }

        private int findfriendlynames()
        {
            // Queries all Plug and Play entities through WMI; the cache is cleared first, so names
            // from an earlier scan are dropped.
            ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_PnPEntity");
            friendlynames.Clear();

            foreach (ManagementObject o in mos.Get())
            {
                // Filters to one fixed device class; entries without a ClassGUID are skipped.
                if (o != null && o["ClassGUID"] != null && o["ClassGUID"].ToString() == "{4D36E978-E325-11CE-BFC1-08002BE10318}")
                {
                    string name = o["Name"].ToString();

                    // Only names holding '(COM' are kept, e.g. 'USB serial port (COM3)'.
                    if (name.IndexOf("(COM") >= 0)
                        friendlynames.Add(name);
                }
            }
            return friendlynames.Count;
        }

        private string getfriendlyname(string name)
        {
            foreach (string fname in friendlynames)
            {
                // Matching '(COM3)' with both parentheses keeps COM3 from matching a name ending
                // in '(COM31)'.
                if (fname.IndexOf("(" + name + ")") >= 0)
                    return fname;
            }

            // Without a match the plain port name, e.g. 'COM3', is shown.
            return name;
        }

        /// <summary>
        /// Creates list of currently available serial ports as COMx strings.
        /// </summary>
        private void enumerateports()
        {
            Graphics g = this.CreateGraphics();

            // Clearing drops the selection and fires SelectedIndexChanged with no item; callers
            // re-select afterwards.
            port.Items.Clear();
            // Without WMI (Mono) the ports keep their plain names
            try { findfriendlynames(); } catch (NotImplementedException) { }

            foreach (string sname in SerialPort.GetPortNames())
            {
                int x = 0;

                // Names not of the form COM<number> fail the parse and are left out, because items
                // are keyed by that number.
                if (int.TryParse(sname.Replace("COM", ""), out x))
                {
                    int ws;
                    // Width of the displayed text plus a margin; the box only grows, so one long
                    // friendly name keeps it wide.
                    ws = g.MeasureString(getfriendlyname(sname), port.Font).ToSize().Width + 20;
                    port.Items.Add(new ComboBoxItem(x, getfriendlyname(sname)));
                    if (ws > port.Width)
                        port.Width = ws;
                }
            }
        }

        private void refreshtext()
        {
            if (isopen)
                openclose.Text = "Close" + Text;
            else
                openclose.Text = "Open" + Text;
        }

        private delegate void refreshctrlsCallback();

        private void refreshctrls()
        {
            // IsOpen may be set from another thread; the update is re-run on the control's thread
            // through Invoke, which waits until it completes.
            if (this.InvokeRequired)
            {
                this.Invoke(new refreshctrlsCallback(refreshctrls), null);
                return;
            }

            refreshtext();
            // Each of these boxes is enabled only while the port is closed.
            port.Enabled = !isopen;
            baud.Enabled = !isopen;
            bits.Enabled = !isopen;
            parity.Enabled = !isopen;
            stopbits.Enabled = !isopen;
            handshake.Enabled = !isopen;

        }

        private void initctrls()
        {
            // Fills and sizes every box and picks its starting item before the change handlers are
            // attached at the end, so setup raises no PortChanged.
            Graphics g = this.CreateGraphics();

            // Port
            port.AutoSize = false;
            // Sized for a typical friendly name; enumerateports widens it if a real name is
            // longer.
            port.Width = g.MeasureString("USB serial port (COMxx)", port.Font).ToSize().Width + 25;
            enumerateports();
            port.DropDownStyle = ComboBoxStyle.DropDownList;
            if (port.Items.Count > 0)
            {
                port.SelectedIndex = 0;
                // Set by hand because port_SelectedIndexChanged is not attached yet and would not
                // update comx here.
                comx = ((ComboBoxItem)(port.SelectedItem)).v;
            }

            // Baudrate
            foreach (PortSettings.Baudrate val in Enum.GetValues(typeof(PortSettings.Baudrate)))
            {
                baud.Items.Add(new ComboBoxItem((int)val, PortSettings.EnumDescription(val)));
            }
            bits.AutoSize = false;
            baud.AutoSize = false;
            baud.Width = g.MeasureString("115200____", baud.Font).ToSize().Width;
            // Index 0 is 300, the lowest rate, since Enum.GetValues lists values in ascending
            // order.
            baud.SelectedIndex = 0;
            baud.DropDownStyle = ComboBoxStyle.DropDownList;
            baud.DropDownHeight = baud.DropDownHeight * 2;

            // Databits
            foreach (PortSettings.Databits val in Enum.GetValues(typeof(PortSettings.Databits)))
            {
                bits.Items.Add(new ComboBoxItem((int)val, PortSettings.EnumDescription(val)));
            }
            bits.AutoSize = false;
            bits.Width = g.MeasureString("8 bit____", bits.Font).ToSize().Width;
            // Items are 5, 6, 7 and 8, so index 3 starts on 8 data bits.
            bits.SelectedIndex = 3;
            bits.DropDownStyle = ComboBoxStyle.DropDownList;

            // Parity
            foreach (PortSettings.Parity val in Enum.GetValues(typeof(PortSettings.Parity)))
            {
                parity.Items.Add(new ComboBoxItem((int)val, PortSettings.EnumDescription(val)));
            }
            parity.AutoSize = false;
            parity.Width = g.MeasureString("space____", parity.Font).ToSize().Width;
            // Index 0 is Parity.None; Parity has no descriptions, so its items show the member
            // names.
            parity.SelectedIndex = 0;
            parity.DropDownStyle = ComboBoxStyle.DropDownList;

            // Stopbits
            foreach (PortSettings.Stopbits val in Enum.GetValues(typeof(PortSettings.Stopbits)))
            {
                stopbits.Items.Add(new ComboBoxItem((int)val, PortSettings.EnumDescription(val)));
            }
            stopbits.AutoSize = false;
            stopbits.Width = g.MeasureString("1.5 bit____", stopbits.Font).ToSize().Width;
            // Index 0 is the 'None' entry, _0bit0_.
            stopbits.SelectedIndex = 0;
            stopbits.DropDownStyle = ComboBoxStyle.DropDownList;

            // Handshake
            foreach (PortSettings.Handshake val in Enum.GetValues(typeof(PortSettings.Handshake)))
            {
                handshake.Items.Add(new ComboBoxItem((int)val, PortSettings.EnumDescription(val)));
            }
            handshake.AutoSize = false;
            handshake.Width = g.MeasureString("XON/XOFF____", handshake.Font).ToSize().Width;
            handshake.SelectedIndex = 0;
            handshake.DropDownStyle = ComboBoxStyle.DropDownList;

            // Newline
            foreach (PortSettings.Newline val in Enum.GetValues(typeof(PortSettings.Newline)))
            {
                newline.Items.Add(new ComboBoxItem((int)val, PortSettings.EnumDescription(val)));
            }
            newline.AutoSize = false;
            newline.Width = g.MeasureString("CR+LF____", newline.Font).ToSize().Width;
            newline.SelectedIndex = 0;
            newline.DropDownStyle = ComboBoxStyle.DropDownList;

            // Attached last so the selections made above raise no events.
            port.GotFocus += new EventHandler(port_GotFocus);
            port.SelectedIndexChanged += new EventHandler(port_SelectedIndexChanged);
            openclose.Click += new EventHandler(openclose_Click);
        }

        public void OpenPort()
        {
            // Simulates a button click, so it toggles: on a strip that is already open it closes
            // and raises PortOpenClose.
            openclose.PerformClick();
        }

        private void port_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when Items.Clear drops the selection. SelectedItem
            // is then null, and the saved comx is kept for restoring the selection.
            if (port.SelectedItem == null)
                return;
            comx = ((ComboBoxItem)(port.SelectedItem)).v;
            OnPortChanged(null);
        }

        private void baud_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnBaudrateChanged(null);
        }

        /// <summary>
        /// Saves the current choice, rebuilds the list so newly attached ports appear, then
        /// restores the choice; if that port is gone the first port is taken, and either selection
        /// raises PortChanged.
        /// </summary>
        private void port_GotFocus(object sender, EventArgs e)
        {
            if (port.SelectedItem != null)
                comx = ((ComboBoxItem)(port.SelectedItem)).v;
            enumerateports();
            if (!selectitem(port, comx) && port.Items.Count > 0)
                port.SelectedIndex = 0;
        }

        private void openclose_Click(object sender, EventArgs e)
        {
            // Only the flag changes here; acting on the new state is left to PortOpenClose
            // handlers.
            isopen = !isopen;
            refreshctrls();

            OnPortOpenClose(null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
