/*
 * A WinForms user control that shows one row per device from a PDMdevices collection: a label in
 * the left panel of a split container and a SmoothProgressBar in the right panel, each found again
 * by a name built from the device id. SetDevices builds the rows and subscribes to DataChanged.
 * Add and remove events rebuild every row, and other events refresh one row's dose rate and bar on
 * the UI thread. A bar's color comes from the ascending StatusBarLevels bands. Named
 * AlertLevelSettings presets fill the combo box, and choosing one copies its bands and MaxLevel
 * into the control and resets the bars. Min, Max, bands, splitter position, size and presets are
 * stored through DeviceBarListPersist, and Dispose saves them when SaveSettings is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

using VelroRia;
using DevInfoPDM;

namespace AlertLib
{
    /// <summary>
    /// Implements IPersistComponentSettings, so a host can call LoadComponentSettings. Saving also
    /// happens from Dispose.
    /// </summary>
    public class DevicesBarList : UserControl, IPersistComponentSettings
    {
        /// <summary>
        /// One color band. Value is the inclusive upper bound of the band, and lists of bands are
        /// sorted ascending by Value before a color is picked from them. The parameterless
        /// constructor lets the designer's CollectionEditor create new items.
        /// </summary>
        [Serializable]
        public class StatusBarLevel
        {
            private string name_;
            private int value_;
            private Color color_;

            /// <summary>
            /// These defaults match the DefaultValue attributes below, so a new band starts out as
            /// a default item.
            /// </summary>
            public StatusBarLevel()
            {
                name_ = "";
                color_ = Color.Green;
                value_ = 0;
            }

            public StatusBarLevel(string name, int value, Color color)
            {
                name_ = name;
                value_ = value;
                color_ = color;
            }

            [Browsable(true)]
            [Category("Behavior")]
            [Description("Provided as a user friendly way to remember the purpose of the level.")]
            [DefaultValue("")]
            public string Name
            {
                get { return name_; }
                set { name_ = value; }
            }

            [Browsable(true)]
            [Category("Behavior")]
            [Description("The upper band of the level.")]
            [DefaultValue(0)]
            public int Value
            {
                get { return value_; }
                set { value_ = value; }
            }

            [Browsable(true)]
            [Category("Behavior")]
            [Description("The color to use for the level.")]
            [DefaultValue(typeof(Color), "Green")]
            public Color Color
            {
                get { return color_; }
                set { color_ = value; }
            }
        }

        /// <summary>
        /// The per-device data behind one row. Id and Name are fixed, and DoseRate is rewritten by
        /// PDMDevices_DataChanged. Id is also the suffix of the row's control names.
        /// </summary>
        private class DeviceBarRow
        {
            private uint id_;
            private string name_;
            private double doseRate_;

            public DeviceBarRow(uint id, string name, double doseRate)
            {
                id_ = id;
                name_ = name;
                doseRate_ = doseRate;
            }

            public uint Id
            {
                get { return id_; }
            }
            public string Name
            {
                get { return name_; }
            }
            public double DoseRate
            {
                get { return doseRate_; }
                set { doseRate_ = value; }
            }
        }

        /// <summary>
        /// A named preset holding its own bands and a bar maximum. The Name and MaxLevel setters
        /// raise PropertyChanged, while assigning StatusBarLevels raises nothing.
        /// </summary>
        [Serializable]
        public class AlertLevelSettings : INotifyPropertyChanged
        {
            private string name_;
            private int maxLevel_;
            private List<StatusBarLevel> statusBarLevels_;

            /// <summary>
            /// maxLevel_ starts at 10, the same as the control's own max_ default.
            /// </summary>
            public AlertLevelSettings()
            {
                name_ = "";
                maxLevel_ = 10;
            }

            public AlertLevelSettings(string name, int level, int value, float ratio, int maxLevel)
            {
                name_ = name;
                maxLevel_ = maxLevel;
            }

            [Browsable(true)]
            [Description("The different color levels the progress bar should use based on its current value. Note: The collection is sorted based on the StatusBarLevel.Value updateTime in order to determine the range for the different levels specified in the collection.")]
            [DefaultValue(null)]
            [Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public List<StatusBarLevel> StatusBarLevels
            {
                // Created lazily, so this getter never returns null and the property grid's
                // collection editor always has a list to add to.
                get
                {
                    if (statusBarLevels_ == null)
                    {
                        statusBarLevels_ = new List<StatusBarLevel>();
                    }
                    return statusBarLevels_;
                }
                // The list is sorted in place, so the caller's list object is reordered too.
                // Assigning null is kept until the next get, which replaces it with an empty list.
                set
                {
                    statusBarLevels_ = value;
                    if (statusBarLevels_ != null)
                    {
                        statusBarLevels_.Sort(CompareStatusBarLevel);
                    }
                }
            }
            public string Name
            {
                get { return name_; }
                set
                {
                    name_ = value;
                    OnNotifyPropertyChanged("Name");
                }
            }
            public int MaxLevel
            {
                get { return maxLevel_; }
                set
                {
                    maxLevel_ = value;
                    OnNotifyPropertyChanged("MaxLevel");
                }
            }

            /// <summary>
            /// Keeps subscribers to the event out of binary serialization of the preset.
            /// </summary>
            [field: NonSerialized()]
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged(String info)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }

            /// <summary>
            /// Virtual hook so a subclass can intercept notifications; the base version just raises
            /// the event.
            /// </summary>
            protected virtual void OnNotifyPropertyChanged(String info)
            {
                NotifyPropertyChanged(info);
            }
        }

        /// <summary>
        /// Gates SaveComponentSettings only; loading ignores it.
        /// </summary>
        private bool saveSettings_;
        private DeviceBarListPersist settingsStorage_;
        /// <summary>
        /// The presets shown in cbLevel. LoadComponentSettings swaps this for the stored list and
        /// rebinds the combo box.
        /// </summary>
        private BaseBindingList<AlertLevelSettings> levelSettings_;
        private PDMdevices devices_;
        /// <summary>
        /// One entry per device, in enumeration order. Null until SetDevices is given a collection,
        /// and rebuilt by every CreateRows.
        /// </summary>
        private List<DeviceBarRow> deviceBarRows_;
        /// <summary>
        /// The active bands. After a preset is chosen this is the very same list object as that
        /// preset's StatusBarLevels.
        /// </summary>
        private List<StatusBarLevel> statusBarLevels_;

        /// <summary>
        /// The Min and Max setters keep min_ &lt;= max_, so defaults of 0 and 10 are a valid
        /// starting pair.
        /// </summary>
        private int min_;
        private int max_ = 10;

        /// <summary>
        /// Control names are prefix plus device id, e.g. device 7 gets "lblPdmInfo7" and "pgbBar7",
        /// and lookups by those keys find the row's controls.
        /// </summary>
        private const string lblPdm_ = "lblPdmInfo";
        private const string pgbBar_ = "pgbBar";

        /// <summary>
        /// A single tooltip shared by every row, cleared as a whole in ClearRowControls.
        /// </summary>
        private ToolTip tooltip_ = new ToolTip();


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splMain;
        private System.Windows.Forms.ComboBox cbLevel;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnModify;

        /// <summary>
        /// Binds an empty preset list at once, so the combo box has a source before any settings
        /// are loaded.
        /// </summary>
        public DevicesBarList()
        {
            InitializeComponent();
            levelSettings_ = new BaseBindingList<AlertLevelSettings>();
            cbLevel.DataSource = levelSettings_;
            cbLevel.DisplayMember = "Name";
        }

        #region IPersistComponentSettings Members

        public virtual bool SaveSettings
        {
            get
            {
                return saveSettings_;
            }
            set
            {
                saveSettings_ = value;
            }
        }

        /// <summary>
        /// Derived from the control's Name, and the setter ignores its value: a control named
        /// "devList" uses "dbldevList". Two controls with the same Name therefore share stored
        /// settings.
        /// </summary>
        [ReadOnly(true)]
        public virtual string SettingsKey
        {
            get { return "dbl" + this.Name; }
            set { }
        }

        /// <summary>
        /// The key is read only when storage is first created, so renaming the control afterwards
        /// does not move its settings.
        /// </summary>
        [Browsable(false)]
        public DeviceBarListPersist Settings
        {
            get
            {
                if (settingsStorage_ == null)
                {
                    settingsStorage_ = new DeviceBarListPersist(SettingsKey);
                }
                return settingsStorage_;
            }
        }

        /// <summary>
        /// Writes only when SaveSettings is true. The band and preset lists are handed over as the
        /// live objects in use.
        /// </summary>
        public virtual void SaveComponentSettings()
        {
            if (saveSettings_)
            {
                DeviceBarListPersist settings = Settings;
                settings.Min = Min;
                settings.Max = Max;
                settings.StatusBarLevels = StatusBarLevels;
                settings.SplitterDistanceMain = splMain.SplitterDistance;
                settings.ControlSize = this.Size;
                settings.LevelSettings = levelSettings_;
                settings.Save();
            }
        }

        /// <summary>
        /// Only reloads the storage object. The control's own properties change only if
        /// LoadComponentSettings runs afterwards.
        /// </summary>
        public virtual void ResetComponentSettings()
        {
            Settings.Reload();
        }

        public virtual void LoadComponentSettings()
        {
            DeviceBarListPersist settings = Settings;
            // A NullReferenceException from any step ends loading silently, and every step before
            // it stays applied.
            try
            {
                // When the stored Min lies above the current Max, the stored Max is applied first
                // so that each setter's check sees the stored partner value.
                if (settings.Min > Max)
                {
                    // Example: with Min 0, Max 10 and stored Min 20, Max 30, Max becomes 30 here,
                    // so Min = 20 passes its check. Without this step Min = 20 would throw
                    // ArgumentException, which the catch below does not handle.
                    Max = settings.Max;
                }
                Min = settings.Min;
                Max = settings.Max;
                StatusBarLevels = settings.StatusBarLevels;
                splMain.SplitterDistance = settings.SplitterDistanceMain;
                Size = settings.ControlSize;
                // The stored list replaces the presets. A null stored value falls back to an empty
                // list so the combo box still has a source.
                levelSettings_ = settings.LevelSettings;
                if (levelSettings_ == null)
                {
                    levelSettings_ = new BaseBindingList<AlertLevelSettings>();
                }
                // Rebinding is required because the combo box still points at the previous list
                // object.
                cbLevel.DataSource = levelSettings_;
                cbLevel.DisplayMember = "Name";
            }
            catch (NullReferenceException)
            {
            }
        }

        #endregion

        /// <summary>
        /// Equal Min and Max are allowed. Existing bars keep their old Minimum until rows are
        /// rebuilt or a preset is selected.
        /// </summary>
        [Browsable(true)]
        [Category("BBehavior")]
        [Description("The minimum value to use for the progress bar.")]
        [DefaultValue(0)]
        public int Min
        {
            get { return min_; }
            set
            {
                if (value > max_)
                {
                    throw new ArgumentException("Min can't be greater than Max.", "Min");
                }

                min_ = value;
            }
        }

        [Browsable(true)]
        [Category("BBehavior")]
        [Description("The maximum value to use for the progress bar.")]
        [DefaultValue(10)]
        public int Max
        {
            get { return max_; }
            set
            {
                if (value < min_)
                {
                    throw new ArgumentException("Max can't be less than Min.", "Max");
                }
                max_ = value;
            }
        }

        [Browsable(true)]
        [Category("Behavior")]
        [Description("The deviceses for which to display information for in the control.")]
        [DefaultValue(null)]
        public PDMdevices Devices
        {
            get { return devices_; }
        }

        /// <summary>
        /// Order matters: the old collection is unsubscribed before it is replaced, so it stops
        /// calling this control. With a null collection the handlers are detached and no rows are
        /// built.
        /// </summary>
        public void SetDevices(ref PDMdevices devices)
        {
            RemoveDevicesEventHandlers();
            deviceBarRows_ = null;
            devices_ = devices;
            if (devices_ != null)
            {
                CreateRows();
                SetDevicesEventHandlers();
            }
        }

        [Browsable(true)]
        [Category("BBehavior")]
        [Description("The different color levels the progress bar should use based on its current value. Note: The collection is sorted based on the StatusBarLevel.Value updateTime in order to determine the range for the different levels specified in the collection.")]
        [DefaultValue(null)]
        [Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public List<StatusBarLevel> StatusBarLevels
        {
            // Unlike the preset's getter this one can return null, and SetProgessBarColor then
            // leaves bar colors unchanged.
            get
            {
                return statusBarLevels_;
            }
            // Sorting in place also reorders the selected preset's own list, because
            // cbLevel_SelectedIndexChanged passes that list object here.
            set
            {
                statusBarLevels_ = value;
                if (statusBarLevels_ != null)
                {
                    statusBarLevels_.Sort(CompareStatusBarLevel);
                }
            }
        }

        /// <summary>
        /// Holds a lock on the collection object while enumerating, excluding any other code that
        /// locks the same object during the copy.
        /// </summary>
        private void AddDeviceList()
        {
            deviceBarRows_ = new List<DeviceBarRow>();

            lock (devices_)
                foreach (PDMdevice pdm in devices_)
                {
                    deviceBarRows_.Add(new DeviceBarRow(pdm.Id, pdm.Name, pdm.Counts.Cr(5)));
                }
        }

        private delegate void RowInfoUpdatedDelegate(DeviceBarRow value);
        /// <summary>
        /// Runs the update on the UI thread with a synchronous Invoke when called from another
        /// thread. Nothing changes until a preset is selected in cbLevel. The bar value comes from
        /// AlertLevelScale.AlertLevel, then the bar's color and the tooltip are refreshed.
        /// </summary>
        private void RowInfoUpdated(DeviceBarRow row)
        {
            if (InvokeRequired)
            {
                var handler = new RowInfoUpdatedDelegate(RowInfoUpdated);
                Invoke(handler, new Object[] { row });
                return;
            }
            else
            {
                SmoothProgressBar progressBar = (SmoothProgressBar)splMain.Panel2.Controls[pgbBar_ + row.Id.ToString()];
                if (progressBar != null && (AlertLevelSettings)cbLevel.SelectedItem != null)
                {
                    progressBar.Value = AlertLevelScale.AlertLevel(row.DoseRate);
                    SetProgessBarColor(progressBar);
                    SetToolTip(row);
                }
            }
        }

        private delegate void EmptyDelegate();
        /// <summary>
        /// Marshals itself to the UI thread, then rebuilds data, clears old controls and adds new
        /// ones. Clearing first keeps stale controls with the same names from being found by the
        /// name lookups.
        /// </summary>
        private void CreateRows()
        {
            if (InvokeRequired)
            {
                var handler = new EmptyDelegate(CreateRows);
                Invoke(handler);
                return;
            }
            AddDeviceList();
            ClearRowControls();
            AddRowsToControl();
        }

        private void ClearRowControls()
        {
            tooltip_.RemoveAll();
            splMain.Panel1.Controls.Clear();
            splMain.Panel2.Controls.Clear();
        }

        /// <summary>
        /// Stacks rows from the top: each label and bar share a Top, the bar takes the label's
        /// height, and the next row starts at the bar's Bottom. If labels are 23 pixels high, rows
        /// sit at 0, 23, 46. Setting Parent adds each control to its panel, which SetToolTip needs
        /// for its name lookup.
        /// </summary>
        private void AddRowsToControl()
        {
            if (deviceBarRows_ == null)
            {
                return;
            }

            int runningTop = 0;
            foreach (var ele in deviceBarRows_)
            {
                Label newLabel = new Label();
                newLabel.Name = lblPdm_ + ele.Id.ToString();
                newLabel.Text = ele.Id.ToString() + " [" + ele.Name + "]";
                newLabel.Parent = splMain.Panel1;
                newLabel.Top = runningTop;
                newLabel.Left = 0;
                newLabel.Width = newLabel.Parent.ClientSize.Width - 20;
                newLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                SmoothProgressBar newProgress = new SmoothProgressBar();
                newProgress.Name = pgbBar_ + ele.Id.ToString();
                newProgress.Minimum = Min;
                newProgress.Maximum = Max;
                newProgress.Value = 0;
                newProgress.Parent = splMain.Panel2;
                newProgress.Top = runningTop;
                newProgress.Left = 0;
                newProgress.Width = newProgress.Parent.ClientSize.Width - 20;
                newProgress.Height = newLabel.Height;
                newProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                SetToolTip(ele);

                runningTop = newProgress.Bottom;
            }
        }

        /// <summary>
        /// Picks the first band, in ascending order, whose Value is at least the bar value, and
        /// falls back to the highest band. With bands 3 Green, 7 Yellow, 10 Red: value 3 is Green,
        /// 5 is Yellow and 12 is Red.
        /// </summary>
        private void SetProgessBarColor(SmoothProgressBar progressBar)
        {
            if (statusBarLevels_ == null || statusBarLevels_.Count == 0)
            {
                return;
            }

            int val = progressBar.Value;
            foreach (var ele in statusBarLevels_)
            {
                if (val <= ele.Value)
                {
                    progressBar.BarColor = ele.Color;
                    return;
                }
            }
            progressBar.BarColor = statusBarLevels_[statusBarLevels_.Count - 1].Color;
        }

        /// <summary>
        /// Adding or removing a device rebuilds every row. Any other event updates only the row
        /// whose id matches, re-reading the device through Find. A device no longer found leaves
        /// its row unchanged.
        /// </summary>
        private void PDMDevices_DataChanged(object sender, PDMdevices.DataChangedArgs e)
        {
            if (e.DeviceEvent == PDMdevices.DeviceEvent.DeviceAdded || e.DeviceEvent == PDMdevices.DeviceEvent.DeviceRemoved)
            {
                CreateRows();
            }
            else
            {
                foreach (var ele in deviceBarRows_)
                {
                    if (ele.Id == e.Id)
                    {
                        PDMdevice device = devices_.Find(ele.Id);
                        if (device != null)
                        {
                            ele.DoseRate = device.Counts.Cr(5);
                            RowInfoUpdated(ele);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Attached in SetDevices only after the rows exist, so the handler's row search has data
        /// to search.
        /// </summary>
        private void SetDevicesEventHandlers()
        {
            if (devices_ != null)
            {
                devices_.DataChanged += new PDMdevices.DataChangedHandler(PDMDevices_DataChanged);
            }
        }

        /// <summary>
        /// Called before devices_ is replaced and on Dispose, so an old collection stops raising
        /// into this control.
        /// </summary>
        private void RemoveDevicesEventHandlers()
        {
            if (devices_ != null)
            {
                devices_.DataChanged -= PDMDevices_DataChanged;
            }
        }

        /// <summary>
        /// Does nothing unless both controls for the row exist. For id 7 and dose rate 3.456 the
        /// text is "PDM id: 7 Dose rate: 3.46". The ".00" format drops a leading zero, so 0.5 shows
        /// as ".50".
        /// </summary>
        private void SetToolTip(DeviceBarRow row)
        {
            Label label = (Label)splMain.Panel1.Controls[lblPdm_ + row.Id];
            SmoothProgressBar progress = (SmoothProgressBar)splMain.Panel2.Controls[pgbBar_ + row.Id];
            if (label != null && progress != null)
            {
                string text = "PDM id: " + row.Id + " Dose rate: " + row.DoseRate.ToString(".00");
                tooltip_.SetToolTip(label, text);
                tooltip_.SetToolTip(progress, text);
            }
        }

        /// <summary>
        /// Ascending order by Value. List.Sort is not stable, so bands with equal Values may end up
        /// in either order.
        /// </summary>
        private static int CompareStatusBarLevel(StatusBarLevel x, StatusBarLevel y)
        {
            if (x.Value < y.Value)
            {
                return -1;
            }
            else if (x.Value > y.Value)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Detaches from the devices and saves settings before the child controls are disposed,
        /// while splMain and the current values can still be read.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveDevicesEventHandlers();
                SaveComponentSettings();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The new preset joins the list before it is edited. The form is modeless and the property
        /// grid edits that object directly, with Name starting empty.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            AlertLevelSettings settings = new AlertLevelSettings();
            var mmb = new PropertyGrid();
            mmb.SelectedObject = settings;
            mmb.Dock = DockStyle.Fill;
            var parent = new Form();
            parent.Text = "Alert Level Settings";
            parent.Controls.Add(mmb);
            parent.StartPosition = FormStartPosition.Manual;
            if (Parent != null)
            {
                parent.Location = Parent.Location;
            }
            levelSettings_.Add(settings);

            parent.Show();
        }

        /// <summary>
        /// Edits the selected preset in place. A changed MaxLevel reaches the bars only when
        /// cbLevel_SelectedIndexChanged runs again.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            var leveSelect = (AlertLevelSettings)cbLevel.SelectedItem;
            if (leveSelect != null)
            {
                var mmb = new PropertyGrid();
                mmb.SelectedObject = leveSelect;
                mmb.Dock = System.Windows.Forms.DockStyle.Fill;
                var parent = new Form();
                parent.Text = "Alert Level Settings";
                parent.Controls.Add(mmb);
                parent.StartPosition = FormStartPosition.Manual;
                if (Parent != null)
                {
                    parent.Location = Parent.Location;
                }
                parent.Show();
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            levelSettings_.Remove((AlertLevelSettings)cbLevel.SelectedItem);
        }

        /// <summary>
        /// Min is set to 0 before Max so Max's check compares against 0: from Min 5, a MaxLevel of
        /// 3 then succeeds. Every control in Panel2 is cast to SmoothProgressBar, because
        /// AddRowsToControl puts only bars there. Bars show 0 until their device's next data
        /// change.
        /// </summary>
        private void cbLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            var leveSelect = (AlertLevelSettings)cbLevel.SelectedItem;
            if (leveSelect != null)
            {
                StatusBarLevels = leveSelect.StatusBarLevels;

                Min = 0;
                Max = leveSelect.MaxLevel;
                foreach (SmoothProgressBar ele in splMain.Panel2.Controls)
                {
                    ele.Minimum = Min;
                    ele.Maximum = Max;
                    ele.Value = 0;
                    SetProgessBarColor(ele);
                }
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Lays out the combo box and buttons along the top and the split container below them at y
        /// 32. Device rows are added to its panels at runtime.
        /// </summary>
        private void InitializeComponent()
        {
            this.splMain = new System.Windows.Forms.SplitContainer();
            this.cbLevel = new System.Windows.Forms.ComboBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.splMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // splMain
            // 
            this.splMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.splMain.Location = new System.Drawing.Point(0, 32);
            this.splMain.Name = "splMain";
            this.splMain.Size = new System.Drawing.Size(525, 131);
            this.splMain.SplitterDistance = 175;
            this.splMain.TabIndex = 0;
            // 
            // cbLevel
            // 
            this.cbLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLevel.FormattingEnabled = true;
            this.cbLevel.Location = new System.Drawing.Point(3, 5);
            this.cbLevel.Name = "cbLevel";
            this.cbLevel.Size = new System.Drawing.Size(234, 21);
            this.cbLevel.TabIndex = 1;
            this.cbLevel.SelectedIndexChanged += new System.EventHandler(this.cbLevel_SelectedIndexChanged);
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreate.Location = new System.Drawing.Point(243, 3);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(89, 23);
            this.btnCreate.TabIndex = 2;
            this.btnCreate.Text = "&Create Level";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Location = new System.Drawing.Point(434, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(88, 23);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete Level";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnModify
            // 
            this.btnModify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModify.Location = new System.Drawing.Point(339, 3);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(89, 23);
            this.btnModify.TabIndex = 4;
            this.btnModify.Text = "&Modify Level";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // DevicesBarList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnModify);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.cbLevel);
            this.Controls.Add(this.splMain);
            this.Name = "DevicesBarList";
            this.Size = new System.Drawing.Size(525, 163);
            this.splMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

}
