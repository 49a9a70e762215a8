/*
 * Wraps a DeviceLoader in a WinForms control: buttons call loader operations, checkboxes copy
 * their state into loader flags, and the combo box picks the target device type. Every handler
 * does nothing until Loader is assigned. On assignment the control pushes the current checkbox
 * state into the loader and subscribes to its PropertyChanged, mirroring IsBusy, TargetDevice and
 * DeviceId back onto the controls on the UI thread. Through ISettings it saves and restores three
 * of the checkboxes as strings in a Hashtable.
 */
using AlertLib.Util.ApplicationSettings;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlertLib.DeviceLoader
{
    public partial class DeviceLoaderCtrl : UserControl, ISettings
    {
        public DeviceLoaderCtrl() {
            InitializeComponent();

            // Binding to the enum's values makes SelectedValue the enum value itself, which the
            // change handler casts back to DeviceTypes.
            cmbTargetDeviceType.DataSource = Enum.GetValues(typeof(DeviceLoader.DeviceTypes));

            butFind.MouseClick += new MouseEventHandler(butFind_MouseClick);
            butProgram.MouseClick += new MouseEventHandler(butProgram_MouseClick);
            butErase.MouseClick += new MouseEventHandler(butErase_MouseClick);
            butBlankCheck.MouseClick += new MouseEventHandler(butBlankCheck_MouseClick);
            butWrite.MouseClick += new MouseEventHandler(butWrite_MouseClick);
            butVerify.MouseClick += new MouseEventHandler(butVerify_MouseClick);
            butRead.MouseClick += new MouseEventHandler(butRead_MouseClick);
            butSetDeviceId.MouseClick += new MouseEventHandler(butSetDeviceId_MouseClick);
            butRun.MouseClick += new MouseEventHandler(butRun_MouseClick);

            // All seven checkboxes share one handler, which rewrites every flag on the loader
            // rather than only the one that changed.
            cbxInfo.CheckedChanged += new EventHandler(CheckedChanged);
            cbxCode.CheckedChanged += new EventHandler(CheckedChanged);
            cbxReloadSource.CheckedChanged += new EventHandler(CheckedChanged);

            cbxErase.CheckedChanged += new EventHandler(CheckedChanged);
            cbxBlankCheck.CheckedChanged += new EventHandler(CheckedChanged);
            cbxWrite.CheckedChanged += new EventHandler(CheckedChanged);
            cbxVerify.CheckedChanged += new EventHandler(CheckedChanged);

            cmbTargetDeviceType.SelectedValueChanged += new EventHandler(cmbTargetDeviceType_SelectedValueChanged);
        }

        /// <summary>
        /// Selection changes with no loader or no selected item are dropped; assigning Loader later
        /// does not push the current selection, only the checkbox flags.
        /// </summary>
        private void cmbTargetDeviceType_SelectedValueChanged(object sender, EventArgs e) {
            if (loader != null && cmbTargetDeviceType.SelectedValue != null) {
                loader.TargetDevice = (DeviceLoader.DeviceTypes)cmbTargetDeviceType.SelectedValue;
            }
        }
        
        /// <summary>
        /// Also called directly from the Loader setter with null arguments, so it must not use
        /// sender or e.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e) {
            if (loader != null) {
                loader.ProgramCodeMemory = cbxCode.Checked;
                loader.ProgramInfoMemory = cbxInfo.Checked;
                loader.AutoReloadSource = cbxReloadSource.Checked;

                loader.ProgramErase = cbxErase.Checked;
                loader.ProgramBlankCheck = cbxBlankCheck.Checked;
                loader.ProgramWrite = cbxWrite.Checked;
                loader.ProgramVerify = cbxVerify.Checked;
            }
        }

        private void butFind_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) loader.FindTarget();
        }

        private void butProgram_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) loader.ProgramTarget();
        }

        private void butErase_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) loader.EraseTarget();
        }

        private void butBlankCheck_MouseClick(object sender, MouseEventArgs e) {
            
        }

        private void butWrite_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) loader.WriteTarget();
        }

        private void butVerify_MouseClick(object sender, MouseEventArgs e) {

        }

        private void butRead_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) loader.ReadTarget();
        }

        private void butSetDeviceId_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) {
                // Accepts 1 through uint.MaxValue - 1; for example 0 and 4294967295 are both
                // rejected, so the cast below always fits in a uint.
                if (numDeviceId.Value >= uint.MaxValue || numDeviceId.Value <= 0) {
                    MessageBox.Show("Id not in range");
                } else {
                    loader.SetTargetId((uint)numDeviceId.Value);
                }
            }
        }

        private void butRun_MouseClick(object sender, MouseEventArgs e) {
            if (loader != null) loader.RunTargetApplication();
        }

        private DeviceLoader loader;
        public DeviceLoader Loader {
            get {
                return loader;
            }
            // Pushing the checkbox state first makes the loader's flags match what the user sees
            // before any operation runs.
            set {
                loader = value;
                if (loader != null) {
                    CheckedChanged(null, null);
                    loader.PropertyChanged += new PropertyChangedEventHandler(loader_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Invoke runs this same method synchronously on the UI thread, where InvokeRequired is
        /// false and the else branch applies.
        /// </summary>
        private void isbusyschanged() {
            if (this.InvokeRequired) {
                this.Invoke(new MethodInvoker(isbusyschanged));
            } else {
                // Disabling the whole control while the loader is busy blocks every button and
                // checkbox until IsBusy turns false.
                this.Enabled = !loader.IsBusy;
            }
        }
        private void targetdevicechanged() {
            if (this.InvokeRequired) {
                this.Invoke(new MethodInvoker(targetdevicechanged));
            } else {
                // FindStringExact matches the enum name against the item text and returns -1 when
                // nothing matches, which clears the selection.
                cmbTargetDeviceType.SelectedIndex = cmbTargetDeviceType.FindStringExact(loader.TargetDevice.ToString());
            }
        }
        private void deviceidchanged() {
            if (this.InvokeRequired) {
                this.Invoke(new MethodInvoker(deviceidchanged));
            } else {
                // NumericUpDown throws if the assigned value lies outside its Minimum to Maximum
                // range.
                numDeviceId.Value = loader.DeviceId;
            }
        }
        /// <summary>
        /// Property names other than these three are ignored.
        /// </summary>
        private void loader_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "IsBusy":
                    isbusyschanged();
                    break;
                case "TargetDevice":
                    targetdevicechanged();
                    break;
                case "DeviceId":
                    deviceidchanged();
                    break;
            }
        }

        #region ISettings
        public Hashtable GetSettings() {
            return GetSettings(new Hashtable());
        }

        /// <summary>
        /// Hashtable.Add throws if a key is already present, so the passed table must not already
        /// hold these three keys; values are stored as "True" or "False".
        /// </summary>
        public Hashtable GetSettings(Hashtable settings) {
            if (settings != null) {
                settings.Add("ReloadSource", cbxReloadSource.Checked.ToString());
                settings.Add("Info", cbxInfo.Checked.ToString());
                settings.Add("Code", cbxCode.Checked.ToString());

            }
            return settings;
        }
        /// <summary>
        /// A missing key falls back to false for ReloadSource and Info and true for Code; a present
        /// but unparsable value yields false. Setting Checked raises CheckedChanged, so an attached
        /// loader picks up the restored flags.
        /// </summary>
        public void ApplySettings(Hashtable settings) {
            if (settings != null) {
                bool flag = false;
                bool.TryParse(settings.Contains("ReloadSource") ? (string)settings["ReloadSource"] : "false", out flag);
                cbxReloadSource.Checked = flag;
                bool.TryParse(settings.Contains("Info") ? (string)settings["Info"] : "false", out flag);
                cbxInfo.Checked = flag;
                bool.TryParse(settings.Contains("Code") ? (string)settings["Code"] : "true", out flag);
                cbxCode.Checked = flag;

            }
        }
        #endregion 

    }
}
