/*
 * A WinForms user control that shows a PDMdevices collection as a details-mode list, one row per
 * device, with a column set chosen by the current log style. ConnectDevices subscribes to the
 * collection's DataChanged event, and that event triggers RefreshList, which rebuilds every row on
 * the UI thread. Right-clicking the small "..." label opens a menu that sets LogStyle, which
 * rebuilds the columns, refills the rows and raises LogStyleChanged. Mouse clicks and
 * double-clicks on rows are passed on as DeviceClick and DeviceDoubleClick, carrying the Id of the
 * device in the clicked row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlertLib
{
    public partial class DevicesListView : UserControl
    {
        /// <summary>
        /// Pairs the Id of the device whose row was under the mouse with the original mouse
        /// arguments, so handlers can still read the button and position.
        /// </summary>
        public class DeviceMouseEventArgs : EventArgs
        {
            public UInt32 Id;
            public MouseEventArgs args;

            public DeviceMouseEventArgs (UInt32 id, MouseEventArgs mouseeventargs)
            {
                Id = id;
                args = mouseeventargs;
            }
        }

        public delegate void DeviceMouseEventHandler(object sender, DeviceMouseEventArgs e);
        /// <summary>
        /// Occurs when a device in the device list is clicked on.
        /// </summary>
        [Category("DevicesListView")]
        [Description("Occurs when an device is clicked by the mouse")]
        public event DeviceMouseEventHandler DeviceClick;
        /// <summary>
        /// Occurs when a device in the device list is double-clicked.
        /// </summary>
        [Category("DevicesListView")]
        [Description("Occurs when an device is double clicked by the mouse")]
        public event DeviceMouseEventHandler DeviceDoubleClick;


        /// <summary>
        /// Carries the style that LogStyle was just set to.
        /// </summary>
        public class LogStyleChangedEventArgs : EventArgs
        {
            public PDMdevice.LogStyle Style;

            public LogStyleChangedEventArgs (PDMdevice.LogStyle style)
            {
                Style = style;
            }
        }

        public delegate void LogStyleChangedEventHandler(object sender, LogStyleChangedEventArgs e);
        /// <summary>
        /// Occurs when the list item style changes
        /// </summary>
        [Category("DevicesListView")]
        [Description("Occurs when the log style is changed")]
        public event LogStyleChangedEventHandler LogStyleChanged;
        /// <summary>
        /// The event is raised only when at least one handler is attached, so a control with no
        /// subscribers ignores style changes silently.
        /// </summary>
        protected virtual void OnLogStyleChanged(LogStyleChangedEventArgs e)
        {
            if (LogStyleChanged != null)
                LogStyleChanged(this, e);
        }

        /// <summary>
        /// Raw Win32 message send, used by GetColumnOrder to query the native list-view control
        /// directly.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wPar, IntPtr lPar);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int len, ref int[] order);

        private const int LVM_FIRST = 0x1000;
        /// <summary>
        /// Asks a list view for its columns' display order, which can differ from Columns index
        /// order because AllowColumnReorder lets the user drag headers.
        /// </summary>
        private const int LVM_GETCOLUMNORDERARRAY = (LVM_FIRST + 59);

        /// <summary>
        /// Stays null until ConnectDevices is called, and RefreshList does nothing while it is
        /// null.
        /// </summary>
        private PDMdevices devices;
        private ContextMenuStrip itemstylemnu;
        private PDMdevice.LogStyle logstyle;

        /// <summary>
        /// Creates a new device list view.
        /// </summary>
        public DevicesListView()
        {
            // InitializeComponent must run first because it creates lstView and labCfg, which the
            // column setup and handler wiring below use.
            InitializeComponent();
            InitializeColumns();
            InitializeItemStyleContextMenu();
            lstView.MouseClick += new MouseEventHandler(lstView_MouseClick);
            lstView.MouseDoubleClick += new MouseEventHandler(lstView_MouseDoubleClick);
            labCfg.MouseClick += new MouseEventHandler(labCfg_MouseClick);
        }

        /// <summary>
        /// Defines the visible columns
        /// </summary>
        [Category("DevicesListView")]
        [Description("Style of the list items")]
        [DefaultValue(PDMdevice.LogStyle.Counts)]
        public PDMdevice.LogStyle LogStyle
        {
            get
            {
                return logstyle;
            }
            set
            {
                // Every set runs the full sequence, even when the new value equals the current
                // one: store the style, rebuild the columns (which also empties the rows), refill
                // the rows in the new layout, then notify listeners.
                logstyle = value;
                InitializeColumns();
                RefreshList();
                OnLogStyleChanged(new LogStyleChangedEventArgs(value));
            }
        }

        private void InitializeColumns()
        {
            // Rows are cleared together with the columns so no row built for the old column layout
            // remains. A style matching neither case leaves the list with no columns.
            lstView.Items.Clear();
            lstView.Columns.Clear();
            switch (logstyle)
            {
                // Counts has 13 columns. CountRate has 14 because it adds "dT (s)" after "T (s)"
                // and shows rates instead of counts.
                case PDMdevice.LogStyle.Counts:
                    lstView.Columns.Add("ID");
                    lstView.Columns.Add("name");
                    lstView.Columns.Add("T (s)");
                    lstView.Columns.Add("C1 (n)");
                    lstView.Columns.Add("C2 (n)");
                    lstView.Columns.Add("C3 (n)");
                    lstView.Columns.Add("C4 (n)");
                    lstView.Columns.Add("Hp(x) (µGy)");
                    lstView.Columns.Add("RSSIpdm (db)");
                    lstView.Columns.Add("RSSIrm (db)");
                    lstView.Columns.Add("Thermo");
                    lstView.Columns.Add("Vcc");
                    lstView.Columns.Add("Batt9v0");
                    break;
                case PDMdevice.LogStyle.CountRate:
                    lstView.Columns.Add("ID");
                    lstView.Columns.Add("name");
                    lstView.Columns.Add("T (s)");
                    lstView.Columns.Add("dT (s)");
                    lstView.Columns.Add("Cr1 (Hz)");
                    lstView.Columns.Add("Cr2 (Hz)");
                    lstView.Columns.Add("Cr3 (Hz)");
                    lstView.Columns.Add("Cr4 (Hz)");
                    lstView.Columns.Add("Hp(x) (µGy/s)");
                    lstView.Columns.Add("RSSIpdm (db)");
                    lstView.Columns.Add("RSSIrm (db)");
                    lstView.Columns.Add("Thermo");
                    lstView.Columns.Add("Vcc");
                    lstView.Columns.Add("Batt9v0");
                    break;
            }
        }


        private void InitializeItemStyleContextMenu()
        {
            // Built once and reused each time the label is right-clicked. Each entry just assigns
            // the LogStyle property.
            itemstylemnu = new ContextMenuStrip();
            itemstylemnu.Items.Add("Conts", null, itemstylemnu_counts);
            itemstylemnu.Items.Add("CountRate", null, itemstylemnu_countrate);
        }


        private void itemstylemnu_counts(object sender, EventArgs e)
        {
            LogStyle = PDMdevice.LogStyle.Counts;
        }

        private void itemstylemnu_countrate(object sender, EventArgs e)
        {
            LogStyle = PDMdevice.LogStyle.CountRate;
        }

        /// <summary>
        /// Allocates an unmanaged buffer of one int per column and lets the native control fill it.
        /// A zero result means the query failed, so the buffer is freed and null is returned.
        /// Otherwise the values are copied into a managed array, for example {2, 0, 1} when the
        /// third column has been dragged to the front. The buffer is freed on both paths.
        /// </summary>
        private int[] GetColumnOrder()
        {
            int[] order;
            IntPtr lpOrder = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * lstView.Columns.Count);
            IntPtr res = SendMessage(lstView.Handle, LVM_GETCOLUMNORDERARRAY, (IntPtr)lstView.Columns.Count, lpOrder);
            if (res.ToInt32() == 0)
            {
                Marshal.FreeHGlobal(lpOrder);
                return null;
            }
            order = new int[lstView.Columns.Count];
            Marshal.Copy(lpOrder, order, 0, lstView.Columns.Count);
            Marshal.FreeHGlobal(lpOrder);
            return order;
        }


        /// <summary>
        /// Hit-tests the row at (x, y), then walks the columns in display order, adding their
        /// widths from the row's left edge until x falls inside one. For example, with widths 40
        /// and 60, order {1, 0}, a left edge of 0 and x = 70: column 1 spans 0 to 59, so left
        /// becomes 60; column 0 spans 60 to 99, so 0 is returned. It returns -1 if there is no row
        /// or if x lies past the last column.
        /// </summary>
        private int GetSubItemAt(int x, int y, out DeviceListViewItem item)
        {
            int[] order;
            Rectangle rect;
            int left;
            // The cast relies on RefreshList adding only DeviceListViewItem rows.
            item = (DeviceListViewItem)lstView.GetItemAt(x, y);
            if (item != null)
            {
                order = GetColumnOrder();
                rect = item.GetBounds(ItemBoundsPortion.Entire);
                left = rect.Left;
                for (int i = 0; i < order.Length; i++)
                {
                    ColumnHeader col = lstView.Columns[order[i]];
                    if (x < left + col.Width)
                        return col.Index;
                    left += col.Width;
                }
            }
            return -1;
        }

        private void lstView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            DeviceListViewItem item;

            // Clicks on empty space below the rows find no item, so no event is raised.
            if (DeviceDoubleClick != null)
            {
                if ((item = (DeviceListViewItem)lstView.GetItemAt(e.X, e.Y)) != null)
                {
                    DeviceDoubleClick(this, new DeviceMouseEventArgs(item.Id, e));
                }
            }
        }

        private void lstView_MouseClick(object sender, MouseEventArgs e)
        {
            DeviceListViewItem item;

            if (DeviceClick!= null)
            {
                if ((item = (DeviceListViewItem)lstView.GetItemAt(e.X, e.Y)) != null)
                {
                    DeviceClick(this, new DeviceMouseEventArgs(item.Id, e));
                }
            }
        }

        private void labCfg_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu, placed at the click point relative to the
            // label.
            if (e.Button == MouseButtons.Right)
            {
                itemstylemnu.Show(labCfg, e.Location);
            }
        }


        /// <summary>
        /// The devices that are shown in this list
        /// </summary>
        public PDMdevices Devices
        {
            // Returns null until ConnectDevices has been called.
            get { return devices; }
        }

        /// <summary>
        /// Connects an AlertLib.PDMdevices object to the list display.
        /// </summary>
        public void ConnectDevices(PDMdevices devicelist)
        {
            // The rows are not rebuilt here; they appear at the next DataChanged event or an
            // explicit RefreshList call.
            devices = devicelist;
            if (devices != null)
                devices.DataChanged += new AlertLib.PDMdevices.DataChangedHandler(devices_DataChanged);
        }

        /// <summary>
        /// DataChanged may arrive on a non-UI thread; RefreshList handles moving the work to the UI
        /// thread.
        /// </summary>
        private void devices_DataChanged(object sender, PDMdevices.DataChangedArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Lets RefreshList re-enter itself on the UI thread through Invoke.
        /// </summary>
        private delegate void RefreshListDelegate();
        /// <summary>
        /// Refreshes the displayed device list.
        /// </summary>
        public void RefreshList()
        {
            int i;

            if (devices != null)
            {
                // Invoke blocks the calling thread until the UI thread has finished rebuilding the
                // list. The return keeps this thread from also touching the control.
                if (this.InvokeRequired)
                {
                    this.Invoke(new RefreshListDelegate(RefreshList));
                    return;
                }
                // The list is rebuilt from scratch on every call. Locking the collection guards
                // the loop only against code that locks the same object while changing it.
                lstView.Items.Clear();
                lock (devices)
                    for (i = 0; i < devices.Count; i++)
                        lstView.Items.Add(new DeviceListViewItem(devices[i], logstyle));
            }
        }

    }
}
