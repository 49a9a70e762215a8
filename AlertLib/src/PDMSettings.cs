/*
 * Reads a dosimeter's user data, colour, annual dose limit, display and power settings from the
 * device into two binding sources and a set of controls, and writes the edited values back through
 * device command objects. Assigning PDM runs UpdatePDM, which does all the device reads. OnLoad
 * then selects the combo entries and shows either the password tab or the editing tabs, so PDM
 * must be set before the form is shown. Save writes user info, then dosimeter info, then the power
 * mode. Waits run on pool threads and are marshalled back to the UI thread with BeginInvoke before
 * they touch controls.
 */
#region Using Directives

using System;
using System.Text;

using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Threading;

using AlertLib.PAL;
using AlertLib.Commands;
using AlertLib.RealPDM;
using AlertLib.Util;

using Janus.Windows.EditControls;
using Janus.Windows.UI.Dock;

using VelroRia.Controls;

#endregion

namespace AlertLib
{
    /// <summary>
    /// Settings dialog for a dosimeter in its cradle. Edits are applied to the device only by Save,
    /// while time sync, dose history reset and trip resets act at once. The LogReset, TripReset and
    /// TimeSynchronized flags report those immediate actions to the caller.
    /// </summary>
    public class PDMSettings : Form
    {
        #region Fields

        /// <summary>
        /// Held only so the property setter can skip a repeat assignment; when a different manager
        /// is assigned, the form's controls are registered with it.
        /// </summary>
        private Janus.Windows.Common.VisualStyleManager visualStyleManager;

        /// <summary>
        /// The connected device. Every command object in the dialog is created on its Socket, and
        /// its Info supplies the objects placed in the binding sources.
        /// </summary>
        private RealPDM.RealPDM pdm;

        /// <summary>
        /// Set by a confirmed dose history reset or by a forced time sync, and never cleared while
        /// the dialog is open, so it tells the caller whether any reset happened at all.
        /// </summary>
        private bool logReset;
        /// <summary>
        /// Set after either trip counter is rebased; like logReset it stays true for the rest of
        /// the dialog's life.
        /// </summary>
        private bool tripReset;
        /// <summary>
        /// Cleared at the start of each sync attempt, so it describes only the most recent attempt,
        /// not all of them.
        /// </summary>
        private bool timeSynchronized;
        /// <summary>
        /// True while a device command runs, so pdm_PropertyChanged does not turn a disconnect into
        /// an exception.
        /// </summary>
        private bool performingAction;

        /// <summary>
        /// Static, so a remembered password stays valid for every dialog opened later in the same
        /// process.
        /// </summary>
        private static bool rememberPassword;

        /// <summary>
        /// Device time read at load or after a successful sync; the clock label is computed from it
        /// instead of asking the device every second.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// Seconds counted by the timer since startTime was read. Only a successful sync resets it
        /// to 0.
        /// </summary>
        private int timerTicks;

        /// <summary>
        /// Static; it only guards the re-entrant TextChanged raised inside TrimControl.
        /// </summary>
        private static bool selfEdit;

        /// <summary>
        /// Backing fields for NoColorText and OtherColorText. The getters return these fields,
        /// while the setters also push the text into the colour picker's buttons.
        /// </summary>
        private string noColorText = "*";
        private string otherColorText = "*";

        #endregion

        #region Components

        /// <summary>
        /// Owns the timer, the binding sources, the image list, the button filters and the other
        /// components created with it, so disposing it in Dispose releases them all.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Janus.Windows.UI.Tab.UITab uiTab;
        private Janus.Windows.UI.Tab.UITabPage uiTabPageUserInfo;
        private Janus.Windows.EditControls.UIButton btnSave;
        private Janus.Windows.EditControls.UIButton btnCancel;
        private Janus.Windows.GridEX.EditControls.EditBox txtFullName;
        private Janus.Windows.GridEX.EditControls.EditBox txtShortName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private Janus.Windows.EditControls.UIComboBox cbPosition;
        private Janus.Windows.UI.Tab.UITabPage uiTabPageDosimeter;
        private System.Windows.Forms.Label lblCurrentTime;
        private Janus.Windows.EditControls.UIButton btnSynchronizeTime;
        private System.Windows.Forms.Label label7;
        private Janus.Windows.EditControls.UIComboBox cbFunction;
        /// <summary>
        /// Holds the single UserInfo being edited. The full and short name boxes bind to its
        /// FullName and ShortName, and OnLoad and Save read its Current.
        /// </summary>
        private System.Windows.Forms.BindingSource iUserInfoBindingSource;
        private Janus.Windows.UI.Tab.UITabPage uiTabPageAppearance;
        /// <summary>
        /// Holds the single PDMInfo being edited. The colour button binds to ColorA and the spinner
        /// to AnnualAllowedDoseScaled, both updating on each property change, so edits reach this
        /// object before Save runs.
        /// </summary>
        private System.Windows.Forms.BindingSource pDMInfoBindingSource;
        private System.Windows.Forms.ColorDialog colorDialog;
        private Janus.Windows.Ribbon.OfficeFormAdorner officeFormAdorner;
        private System.Windows.Forms.Label label4;
        private Janus.Windows.EditControls.UIRadioButton rbPowerOn;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox1;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Janus.Windows.EditControls.UIRadioButton rbPowerOff;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblFirmwareVersion;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox4;
        private Janus.Windows.EditControls.UIButton btnResetDoseHistory;
        private Janus.Windows.UI.Tab.UITabPage uiTabPageLocked;
        private Janus.Windows.GridEX.EditControls.EditBox txtCurrentPassword;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox5;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ImageList imageList;
        private Janus.Windows.EditControls.UICheckBox cbRememberPassword;
        /// <summary>
        /// Ticks once a second after UpdatePDM starts it and advances the displayed device clock by
        /// one second per tick.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Janus.Windows.EditControls.UIRadioButton rbBsHide;
        private Janus.Windows.EditControls.UIRadioButton rbBsShow;
        private AlertLib.Ctrls.BatteryStatus batteryStatus;
        private System.Windows.Forms.Label label11;
        private Janus.Windows.UI.Tab.UITabPage uiTabPageDose;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBox7;
        private System.Windows.Forms.Label lblTotalPersonalTripDoseSince;
        private System.Windows.Forms.Label lblTripDose2Since;
        private System.Windows.Forms.Label lblTripDose1Since;
        private System.Windows.Forms.Label lblTotalPersonalTripDose;
        private System.Windows.Forms.Label lblTripDose2;
        private System.Windows.Forms.Label lblTripDose1;
        private System.Windows.Forms.Label lblAccumulatedPersonalDoseSince;
        private System.Windows.Forms.Label lblAcummulatedPersonalDose;
        private System.Windows.Forms.Label lblTotalDose;
        private System.Windows.Forms.Label lblYearlyMax;
        private System.Windows.Forms.Label lblYearlyPercent;
        private System.Windows.Forms.Label lblYearlyDose;
        private Janus.Windows.EditControls.UIButton btnResetTrip2;
        private System.Windows.Forms.Label lblTrip2;
        private Janus.Windows.EditControls.UIButton btnResetTrip1;
        private System.Windows.Forms.Label lblTrip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label12;
        /// <summary>
        /// Each filter raises ButtonPushed for one button. The handlers below route every filter to
        /// exactly one action method.
        /// </summary>
        private VelroRia.Controls.JanusButtonFilter janusButtonFilterCancel;
        private VelroRia.Controls.JanusButtonFilter janusButtonFilterSave;
        private VelroRia.Controls.JanusButtonFilter janusButtonFilterSynchTime;
        private VelroRia.Controls.JanusButtonFilter janusButtonFilterResetDose;
        private VelroRia.Controls.JanusButtonFilter janusButtonFilterResetTrip1;
        private VelroRia.Controls.JanusButtonFilter janusButtonFilterResetTrip2;
        /// <summary>
        /// Edits the annual limit in the scaled unit with two decimals and a maximum of 9999; the
        /// KeyPress handler blocks the minus key.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        /// <summary>
        /// Routes form accept and cancel to the same handlers as the Save and Cancel filters, so
        /// every route to closing goes through Save or CloseDialog.
        /// </summary>
        private VelroRia.Controls.JanusFormCloser janusFormCloser;
        private Janus.Windows.EditControls.UIRadioButton rbPowerAdvanced;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBoxAdvanced;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private Janus.Windows.EditControls.UICheckBox cbPowerAlwaysOn;
        private Janus.Windows.EditControls.UICheckBox cbPowerBump;
        private Janus.Windows.EditControls.UIColorButton uiColorButton;
        private System.Windows.Forms.Label label6;

        #endregion

        #region Constructors

        /// <summary>
        /// Empty; the static flags rememberPassword and selfEdit start as false when the type
        /// loads.
        /// </summary>
        static PDMSettings()
        {
        }

        /// <summary>
        /// Builds the controls and fills both combos from enum values. The caller may later replace
        /// the items with localized strings through FunctionDataSource and PositionDataSource.
        /// </summary>
        public PDMSettings()
        {
            InitializeComponent();
            // Hidden, but still in the tab collection until OnLoad or OnPasswordValidated rebuilds
            // it.
            uiTabPageAppearance.TabVisible = false;

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDMSettings));
            // The selection is later set and read by index, never by item, so the combo order must
            // match the index mapping methods below, whether the items are enum values or strings.
            cbPosition.DataSource = Enum.GetValues(typeof(PositionOnBody));
            cbFunction.DataSource = Enum.GetValues(typeof(AlertLib.PAL.Function));
        }

        #endregion

        #region Implementation

        #region Properties

        /// <summary>
        /// Static, so a caller can read or clear the remembered password without a dialog instance.
        /// Setting it to false makes the next dialog with a password show the lock again.
        /// </summary>
        public static bool RememberPassword
        {
            get { return rememberPassword; }
            set { rememberPassword = value; }
        }

        /// <summary>
        /// Write-only. Save reads just the SelectedIndex, so the strings are never parsed back into
        /// enum values.
        /// </summary>
        public string[] FunctionDataSource
        {
            set { cbFunction.DataSource = value; }
        }

        public string[] PositionDataSource
        {
            set { cbPosition.DataSource = value; }
        }

        /// <summary>
        /// OnLoad assigns btnSave.Enabled in both of its branches, so a value set here before the
        /// form loads is overwritten. Set it after load to make it last.
        /// </summary>
        public bool SaveEnabled
        {
            get { return btnSave.Enabled; }
            set { btnSave.Enabled = value; }
        }

        /// <summary>
        /// The order of these entries fixes the Image and ColorAReserved codes written to the
        /// dosimeter, so reordering changes what stored values mean. Each call builds a new array
        /// using the current localized names.
        /// </summary>
        private UIColorEntry[] ColorEntries
        {
            get
            {
                return new UIColorEntry[]
                {
                    new UIColorEntry(Color.FromArgb(112, 115, 114), GrayColorText),
                    new UIColorEntry(Color.FromArgb(214, 8, 59), RedColorText),
                    new UIColorEntry(Color.FromArgb(117, 217, 164), GreenColorText),
                    new UIColorEntry(Color.FromArgb(115, 207, 229), BlueColorText),
                    new UIColorEntry(Color.FromArgb(255, 98, 13), OrangeColorText),
                    new UIColorEntry(Color.FromArgb(143, 106, 205), PurpleColorText),
                    new UIColorEntry(Color.FromArgb(245, 148, 204), PinkColorText),
                    new UIColorEntry(Color.FromArgb(167, 157, 150), BrownColorText),
                };
            }
        }

        /// <summary>
        /// Any failure while loading the dosimeter closes the dialog with Cancel.
        /// </summary>
        public RealPDM.RealPDM PDM
        {
            // Returns the same device object the setter stored, even if loading it failed and the
            // dialog is closing.
            get { return this.pdm; }
            set
            {
                try
                {
                    this.pdm = value;
                    // All device reads run synchronously on the calling thread during this
                    // assignment, before the form is shown.
                    UpdatePDM();
                }
                catch { CloseDialog(); }
            }
        }

        public Janus.Windows.Common.VisualStyleManager VisualStyleManager
        {
            get { return visualStyleManager; }
            set
            {
                // Assigning the same manager again returns early, so controls are not registered
                // twice.
                if (visualStyleManager == value)
                    return;
                visualStyleManager = value;

                // Only the form's top-level controls are passed here: the two buttons and the tab
                // control.
                foreach (Control control in Controls)
                    visualStyleManager.AddControl(control, true);
            }
        }

        /// <summary>
        /// Read by the caller after the dialog closes to learn that the dose log was cleared,
        /// either by a reset or by a forced time sync.
        /// </summary>
        public bool LogReset
        {
            get { return logReset; }
        }

        public bool TripReset
        {
            get { return tripReset; }
        }

        public bool TimeSynchronized
        {
            get { return timeSynchronized; }
        }

        /// <summary>
        /// Always returns null, and any assigned image is ignored.
        /// </summary>
        public new Image Image
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// When true, the appearance tab is left out both after load and after the password unlocks
        /// the dialog.
        /// </summary>
        public bool ZentevikMode
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the dose tab is shown and UpdatePDM and InitializeAfterReset fill the dose
        /// labels; when false, no dose values are read for display.
        /// </summary>
        public bool DoseManagerMode
        {
            get;
            set;
        }

        /// <summary>
        /// The lock is shown only when this is true, Password is not the empty-text hash, and no
        /// password has been remembered in this process.
        /// </summary>
        public bool UsePassword
        {
            get;
            set;
        }

        /// <summary>
        /// Compared with the hash of the typed text, so it must hold the hash, not the plain
        /// password.
        /// </summary>
        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// The tab caption properties write straight through to the tab pages, so localized
        /// captions can be set at any time before the form is shown.
        /// </summary>
        public string UserInfoText
        {
            get { return uiTabPageUserInfo.Text; }
            set { uiTabPageUserInfo.Text = value; }
        }

        public string DosimeterText
        {
            get { return uiTabPageDosimeter.Text; }
            set { uiTabPageDosimeter.Text = value; }
        }

        public string AppearanceText
        {
            get { return uiTabPageAppearance.Text; }
            set { uiTabPageAppearance.Text = value; }
        }

        public string LockedText
        {
            get { return uiTabPageLocked.Text; }
            set { uiTabPageLocked.Text = value; }
        }

        public string DoseText
        {
            get { return uiTabPageDose.Text; }
            set { uiTabPageDose.Text = value; }
        }

        public string NoPDMinCradleCaption
        {
            get;
            set;
        } = "*";

        public string NoPDMinCradleText
        {
            get;
            set;
        } = "*";

        public string NoColorText
        {
            get { return noColorText; }
            // The chained assignment stores the text and sets the picker's automatic button
            // caption. UpdatePDM and the automatic-button handler also show this text on the
            // colour button.
            set { uiColorButton.ColorPicker.AutomaticButtonText = noColorText = value; }
        }

        public string OtherColorText
        {
            get { return otherColorText; }
            // The ellipsis is added for the picker button only; OtherColorText keeps the plain
            // text for the colour button.
            set { uiColorButton.ColorPicker.MoreColorsButtonText = (otherColorText = value) + "…"; }
        }

        public string SinceText
        {
            get;
            set;
        } = "*";

        /// <summary>
        /// Title and text for the question shown before a dose history reset; answering No leaves
        /// the device untouched.
        /// </summary>
        public string ResetConfirmationTitle
        {
            get;
            set;
        } = "*";

        public string ResetConfirmationText
        {
            get;
            set;
        } = "*";

        public string ForceTimeConfirmationText
        {
            get;
            set;
        } = "*";

        public string ForceTimeConfirmationTitle
        {
            get;
            set;
        } = "*";

        /// <summary>
        /// Shown with Retry and Cancel when any step of Save throws; Retry runs the whole Save
        /// again from the first write.
        /// </summary>
        public string SaveErrorTitle
        {
            get;
            set;
        } = "*";

        public string SaveErrorText
        {
            get;
            set;
        } = "*";

        public string InvalidAnnualDoseTitle
        {
            get;
            set;
        } = "*";

        public string InvalidAnnualDoseText
        {
            get;
            set;
        } = "*";

        public string SyncTimeErrorTitle
        {
            get;
            set;
        } = "*";

        public string SyncTimeErrorText
        {
            get;
            set;
        } = "*";

        public string ResetLogErrorTitle
        {
            get;
            set;
        } = "*";

        public string ResetLogErrorText
        {
            get;
            set;
        } = "*";

        /// <summary>
        /// The colour names are read each time ColorEntries is built, so they must be set before
        /// OnLoad fills the picker to show localized names.
        /// </summary>
        public string GrayColorText
        {
            get;
            set;
        } = "*";

        public string RedColorText
        {
            get;
            set;
        } = "*";

        public string GreenColorText
        {
            get;
            set;
        } = "*";

        public string BlueColorText
        {
            get;
            set;
        } = "*";

        public string OrangeColorText
        {
            get;
            set;
        } = "*";

        public string PurpleColorText
        {
            get;
            set;
        } = "*";

        public string PinkColorText
        {
            get;
            set;
        } = "*";

        public string BrownColorText
        {
            get;
            set;
        } = "*";

        #endregion

        #region Methods

        /// <summary>
        /// Runs after the PDM setter has filled the binding sources, so the bound objects are ready
        /// to read.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filled here rather than in the constructor, because the colour names are set by the
            // caller after construction.
            uiColorButton.ColorPicker.ColorEntries.Clear();
            // Entries are added in array order, which keeps the picker's order equal to the stored
            // Image codes.
            foreach (UIColorEntry entry in ColorEntries)
                uiColorButton.ColorPicker.ColorEntries.Add(entry);

            // Needs PDM to be assigned before the form loads: both binding sources and pdm.Info
            // are read here.
            cbFunction.SelectedIndex = GetFunctionSelectedIndexFromEnumValue((iUserInfoBindingSource.Current as UserInfo).Function);
            // The selection is set by index through the mapping method, so an unknown stored value
            // selects the last entry, Other.
            cbPosition.SelectedIndex = GetPositionSelectedIndexFromEnumValue((iUserInfoBindingSource.Current as UserInfo).Position);

            var image = ((Info)pdm.Info).Dosimeter.Image;

            // A Password equal to the hash of an empty string counts as no password. A password
            // remembered earlier in this process also skips the lock.
            if (UsePassword && Password != PasswordUtils.CalculateMD5(String.Empty) && !rememberPassword)
            {
                // Every other tab is removed, so nothing can be edited until OnPasswordValidated
                // rebuilds the list.
                uiTab.TabPages.Clear();
                uiTab.TabPages.Add(uiTabPageLocked);
                btnSave.Enabled = false;
            }
            else
            {
                // Here the remaining tabs keep their designer order: user info, dosimeter,
                // appearance, dose. OnPasswordValidated instead adds appearance before dosimeter.
                uiTab.TabPages.Remove(uiTabPageLocked);
                btnSave.Enabled = true;

                if (ZentevikMode)
                    uiTab.TabPages.Remove(uiTabPageAppearance);
                if (!DoseManagerMode)
                    uiTab.TabPages.Remove(uiTabPageDose);
            }
        }

        /// <summary>
        /// Inverse of GetPositionEnumValue. For example, Belly gives 3, and index 3 gives Belly
        /// back, so a value survives load and save unchanged.
        /// </summary>
        private int GetPositionSelectedIndexFromEnumValue(PositionOnBody position)
        {
            switch (position)
            {
                case PositionOnBody.Head:
                    return 0;

                case PositionOnBody.Hand:
                    return 1;

                case PositionOnBody.Torso:
                    return 2;

                case PositionOnBody.Belly:
                    return 3;

                case PositionOnBody.Leg:
                    return 4;

                case PositionOnBody.Other:
                default:
                    return 5;
            }
        }

        /// <summary>
        /// The indexes follow the combo order, so string arrays passed to FunctionDataSource or
        /// PositionDataSource must use the same order. An unknown value maps to Other.
        /// </summary>
        private int GetFunctionSelectedIndexFromEnumValue(PAL.Function function)
        {
            switch (function)
            {
                case PAL.Function.Doctor:
                    return 0;

                case PAL.Function.Nurse:
                    return 1;

                case PAL.Function.Technician:
                    return 2;

                case PAL.Function.Other:
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Index -1, meaning no selection, and any index above 5 both fall to Other, so Save always
        /// writes a defined position.
        /// </summary>
        private PositionOnBody GetPositionEnumValue(int index)
        {
            switch (index)
            {
                case 0:
                    return PositionOnBody.Head;

                case 1:
                    return PositionOnBody.Hand;

                case 2:
                    return PositionOnBody.Torso;

                case 3:
                    return PositionOnBody.Belly;

                case 4:
                    return PositionOnBody.Leg;

                case 5:
                default:
                    return PositionOnBody.Other;
            }
        }

        /// <summary>
        /// Same pattern as GetPositionEnumValue: -1 or any index above 3 becomes Other.
        /// </summary>
        private PAL.Function GetFunctionEnumValue(int index)
        {
            switch (index)
            {
                case 0:
                    return PAL.Function.Doctor;

                case 1:
                    return PAL.Function.Nurse;

                case 2:
                    return PAL.Function.Technician;

                case 3:
                default:
                    return PAL.Function.Other;
            }
        }

        /// <summary>
        /// Attached at the start of Save and removed again either in its catch or in its finally.
        /// </summary>
        private void pdm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A disconnect reported while no action is running is turned into an exception. It is
            // thrown back into whatever code changed State.
            if (e.PropertyName == "State" && pdm.State == PDMState.Disconnected && !performingAction)
                throw new AlertLib.DeviceProtocol.DeviceProtocolException();
        }

        /// <summary>
        /// The writes run in a fixed order: user info, then dosimeter info, then power mode. A
        /// failure part-way leaves the earlier writes on the device, and a retry repeats all of
        /// them.
        /// </summary>
        private void Save()
        {
            // The cursor and both disabled buttons are restored in the finally block, whichever
            // way the method ends.
            Cursor = Cursors.AppStarting;
            btnCancel.Enabled = btnSave.Enabled = false;
            performingAction = true;

            pdm.PropertyChanged += pdm_PropertyChanged;
            bool error = false;
            try
            {
                UserInfo userInfo = iUserInfoBindingSource.Current as UserInfo;
                // The combo indexes are read only now, so the bound UserInfo keeps its loaded
                // Position and Function until Save.
                userInfo.Position = GetPositionEnumValue(cbPosition.SelectedIndex);
                userInfo.Function = GetFunctionEnumValue(cbFunction.SelectedIndex);
                // Written before the dosimeter info, so a failure in the later writes still leaves
                // the new user info on the device.
                userInfo.Write();

                PDMInfo pdmInfo = pDMInfoBindingSource.Current as PDMInfo;
                // A fresh palette is built so matching uses the same order as the codes the picker
                // was filled with in OnLoad.
                UIColorEntry[] colorEntries = this.ColorEntries;

                pdmInfo.Image = 0;

                // A palette colour is stored by its position: entry i writes Image i + 1 and
                // ColorAReserved i + 11. For example, green (index 2) gives Image 3 and
                // ColorAReserved 13. A colour not in the palette leaves Image at 0 and keeps the
                // ColorAReserved set by the picker handlers (0 for custom, 255 for none).
                for (int i = 0; i < colorEntries.Length; i++)
                    if (pdmInfo.ColorA.Equals(colorEntries[i].Color))
                    {
                        pdmInfo.ColorAReserved = (byte)(i + 11);
                        pdmInfo.Image = i + 1;
                        break;
                    }

                // The whole flags value is assigned, so only one of these two flags is written.
                if (rbBsShow.Checked)
                    pdmInfo.DisplayFlags = DisplayFlags.Sievert;
                else
                    pdmInfo.DisplayFlags = DisplayFlags.OnlineHidden;

                // Rounds the limit to two decimals in a unit 1000 times larger. The spinner edits
                // the scaled value with two decimals, so the stored float does not drift past what
                // it shows. For example, 0.0123456 becomes 12.3456, then 12.35, then 0.01235.
                pdmInfo.AnnualAllowedDose = (float)Math.Round(pdmInfo.AnnualAllowedDose * 1000d, 2) / 1000;
                // The pattern code depends on the dosimeter model.
                pdmInfo.Pattern = pdm.IsPDM2 ? (byte)12 : (byte)11;

                // Sends the bound dosimeter info, including the colour, flags, limit and trip
                // counter baselines copied into it earlier.
                pdmInfo.Write();

                if (pdm.IsPDM2)
                {
                    // Advanced always includes On, because Off is the only choice that starts from
                    // 0. AlwaysOn and BumpDetect count only under Advanced. For example, Advanced
                    // with the bump box ticked writes On | Advanced | BumpDetect.
                    AlertLib.Commands.PowerMode powerOn = rbPowerOff.Checked
                        ? 0
                        : AlertLib.Commands.PowerMode.On;
                    powerOn |= rbPowerAdvanced.Checked
                        ? AlertLib.Commands.PowerMode.Advanced
                        : 0;
                    powerOn |= rbPowerAdvanced.Checked && cbPowerAlwaysOn.Checked
                        ? AlertLib.Commands.PowerMode.AlwaysOn
                        : 0;
                    powerOn |= rbPowerAdvanced.Checked && cbPowerBump.Checked
                        ? AlertLib.Commands.PowerMode.BumpDetect
                        : 0;
                    // A new cradle command object is created on the socket for this one write.
                    new CradleConnection(pdm.Socket).PowerMode = powerOn;
                }
                else
                {
                    // Models other than PDM2 take only on or off, which is why UpdatePDM disables
                    // the Advanced button for them. Checking Off writes false.
                    bool powerOn = rbPowerOn.Checked;
                    new CradleConnection(pdm.Socket).PowerActivated = powerOn;
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch
            {
                error = true;
                // Unsubscribe before the retry prompt, because a retry calls Save again and
                // resubscribes. The finally block skips its own removal for the same reason.
                pdm.PropertyChanged -= pdm_PropertyChanged;
                // A retry nests a new Save call inside this catch, so each failed attempt adds one
                // call level. The outer finally runs after the inner call returns.
                if (InfoDialog.Show(SaveErrorText, SaveErrorTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) == DialogResult.Retry)
                    Save();
                else
                {
                    // Choosing Cancel closes the dialog without undoing the writes that already
                    // succeeded.
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
            finally
            {
                // Only the success path still holds the subscription here; the catch has already
                // removed it.
                if (!error)
                    pdm.PropertyChanged -= pdm_PropertyChanged;
                btnCancel.Enabled = btnSave.Enabled = true;
                performingAction = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Used by the Cancel button and by every failure path, so the caller sees Cancel both when
        /// the user gives up and when the device fails.
        /// </summary>
        private void CloseDialog()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The button stays disabled for the whole attempt and, after a success, for a further
        /// delay.
        /// </summary>
        private void SynchronizeTime()
        {
            btnSynchronizeTime.Enabled = false;

            // One command object serves the minor set, the optional major set and the read-back of
            // the new device time.
            CurrentDateTime commandCurrentDateTime = new CurrentDateTime(pdm.Socket);

            timeSynchronized = false;

            performingAction = true;
            try
            {
                // A minor set is tried first. If the device refuses it, the user may force a major
                // set, which also clears the dose log, so the counters are rebuilt and logReset is
                // raised.
                if (commandCurrentDateTime.MinorSet(UTCDateTimeSerializer.SubtractDaylightChanges(DateTime.Now)).ResultCode != SetDateTimeResultCode.Ok)
                {
                    if (InfoDialog.Show(ForceTimeConfirmationText, ForceTimeConfirmationTitle, MessageBoxIcon.Question, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        commandCurrentDateTime.MajorSet(UTCDateTimeSerializer.SubtractDaylightChanges(DateTime.Now));
                        // InitializeAfterReset catches its own failures and reports them as a
                        // disconnect, so logReset and timeSynchronized are still set after it
                        // returns.
                        InitializeAfterReset();
                        logReset = true;
                        timeSynchronized = true;
                    }
                    else
                        timeSynchronized = false;
                }
                else
                    timeSynchronized = true;

                if (timeSynchronized)
                {
                    // The device time is read back as the new base for the ticking display.
                    startTime = commandCurrentDateTime.GetCurrent().DateTimeLocal;
                    // Restarts the tick count so the label shows the read-back time with no offset
                    // left over from earlier ticks.
                    timerTicks = 0;
                    lblCurrentTime.Text = startTime.ToString();
                }
            }
            catch
            {
                // Any failure, including one in the read-back, shows the error and closes the
                // dialog with Cancel, so the button is not enabled again.
                InfoDialog.Show(SyncTimeErrorText, SyncTimeErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                CloseDialog();
                return;
            }

            performingAction = false;
            // After success the button comes back only after a 2.5 s wait on a pool thread;
            // otherwise it is enabled at once.
            if (timeSynchronized)
                ThreadPool.QueueUserWorkItem(new WaitCallback(WaitAction), btnSynchronizeTime);
            else
                btnSynchronizeTime.Enabled = true;
        }

        /// <summary>
        /// Sleeps on a pool thread so the UI stays responsive; EnableControl marshals back to the
        /// UI thread.
        /// </summary>
        private void WaitAction(object state)
        {
            // Blocks only the pool thread, so the dialog keeps drawing and answering input during
            // the wait.
            Thread.Sleep(2500);
            EnableControl((Control)state);
        }

        /// <summary>
        /// A typed delegate lets BeginInvoke carry the control argument when the call is posted to
        /// the UI thread.
        /// </summary>
        private delegate void EnableControlDelegate(Control control);
        private void EnableControl(Control control)
        {
            // Called from the pool thread, it posts itself to the UI thread and returns at once;
            // the second call, on the UI thread, does the enabling.
            if (InvokeRequired)
                BeginInvoke(new EnableControlDelegate(EnableControl), control);
            else
                control.Enabled = true;
        }

        /// <summary>
        /// The button is disabled before the question, so a second click cannot start another reset
        /// while the first is running.
        /// </summary>
        private void ResetDoseHistory()
        {
            btnResetDoseHistory.Enabled = false;

            // Set before the question, so the flag covers both the prompt and the device command.
            performingAction = true;
            if (InfoDialog.Show(ResetConfirmationText, ResetConfirmationTitle, MessageBoxIcon.Question, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    Commands.DoseLog logCommand = new Commands.DoseLog(pdm.Socket);
                    // Clears every log and resets the HP10 dose, after which the trip counters and
                    // annual values must be rebuilt.
                    logCommand.ResetLog(ResetLogFlags.All, ResetDoseFlags.ResetHp10);
                    // Rebuilds trip and annual baselines from the cleared log and refreshes the
                    // dose labels when they are shown.
                    InitializeAfterReset();
                    logReset = true;
                }
                catch
                {
                    InfoDialog.Show(ResetLogErrorText, ResetLogErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // A failed reset closes the dialog with Cancel; logReset stays at the value it
                    // had before.
                    CloseDialog();
                    return;
                }
            }

            performingAction = false;
            // logReset may already be true from an earlier forced time sync, which also selects
            // the delayed re-enable.
            if (logReset)
                ThreadPool.QueueUserWorkItem(new WaitCallback(WaitAction), btnResetDoseHistory);
            else
                btnResetDoseHistory.Enabled = true;
        }

        /// <summary>
        /// The typed text is hashed on every keystroke. A match unlocks after a 500 ms pause on a
        /// pool thread so the check mark can be seen first.
        /// </summary>
        private void txtCurrentPassword_TextChanged(object sender, EventArgs e)
        {
            // The whole text is hashed and compared on each change, so there is no partial match.
            // Only the exact password hash unlocks.
            if (PasswordUtils.CalculateMD5(txtCurrentPassword.Text) == Password)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(SleepThreadMain));
                // The key names match the entries named in the image list setup.
                txtCurrentPassword.ImageKey = "CorrectPassword";
            }
            else
                txtCurrentPassword.ImageKey = "InvalidPassword";
        }

        /// <summary>
        /// Runs on a pool thread, so OnPasswordValidated sees InvokeRequired as true and posts
        /// itself to the UI thread.
        /// </summary>
        private void SleepThreadMain(object state)
        {
            Thread.Sleep(500);
            OnPasswordValidated(this, new EventArgs());
        }

        /// <summary>
        /// Runs on a pool thread first and re-posts itself to the UI thread before touching
        /// controls.
        /// </summary>
        private void OnPasswordValidated(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnPasswordValidated), sender, e);
                return;
            }

            btnSave.Enabled = true;
            // Tabs are rebuilt in this order: user info, then appearance unless in Zentevik mode,
            // then dosimeter, then dose in dose manager mode.
            uiTab.TabPages.Clear();
            uiTab.TabPages.Add(uiTabPageUserInfo);
            // Read at unlock time, so ticking the box after the password matched has no effect on
            // later dialogs.
            rememberPassword = cbRememberPassword.Checked;

            if (!ZentevikMode)
                uiTab.TabPages.Add(uiTabPageAppearance);
            uiTab.TabPages.Add(uiTabPageDosimeter);
            if (DoseManagerMode)
                uiTab.TabPages.Add(uiTabPageDose);
        }

        /// <summary>
        /// The three power buttons are kept exclusive by hand. Events for unchecking are ignored,
        /// so a handler's own changes do not recurse.
        /// </summary>
        private void rbPowerOn_CheckedChanged(object sender, EventArgs e)
        {
            // Returning on uncheck stops the chain. For example, checking On sets Off to false,
            // which raises Off's handler, and that handler returns at once.
            if (!rbPowerOn.Checked)
                return;
            rbPowerOff.Checked = false;
            rbPowerAdvanced.Checked = false;
            // The advanced options are hidden whenever On or Off is chosen; Save ignores those
            // boxes unless Advanced is checked.
            uiGroupBoxAdvanced.Visible = false;
        }

        private void rbPowerOff_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbPowerOff.Checked)
                return;
            rbPowerOn.Checked = false;
            rbPowerAdvanced.Checked = false;
            uiGroupBoxAdvanced.Visible = false;
        }

        private void rbPowerCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbPowerAdvanced.Checked)
                return;
            rbPowerOn.Checked = false;
            rbPowerOff.Checked = false;
            // Showing the group makes the always-on and bump options editable, and Save includes
            // them only while Advanced stays checked.
            uiGroupBoxAdvanced.Visible = true;
        }

        /// <summary>
        /// The clock counts ticks from startTime instead of asking the device. For example, a start
        /// of 12:00:00 after 90 one-second ticks shows 12:01:30, and a late tick delays the
        /// display.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(timer_Tick), sender, e);
                return;
            }

            // The count grows before it is added, so the first tick shows startTime plus one
            // second.
            timerTicks++;
            lblCurrentTime.Text = startTime.AddSeconds(timerTicks).ToString();
        }

        /// <summary>
        /// Show and Hide are kept exclusive by hand in the same way as the power buttons.
        /// </summary>
        private void rbBsShow_CheckedChanged(object sender, EventArgs e)
        {
            // Returns on uncheck, so clearing the other button does not bounce back into this
            // handler.
            if (!rbBsShow.Checked)
                return;

            rbBsHide.Checked = false;
        }

        private void rbBsHide_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbBsHide.Checked)
                return;

            rbBsShow.Checked = false;
        }

        /// <summary>
        /// The 40-byte limit equals the designer MaxLength, which TrimControl sets again on each
        /// edit.
        /// </summary>
        private void txtFullName_TextChanged(object sender, EventArgs e)
        {
            if (selfEdit)
                return;
            // Skipped while TrimControl is changing the text itself, so each typed change is
            // trimmed only once.
            TrimControl(txtFullName, 40);
        }

        private void txtShortName_TextChanged(object sender, EventArgs e)
        {
            if (selfEdit)
                return;
            // Same check as the full name, with a 16-byte limit.
            TrimControl(txtShortName, 16);
        }

        /// <summary>
        /// MaxLength counts characters, but the limit is in UTF-8 bytes, so characters are dropped
        /// from the end until the text fits. For example, nine two-byte letters (18 bytes) in the
        /// 16-byte short name are cut to eight.
        /// </summary>
        private static void TrimControl(Janus.Windows.GridEX.EditControls.EditBox editBox, int byteLength)
        {
            // For single-byte text the character and byte limits are the same, so MaxLength alone
            // is enough there; the loop handles multi-byte text.
            editBox.MaxLength = byteLength;
            // Removes one character per pass and measures again, so an 18-byte text made of
            // two-byte letters takes one pass to reach 16 bytes.
            while (Encoding.UTF8.GetByteCount(editBox.Text) > byteLength)
            {
                // Setting Text raises TextChanged again; selfEdit stops that re-entry, and the
                // caret is put back where it was.
                selfEdit = true;
                int valueToSelect = editBox.SelectionStart;
                editBox.Text = editBox.Text.Substring(0, editBox.Text.Length - 1);
                editBox.Select(valueToSelect, 0);
                selfEdit = false;
            }
        }

        /// <summary>
        /// The binding sources are cleared first, so a null PDM leaves the dialog empty.
        /// </summary>
        private void UpdatePDM()
        {
            // Reads the user info, device time, firmware, power mode, display flags, battery data
            // and colour in that order; any failure closes the dialog.
            try
            {
                // Cleared before the null check, so a second assignment never leaves the earlier
                // device's data bound.
                iUserInfoBindingSource.Clear();
                pDMInfoBindingSource.Clear();
                if (pdm == null)
                    return;
                PDMInfo pdmInfo = ((Info)pdm.Info).Dosimeter;
                // OnLoad and Save both read this object back through Current.
                iUserInfoBindingSource.Add(pdm.Info.User);
                pDMInfoBindingSource.Add(pdmInfo);

                CurrentDateTime commandCurrentDateTime = new CurrentDateTime(pdm.Socket);
                // Read once here; the timer then only counts seconds from this value.
                startTime = commandCurrentDateTime.GetCurrent().DateTimeLocal;
                timer.Enabled = true;
                timer.Start();
                lblCurrentTime.Text = startTime.ToString();

                // The main firmware version string is shown as returned.
                lblFirmwareVersion.Text = new FirmwareVersion(pdm.Socket).Main;

                if (pdm.IsPDM2)
                {
                    // Only PDM2 devices offer the Advanced mode, so the button is enabled here and
                    // disabled in the other branch.
                    rbPowerAdvanced.Enabled = true;
                    // Everything is cleared first so the CheckedChanged handlers below start from
                    // a known state before the device value is applied.
                    rbPowerOn.Checked = false;
                    rbPowerOff.Checked = false;
                    rbPowerAdvanced.Checked = false;
                    cbPowerBump.Checked = false;
                    cbPowerAlwaysOn.Checked = false;
                    // The Advanced bit wins, On is shown only without Advanced, and Off only when
                    // the whole value is 0. A value with only other bits set checks none of the
                    // three buttons.
                    var powerMode = new CradleConnection(pdm.Socket).PowerMode;
                    // For example, On | Advanced | BumpDetect checks Advanced and the bump box and
                    // leaves On, Off and always-on unchecked.
                    var isAdvanced = (powerMode & AlertLib.Commands.PowerMode.Advanced) != 0;
                    rbPowerAdvanced.Checked = isAdvanced;
                    rbPowerOn.Checked = !isAdvanced && (powerMode & AlertLib.Commands.PowerMode.On) != 0;
                    rbPowerOff.Checked = powerMode == 0;
                    cbPowerAlwaysOn.Checked = isAdvanced && (powerMode & AlertLib.Commands.PowerMode.AlwaysOn) != 0;
                    cbPowerBump.Checked = isAdvanced && (powerMode & AlertLib.Commands.PowerMode.BumpDetect) != 0;
                }
                else
                {
                    // A single on or off value sets exactly one of the two buttons.
                    var powerOn = new CradleConnection(pdm.Socket).PowerActivated;
                    rbPowerOn.Checked = powerOn;
                    rbPowerOff.Checked = !powerOn;
                    rbPowerAdvanced.Enabled = false;
                }

                // All bits of OnlineHidden must be set to count as hidden; Save writes either
                // Sievert or OnlineHidden as the whole value.
                bool isOnlineHidden = (((Info)pdm.Info).Dosimeter.DisplayFlags & DisplayFlags.OnlineHidden) == DisplayFlags.OnlineHidden;
                rbBsShow.Checked = !isOnlineHidden;
                rbBsHide.Checked = isOnlineHidden;

                // The energy counters and the battery-low status bit come from two separate
                // command objects and feed the battery display.
                EnergyCounters ec = new Energy(pdm.Socket) { PDM = pdm }.EnergyCounters;
                batteryStatus.EnergyCounters = ec;
                batteryStatus.LowBattWarning = (new RadioModuleConnection(pdm.Socket) { PDM = pdm }.ConnectionStatus.StatusFlags & PDMStatusFlags.BatteryLow) == PDMStatusFlags.BatteryLow;

                if (pdmInfo.Pattern == 1)
                    if (pdmInfo.Image > 1 && pdmInfo.Image < ColorEntries.Length)
                    {
                        // Image holds a one-based palette position, hence the - 1.
                        pdmInfo.ColorA = ColorEntries[pdmInfo.Image - 1].Color;
                        // The button shows the localized name of the matching palette entry.
                        this.uiColorButton.Text = ColorEntries[pdmInfo.Image - 1].ColorName;
                    }

                // A "no colour" encoding is shown as Transparent. Reserved 0 with any other colour
                // is a custom colour from the colour dialog.
                if (IsInvalidColor(pdmInfo.ColorAReserved, pdmInfo.ColorA))
                {
                    pdmInfo.ColorA = Color.Transparent;
                    this.uiColorButton.Text = NoColorText;
                }
                else if (pdmInfo.ColorAReserved == 0)
                    this.uiColorButton.Text = OtherColorText;

                if (DoseManagerMode)
                {
                    Info info = (Info)pdm.Info;
                    DebugPDM.MiscSettings miscSettings = info.MiscSettings;
                    var dose = PDM.Dose.Current[PAL.RadiationType.Hp10];
                    AlertLib.Commands.PDMTime rtcPDMTime = new CurrentDateTime(pdm.Socket) { PDM = pdm }.GetCurrent();
                    // The current HP10 dose is the single input from which the yearly, total and
                    // trip labels are computed.
                    UpdateDoseInfo(pdmInfo, dose.Value);
                }
            }
            catch
            {
                // A failed read closes the dialog with Cancel, so the caller never sees a partly
                // loaded dialog.
                CloseDialog();
            }
        }

        /// <summary>
        /// A trip counter stores the current time and HP10 dose as its baseline; its reading is the
        /// current dose minus that baseline.
        /// </summary>
        private void InitializeTripCounter(int index)
        {
            try
            {
                LoggerCurrentDose logCurrent = this.pdm.LoggerData.CurrentDose;
                PDMTime pdmTime = new CurrentDateTime(pdm.Socket).GetCurrent();

                PDMInfo pdmInfo = ((Info)pdm.Info).Dosimeter;
                // The device time, not the PC clock, becomes the trip start shown in the since
                // label.
                pdmInfo.TripCounters[index].Time = pdmTime.DateTime;
                pdmInfo.TripCounters[index].Dose = logCurrent.HP10Dose;
                // Written before the labels change, so the labels show the new baseline only after
                // the device has accepted it.
                pdmInfo.Write();

                // This also copies the new baseline into the bound copy, so a later Save does not
                // write back the old one.
                this.UpdateTripCounters(pdmInfo, logCurrent.HP10Dose);

                tripReset = true;
            }
            catch
            {
                // A failed rebase closes the dialog with Cancel and leaves tripReset unchanged.
                CloseDialog();
            }
        }

        private void UpdateTripCounters(PDMInfo info, double currentDose)
        {
            // The since labels use LocalTime, while Time holds the value that is written to the
            // device.
            lblTripDose1Since.Text = String.Format("{0}", info.TripCounters[0].LocalTime);
            lblTripDose2Since.Text = String.Format("{0}", info.TripCounters[1].LocalTime);

            // For example, a current dose of 3.2 with a baseline of 1.5 shows 1.7.
            lblTrip1.Text = new DoseValue(currentDose - info.TripCounters[0].Dose).ToString();
            lblTrip2.Text = new DoseValue(currentDose - info.TripCounters[1].Dose).ToString();

            PDMInfo pdmInfo = this.pDMInfoBindingSource.Current as PDMInfo;
            pdmInfo.TripCounters[0].Time = info.TripCounters[0].Time;
            pdmInfo.TripCounters[0].Dose = info.TripCounters[0].Dose;

            pdmInfo.TripCounters[1].Time = info.TripCounters[1].Time;
            pdmInfo.TripCounters[1].Dose = info.TripCounters[1].Dose;
        }

        /// <summary>
        /// The yearly value is the current dose minus AnnualStartDose; the total label shows the
        /// current dose itself.
        /// </summary>
        private void UpdateDoseInfo(PDMInfo pdmInfo, double currentDose)
        {
            lblYearlyDose.Text = new DoseValue(currentDose - pdmInfo.AnnualStartDose).ToString();
            lblTotalDose.Text = new DoseValue(currentDose).ToString();

            // Truncated to a whole percent. For example, a current dose of 1.8, an annual start of
            // 0.3 and an allowed dose of 5 give 1.5 * 100 / 5 = 30%. A zero limit skips the
            // division.
            if (pdmInfo.AnnualAllowedDose != 0)
                lblYearlyPercent.Text = String.Format("{0}%", (int)((currentDose - pdmInfo.AnnualStartDose) * 100 / pdmInfo.AnnualAllowedDose));
            else
                lblYearlyPercent.Text = "0 %";
            {
                // The first log header's local start time is taken as the start of the whole log.
                DateTime logStart = ((RealPDM.Dose)pdm.Dose).LogHeaders[0].StartTimeLocal;
                // The annual period is shown from whichever is later, the log start or the annual
                // update time.
                DateTime annual = logStart > pdmInfo.AnnualUpdateYearLocal ? logStart : pdmInfo.AnnualUpdateYearLocal;
                lblAccumulatedPersonalDoseSince.Text = String.Format("{0}", annual);
                lblTotalPersonalTripDoseSince.Text = String.Format("{0}", logStart);
            }

            // The trip labels are refreshed with the same current dose, so every label on the dose
            // tab reflects one reading.
            UpdateTripCounters(pdmInfo, currentDose);
        }

        /// <summary>
        /// Dose and log headers must come from the device, so the cache is emptied and bypassed
        /// until the new values are read. Both trip counters restart at the log start with zero
        /// dose.
        /// </summary>
        private void InitializeAfterReset()
        {
            try
            {
                // The cache is emptied first so the reads below come from the device and not from
                // values stored before the reset.
                pdm.ResetCache();
                // The previous cache setting is kept so it can be restored once the new values are
                // read.
                bool cacheEnabled = pdm.EnableCache;
                pdm.EnableCache = false;
                // The non-local start time is stored in the counters; the labels show the local
                // forms of these times.
                DateTime resetTime = ((RealPDM.Dose)pdm.Dose).LogHeaders[0].StartTime;

                PDMInfo info = ((Info)this.pdm.Info).Dosimeter;
                LoggerCurrentDose logCurrent = this.pdm.LoggerData.CurrentDose;

                // Both trips restart at the log start with zero dose. For example, a current dose
                // of 0.4 then shows 0.4 on both trip labels.
                info.TripCounters[0].Time = info.TripCounters[1].Time = resetTime;
                info.TripCounters[0].Dose = info.TripCounters[1].Dose = 0d;

                info.AnnualStartDose = 0d;
                // The annual period restarts at the same moment as the log, so the yearly dose
                // equals the current dose.
                info.AnnualUpdateYear = resetTime;

                // The reset baseline is written to the device first. The unsaved edits from the
                // bound copy are copied only afterwards, so they stay in memory until Save.
                info.Write();

                PDMInfo pdmInfo = (PDMInfo)this.pDMInfoBindingSource.Current;
                info.AnnualAllowedDose = pdmInfo.AnnualAllowedDose;
                info.ColorA = pdmInfo.ColorA;
                info.ColorAReserved = pdmInfo.ColorAReserved;
                info.DisplayFlags = pdmInfo.DisplayFlags;
                info.Image = pdmInfo.Image;
                info.Pattern = pdmInfo.Pattern;

                // The bound object is replaced by the one holding the reset baselines plus the
                // user's edits, so a later Save writes both.
                this.pDMInfoBindingSource.Clear();
                this.pDMInfoBindingSource.Add(info);

                pdm.EnableCache = cacheEnabled;

                if (DoseManagerMode)
                    UpdateDoseInfo(info, logCurrent.HP10Dose);
            }
            catch
            {
                // Any failure here is reported as a disconnect, which pdm_PropertyChanged can turn
                // into an exception.
                pdm.State = AlertLib.PAL.PDMState.Disconnected;
            }
        }

        /// <summary>
        /// Only the minus key is blocked; a negative value could still reach the spinner by other
        /// means, such as pasting.
        /// </summary>
        private void numericUpDown1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Blocks typing a minus sign so a negative limit cannot be entered.
            if (e.KeyChar == '-')
                e.Handled = true;
        }

        /// <summary>
        /// Moving the form closes both combo drop-downs at once.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);
            // Closes any open drop-down list so it is not left behind at the old position.
            cbFunction.DroppedDown = cbPosition.DroppedDown = false;
        }

        /// <summary>
        /// Cancel closes at once; edits not yet saved are dropped, while immediate actions already
        /// done stay done.
        /// </summary>
        private void janusButtonFilterCancel_ButtonPushed(object sender, EventArgs e)
        {
            CloseDialog();
        }

        private void janusButtonFilterSave_ButtonPushed(object sender, EventArgs e)
        {
            // Also reached through the form closer's accept event and through Enter in KeyUp.
            Save();
        }

        private void janusButtonFilterSynchTime_ButtonPushed(object sender, EventArgs e)
        {
            // Runs the minor-then-major time set on the UI thread, so the dialog waits for the
            // device.
            SynchronizeTime();
        }

        private void janusButtonFilterResetDose_ButtonPushed(object sender, EventArgs e)
        {
            ResetDoseHistory();
        }

        private void janusButtonFilterResetTrip1_ButtonPushed(object sender, EventArgs e)
        {
            // Rebases trip counter 0; index 1 is handled by the next handler.
            InitializeTripCounter(0);
        }

        private void janusButtonFilterResetTrip2_ButtonPushed(object sender, EventArgs e)
        {
            InitializeTripCounter(1);
        }

        /// <summary>
        /// Enter and Escape act only while the matching button is enabled, so a locked dialog
        /// cannot be saved from the keyboard.
        /// </summary>
        private void PDMSettings_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && btnSave.Enabled)
            {
                this.janusButtonFilterSave.PushButton();
            }
            else if (e.KeyCode == Keys.Escape && btnCancel.Enabled)
            {
                this.janusButtonFilterCancel.PushButton();
            }
        }

        /// <summary>
        /// The colour dialog opens fully expanded and starts at the picker's current colour.
        /// </summary>
        private void uiColorButton1_ColorPicker_MoreColorsButtonClick_1(object sender, EventArgs e)
        {
            UIColorPicker colorPicker = sender as UIColorPicker;
            colorDialog.Color = colorPicker.SelectedColor;

            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                Color color = colorDialog.Color;
                // IsInvalidColor treats pure black and pure white as "no colour" markers, so a
                // chosen custom colour is moved one step off them. That keeps it from reading back
                // as no colour.
                if (color.R == 0 && color.G == 0 && color.B == 0)
                    color = Color.FromArgb(1, 1, 1);
                else if (color.R == 255 && color.G == 255 && color.B == 255)
                    color = Color.FromArgb(254, 254, 254);
                colorPicker.SelectedColor = color;
                // The colour button shows the plain other-colour name, without the ellipsis used
                // on the picker button.
                this.uiColorButton.Text = otherColorText;
                (pDMInfoBindingSource.Current as PDMInfo).ColorAReserved = 0;
            }
        }

        /// <summary>
        /// Returns true for the two "no colour" encodings: reserved 0 with black, or reserved 255
        /// with white. Alpha is ignored, so Transparent counts as white.
        /// </summary>
        private bool IsInvalidColor(byte reserved, Color color)
        {
            return (reserved == 0 && color.R == 0 && color.G == 0 && color.B == 0)
                || (reserved == 255 && color.R == 255 && color.G == 255 && color.B == 255);
        }

        /// <summary>
        /// Marks the choice as no colour with reserved 255; a white or Transparent ColorA then
        /// reads back as no colour on the next load.
        /// </summary>
        private void uiColorButton_AutomaticButtonClick(object sender, EventArgs e)
        {
            this.uiColorButton.Text = NoColorText;
            (pDMInfoBindingSource.Current as PDMInfo).ColorAReserved = 255;
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposing components also disposes the timer, so no tick runs after the dialog is gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates every control and wires its events, bindings and layout. All five tab pages are
        /// added to uiTab, and the constructor and OnLoad trim them later. The colour button binds
        /// SelectedColor to ColorA and the spinner binds Value to AnnualAllowedDoseScaled, both on
        /// property change, while the name boxes bind to FullName and ShortName. The image list
        /// keys match the password icons, the timer interval is 1000 ms, each button filter routes
        /// to one action, and btnSave is the form's AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDMSettings));
            AlertLib.Commands.EnergyCounters energyCounters = new AlertLib.Commands.EnergyCounters();
            this.uiTab = new Janus.Windows.UI.Tab.UITab();
            this.uiColorButton = new Janus.Windows.EditControls.UIColorButton();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cbFunction = new Janus.Windows.EditControls.UIComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbPosition = new Janus.Windows.EditControls.UIComboBox();
            this.txtShortName = new Janus.Windows.GridEX.EditControls.EditBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFullName = new Janus.Windows.GridEX.EditControls.EditBox();
            this.uiGroupBoxAdvanced = new Janus.Windows.EditControls.UIGroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.cbPowerAlwaysOn = new Janus.Windows.EditControls.UICheckBox();
            this.cbPowerBump = new Janus.Windows.EditControls.UICheckBox();
            this.uiGroupBox6 = new Janus.Windows.EditControls.UIGroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.rbBsHide = new Janus.Windows.EditControls.UIRadioButton();
            this.rbBsShow = new Janus.Windows.EditControls.UIRadioButton();
            this.uiGroupBox4 = new Janus.Windows.EditControls.UIGroupBox();
            this.btnResetDoseHistory = new Janus.Windows.EditControls.UIButton();
            this.uiGroupBox3 = new Janus.Windows.EditControls.UIGroupBox();
            this.lblFirmwareVersion = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.uiGroupBox2 = new Janus.Windows.EditControls.UIGroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.rbPowerOn = new Janus.Windows.EditControls.UIRadioButton();
            this.rbPowerOff = new Janus.Windows.EditControls.UIRadioButton();
            this.rbPowerAdvanced = new Janus.Windows.EditControls.UIRadioButton();
            this.uiGroupBox1 = new Janus.Windows.EditControls.UIGroupBox();
            this.lblCurrentTime = new System.Windows.Forms.Label();
            this.btnSynchronizeTime = new Janus.Windows.EditControls.UIButton();
            this.uiGroupBox5 = new Janus.Windows.EditControls.UIGroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cbRememberPassword = new Janus.Windows.EditControls.UICheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtCurrentPassword = new Janus.Windows.GridEX.EditControls.EditBox();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.uiGroupBox7 = new Janus.Windows.EditControls.UIGroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.lblYearlyMax = new System.Windows.Forms.Label();
            this.lblYearlyPercent = new System.Windows.Forms.Label();
            this.lblAcummulatedPersonalDose = new System.Windows.Forms.Label();
            this.lblTotalPersonalTripDose = new System.Windows.Forms.Label();
            this.lblTripDose2Since = new System.Windows.Forms.Label();
            this.lblAccumulatedPersonalDoseSince = new System.Windows.Forms.Label();
            this.lblTrip1 = new System.Windows.Forms.Label();
            this.lblTripDose1Since = new System.Windows.Forms.Label();
            this.lblTripDose2 = new System.Windows.Forms.Label();
            this.lblYearlyDose = new System.Windows.Forms.Label();
            this.lblTripDose1 = new System.Windows.Forms.Label();
            this.lblTrip2 = new System.Windows.Forms.Label();
            this.btnResetTrip1 = new Janus.Windows.EditControls.UIButton();
            this.btnResetTrip2 = new Janus.Windows.EditControls.UIButton();
            this.lblTotalPersonalTripDoseSince = new System.Windows.Forms.Label();
            this.lblTotalDose = new System.Windows.Forms.Label();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.officeFormAdorner = new Janus.Windows.Ribbon.OfficeFormAdorner(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.btnSave = new Janus.Windows.EditControls.UIButton();
            this.btnCancel = new Janus.Windows.EditControls.UIButton();
            this.janusButtonFilterCancel = new VelroRia.Controls.JanusButtonFilter(this.components);
            this.janusButtonFilterSave = new VelroRia.Controls.JanusButtonFilter(this.components);
            this.janusButtonFilterSynchTime = new VelroRia.Controls.JanusButtonFilter(this.components);
            this.janusButtonFilterResetDose = new VelroRia.Controls.JanusButtonFilter(this.components);
            this.janusButtonFilterResetTrip1 = new VelroRia.Controls.JanusButtonFilter(this.components);
            this.janusButtonFilterResetTrip2 = new VelroRia.Controls.JanusButtonFilter(this.components);
            this.janusFormCloser = new VelroRia.Controls.JanusFormCloser(this.components);
            this.uiTabPageUserInfo = new Janus.Windows.UI.Tab.UITabPage();
            this.uiTabPageDosimeter = new Janus.Windows.UI.Tab.UITabPage();
            this.uiTabPageAppearance = new Janus.Windows.UI.Tab.UITabPage();
            this.uiTabPageLocked = new Janus.Windows.UI.Tab.UITabPage();
            this.uiTabPageDose = new Janus.Windows.UI.Tab.UITabPage();
            this.pDMInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.iUserInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.batteryStatus = new AlertLib.Ctrls.BatteryStatus(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.uiTab)).BeginInit();
            this.uiTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBoxAdvanced)).BeginInit();
            this.uiGroupBoxAdvanced.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox6)).BeginInit();
            this.uiGroupBox6.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox4)).BeginInit();
            this.uiGroupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox3)).BeginInit();
            this.uiGroupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox2)).BeginInit();
            this.uiGroupBox2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).BeginInit();
            this.uiGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox5)).BeginInit();
            this.uiGroupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox7)).BeginInit();
            this.uiGroupBox7.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.officeFormAdorner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.janusFormCloser)).BeginInit();
            this.uiTabPageUserInfo.SuspendLayout();
            this.uiTabPageDosimeter.SuspendLayout();
            this.uiTabPageLocked.SuspendLayout();
            this.uiTabPageDose.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pDMInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iUserInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.batteryStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // uiTab
            // 
            this.uiTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTab.FirstTabOffset = 12;
            this.uiTab.ImageSize = new System.Drawing.Size(32, 32);
            this.uiTab.ItemSize = new System.Drawing.Size(115, 50);
            this.uiTab.Location = new System.Drawing.Point(0, 0);
            this.uiTab.Name = "uiTab";
            this.uiTab.Size = new System.Drawing.Size(730, 625);
            this.uiTab.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.uiTab.TabIndex = 0;
            this.uiTab.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
            this.uiTabPageUserInfo,
            this.uiTabPageDosimeter,
            this.uiTabPageAppearance,
            this.uiTabPageLocked,
            this.uiTabPageDose});
            this.uiTab.TabStripAlignment = Janus.Windows.UI.Tab.TabStripAlignment.Left;
            this.uiTab.TabStripOffset = 8;
            this.uiTab.TextOrientation = Janus.Windows.UI.Tab.TextOrientation.Rotate270;
            this.uiTab.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Office2010;
            // 
            // uiColorButton
            // 
            this.uiColorButton.ColorPicker.AutomaticButtonText = "No Color";
            this.uiColorButton.ColorPicker.AutomaticColor = System.Drawing.Color.Transparent;
            this.uiColorButton.ColorPicker.BorderStyle = Janus.Windows.UI.BorderStyle.None;
            this.uiColorButton.ColorPicker.Location = new System.Drawing.Point(0, 0);
            this.uiColorButton.ColorPicker.MoreColorsButtonText = "Other Color...";
            this.uiColorButton.ColorPicker.Name = "";
            this.uiColorButton.ColorPicker.Size = new System.Drawing.Size(100, 100);
            this.uiColorButton.ColorPicker.TabIndex = 0;
            this.uiColorButton.ColorPicker.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.uiColorButton.ColorPicker.MoreColorsButtonClick += new System.EventHandler(this.uiColorButton1_ColorPicker_MoreColorsButtonClick_1);
            this.uiColorButton.DataBindings.Add(new System.Windows.Forms.Binding("SelectedColor", this.pDMInfoBindingSource, "ColorA", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.uiColorButton.EmptyColorText = "Not set";
            this.uiColorButton.Location = new System.Drawing.Point(12, 219);
            this.uiColorButton.Name = "uiColorButton";
            this.uiColorButton.SelectedColor = System.Drawing.Color.Transparent;
            this.uiColorButton.Size = new System.Drawing.Size(162, 30);
            this.uiColorButton.TabIndex = 17;
            this.uiColorButton.Text = "Not set";
            this.uiColorButton.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.uiColorButton.AutomaticButtonClick += new System.EventHandler(this.uiColorButton_AutomaticButtonClick);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.pDMInfoBindingSource, "AnnualAllowedDoseScaled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.numericUpDown1.DecimalPlaces = 2;
            this.numericUpDown1.Location = new System.Drawing.Point(12, 276);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(80, 20);
            this.numericUpDown1.TabIndex = 14;
            this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDown1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDown1_KeyPress);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(4, 200);
            this.label6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(31, 13);
            this.label6.TabIndex = 8;
            this.label6.Tag = "DisplayedColor";
            this.label6.Text = "Color";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(4, 257);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(127, 13);
            this.label4.TabIndex = 10;
            this.label4.Tag = "AnnualDose";
            this.label4.Text = "Annual dose limit (in mSv)";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(4, 153);
            this.label7.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 13);
            this.label7.TabIndex = 6;
            this.label7.Tag = "WearerFunction";
            this.label7.Text = "User Type";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbFunction
            // 
            this.cbFunction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFunction.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.cbFunction.Location = new System.Drawing.Point(12, 172);
            this.cbFunction.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.cbFunction.Name = "cbFunction";
            this.cbFunction.Size = new System.Drawing.Size(576, 20);
            this.cbFunction.TabIndex = 7;
            this.cbFunction.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(4, 106);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 13);
            this.label3.TabIndex = 4;
            this.label3.Tag = "DosimeterPosition";
            this.label3.Text = "Position On Body";
            // 
            // cbPosition
            // 
            this.cbPosition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPosition.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.cbPosition.Location = new System.Drawing.Point(12, 125);
            this.cbPosition.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.cbPosition.Name = "cbPosition";
            this.cbPosition.Size = new System.Drawing.Size(576, 20);
            this.cbPosition.TabIndex = 5;
            this.cbPosition.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // txtShortName
            // 
            this.txtShortName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtShortName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.iUserInfoBindingSource, "ShortName", true));
            this.txtShortName.Location = new System.Drawing.Point(12, 78);
            this.txtShortName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.txtShortName.MaxLength = 16;
            this.txtShortName.Name = "txtShortName";
            this.txtShortName.Size = new System.Drawing.Size(576, 20);
            this.txtShortName.TabIndex = 3;
            this.txtShortName.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2010;
            this.txtShortName.TextChanged += new System.EventHandler(this.txtShortName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(4, 59);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 2;
            this.label2.Tag = "ShortName";
            this.label2.Text = "Display Name";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(4, 12);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "FullName";
            this.label1.Text = "Full Name";
            // 
            // txtFullName
            // 
            this.txtFullName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFullName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.iUserInfoBindingSource, "FullName", true));
            this.txtFullName.Location = new System.Drawing.Point(12, 31);
            this.txtFullName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.txtFullName.MaxLength = 40;
            this.txtFullName.Name = "txtFullName";
            this.txtFullName.Size = new System.Drawing.Size(576, 20);
            this.txtFullName.TabIndex = 1;
            this.txtFullName.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2010;
            this.txtFullName.TextChanged += new System.EventHandler(this.txtFullName_TextChanged);
            // 
            // uiGroupBoxAdvanced
            // 
            this.uiGroupBoxAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBoxAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBoxAdvanced.Controls.Add(this.tableLayoutPanel5);
            this.uiGroupBoxAdvanced.Image = ((System.Drawing.Image)(resources.GetObject("uiGroupBoxAdvanced.Image")));
            this.uiGroupBoxAdvanced.Location = new System.Drawing.Point(7, 221);
            this.uiGroupBoxAdvanced.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.uiGroupBoxAdvanced.Name = "uiGroupBoxAdvanced";
            this.uiGroupBoxAdvanced.Size = new System.Drawing.Size(515, 85);
            this.uiGroupBoxAdvanced.TabIndex = 3;
            this.uiGroupBoxAdvanced.Tag = "PowerModeAdvanced";
            this.uiGroupBoxAdvanced.Text = "Custom";
            this.uiGroupBoxAdvanced.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Controls.Add(this.cbPowerAlwaysOn, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.cbPowerBump, 0, 1);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 18);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(509, 64);
            this.tableLayoutPanel5.TabIndex = 1;
            // 
            // cbPowerAlwaysOn
            // 
            this.cbPowerAlwaysOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbPowerAlwaysOn.Location = new System.Drawing.Point(3, 3);
            this.cbPowerAlwaysOn.Name = "cbPowerAlwaysOn";
            this.cbPowerAlwaysOn.Size = new System.Drawing.Size(503, 26);
            this.cbPowerAlwaysOn.TabIndex = 0;
            this.cbPowerAlwaysOn.Tag = "PowerModeAlwaysOn";
            this.cbPowerAlwaysOn.Text = "Always on, even when in rack. May increase battery consumption.";
            // 
            // cbPowerBump
            // 
            this.cbPowerBump.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbPowerBump.Location = new System.Drawing.Point(3, 35);
            this.cbPowerBump.Name = "cbPowerBump";
            this.cbPowerBump.Size = new System.Drawing.Size(503, 26);
            this.cbPowerBump.TabIndex = 1;
            this.cbPowerBump.Tag = "PowerModeBump";
            this.cbPowerBump.Text = "Suppress false reading caused by mechanical shock or vibration. May increase batt" +
                "ery consumption.";
            // 
            // uiGroupBox6
            // 
            this.uiGroupBox6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox6.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox6.Controls.Add(this.tableLayoutPanel2);
            this.uiGroupBox6.Image = ((System.Drawing.Image)(resources.GetObject("uiGroupBox6.Image")));
            this.uiGroupBox6.Location = new System.Drawing.Point(7, 103);
            this.uiGroupBox6.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.uiGroupBox6.Name = "uiGroupBox6";
            this.uiGroupBox6.Size = new System.Drawing.Size(515, 48);
            this.uiGroupBox6.TabIndex = 1;
            this.uiGroupBox6.Tag = "BaseStationVisible";
            this.uiGroupBox6.Text = "Base Station Mode";
            this.uiGroupBox6.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.rbBsHide, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.rbBsShow, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 18);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(509, 27);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // rbBsHide
            // 
            this.rbBsHide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbBsHide.Location = new System.Drawing.Point(257, 3);
            this.rbBsHide.Name = "rbBsHide";
            this.rbBsHide.Size = new System.Drawing.Size(249, 21);
            this.rbBsHide.TabIndex = 1;
            this.rbBsHide.Tag = "BaseStationModeHide";
            this.rbBsHide.Text = "Hide";
            this.rbBsHide.CheckedChanged += new System.EventHandler(this.rbBsHide_CheckedChanged);
            // 
            // rbBsShow
            // 
            this.rbBsShow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbBsShow.Location = new System.Drawing.Point(3, 3);
            this.rbBsShow.Name = "rbBsShow";
            this.rbBsShow.Size = new System.Drawing.Size(248, 21);
            this.rbBsShow.TabIndex = 0;
            this.rbBsShow.Tag = "BaseStationModeShow";
            this.rbBsShow.Text = "Show";
            this.rbBsShow.CheckedChanged += new System.EventHandler(this.rbBsShow_CheckedChanged);
            // 
            // uiGroupBox4
            // 
            this.uiGroupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox4.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox4.Controls.Add(this.btnResetDoseHistory);
            this.uiGroupBox4.Image = ((System.Drawing.Image)(resources.GetObject("uiGroupBox4.Image")));
            this.uiGroupBox4.Location = new System.Drawing.Point(7, 317);
            this.uiGroupBox4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.uiGroupBox4.Name = "uiGroupBox4";
            this.uiGroupBox4.Size = new System.Drawing.Size(515, 64);
            this.uiGroupBox4.TabIndex = 3;
            this.uiGroupBox4.Tag = "DoseHistory";
            this.uiGroupBox4.Text = "Dose History";
            this.uiGroupBox4.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // btnResetDoseHistory
            // 
            this.btnResetDoseHistory.HighlightActiveButton = false;
            this.btnResetDoseHistory.Image = ((System.Drawing.Image)(resources.GetObject("btnResetDoseHistory.Image")));
            this.btnResetDoseHistory.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            this.btnResetDoseHistory.ImageSize = new System.Drawing.Size(22, 22);
            this.btnResetDoseHistory.ImageVerticalAlignment = Janus.Windows.EditControls.ImageVerticalAlignment.Top;
            this.btnResetDoseHistory.Location = new System.Drawing.Point(10, 21);
            this.btnResetDoseHistory.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.btnResetDoseHistory.Name = "btnResetDoseHistory";
            this.btnResetDoseHistory.Size = new System.Drawing.Size(150, 36);
            this.btnResetDoseHistory.TabIndex = 0;
            this.btnResetDoseHistory.Tag = "ResetDoseHistory";
            this.btnResetDoseHistory.Text = "Reset Dose History";
            this.btnResetDoseHistory.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // uiGroupBox3
            // 
            this.uiGroupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox3.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox3.Controls.Add(this.batteryStatus);
            this.uiGroupBox3.Controls.Add(this.lblFirmwareVersion);
            this.uiGroupBox3.Controls.Add(this.label11);
            this.uiGroupBox3.Controls.Add(this.label5);
            this.uiGroupBox3.Location = new System.Drawing.Point(7, 476);
            this.uiGroupBox3.Name = "uiGroupBox3";
            this.uiGroupBox3.Size = new System.Drawing.Size(515, 76);
            this.uiGroupBox3.TabIndex = 4;
            this.uiGroupBox3.Tag = "TechnicalInfo";
            this.uiGroupBox3.Text = "Technical Info";
            this.uiGroupBox3.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // lblFirmwareVersion
            // 
            this.lblFirmwareVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFirmwareVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFirmwareVersion.Location = new System.Drawing.Point(320, 47);
            this.lblFirmwareVersion.Name = "lblFirmwareVersion";
            this.lblFirmwareVersion.Size = new System.Drawing.Size(189, 13);
            this.lblFirmwareVersion.TabIndex = 2;
            this.lblFirmwareVersion.Text = "[VERSION]";
            this.lblFirmwareVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 47);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(87, 13);
            this.label11.TabIndex = 1;
            this.label11.Tag = "FirmwareVersion";
            this.label11.Text = "Firmware Version";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 13);
            this.label5.TabIndex = 0;
            this.label5.Tag = "BatteryStatus";
            this.label5.Text = "Battery Status";
            // 
            // uiGroupBox2
            // 
            this.uiGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox2.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox2.Controls.Add(this.tableLayoutPanel1);
            this.uiGroupBox2.Image = ((System.Drawing.Image)(resources.GetObject("uiGroupBox2.Image")));
            this.uiGroupBox2.Location = new System.Drawing.Point(7, 162);
            this.uiGroupBox2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.uiGroupBox2.Name = "uiGroupBox2";
            this.uiGroupBox2.Size = new System.Drawing.Size(515, 48);
            this.uiGroupBox2.TabIndex = 2;
            this.uiGroupBox2.Tag = "PowerMode";
            this.uiGroupBox2.Text = "Power Mode";
            this.uiGroupBox2.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.rbPowerOn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rbPowerOff, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.rbPowerAdvanced, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 18);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(509, 27);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // rbPowerOn
            // 
            this.rbPowerOn.AutoSize = true;
            this.rbPowerOn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbPowerOn.Location = new System.Drawing.Point(3, 3);
            this.rbPowerOn.Name = "rbPowerOn";
            this.rbPowerOn.Size = new System.Drawing.Size(163, 21);
            this.rbPowerOn.TabIndex = 0;
            this.rbPowerOn.Tag = "PowerModeOn";
            this.rbPowerOn.Text = "On";
            this.rbPowerOn.CheckedChanged += new System.EventHandler(this.rbPowerOn_CheckedChanged);
            // 
            // rbPowerOff
            // 
            this.rbPowerOff.AutoSize = true;
            this.rbPowerOff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbPowerOff.Location = new System.Drawing.Point(172, 3);
            this.rbPowerOff.Name = "rbPowerOff";
            this.rbPowerOff.Size = new System.Drawing.Size(163, 21);
            this.rbPowerOff.TabIndex = 1;
            this.rbPowerOff.Tag = "PowerModeOff";
            this.rbPowerOff.Text = "Off";
            this.rbPowerOff.CheckedChanged += new System.EventHandler(this.rbPowerOff_CheckedChanged);
            // 
            // rbPowerAdvanced
            // 
            this.rbPowerAdvanced.AutoSize = true;
            this.rbPowerAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbPowerAdvanced.Location = new System.Drawing.Point(341, 3);
            this.rbPowerAdvanced.Name = "rbPowerAdvanced";
            this.rbPowerAdvanced.Size = new System.Drawing.Size(165, 21);
            this.rbPowerAdvanced.TabIndex = 2;
            this.rbPowerAdvanced.Tag = "PowerModeAdvanced";
            this.rbPowerAdvanced.Text = "Advanced";
            this.rbPowerAdvanced.CheckedChanged += new System.EventHandler(this.rbPowerCustom_CheckedChanged);
            // 
            // uiGroupBox1
            // 
            this.uiGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox1.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox1.Controls.Add(this.lblCurrentTime);
            this.uiGroupBox1.Controls.Add(this.btnSynchronizeTime);
            this.uiGroupBox1.Image = ((System.Drawing.Image)(resources.GetObject("uiGroupBox1.Image")));
            this.uiGroupBox1.Location = new System.Drawing.Point(7, 3);
            this.uiGroupBox1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.uiGroupBox1.Name = "uiGroupBox1";
            this.uiGroupBox1.Size = new System.Drawing.Size(515, 89);
            this.uiGroupBox1.TabIndex = 0;
            this.uiGroupBox1.Tag = "CurrentDateTime";
            this.uiGroupBox1.Text = "Dosimeter Time";
            this.uiGroupBox1.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // lblCurrentTime
            // 
            this.lblCurrentTime.AutoSize = true;
            this.lblCurrentTime.BackColor = System.Drawing.Color.Transparent;
            this.lblCurrentTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentTime.Location = new System.Drawing.Point(10, 21);
            this.lblCurrentTime.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.lblCurrentTime.Name = "lblCurrentTime";
            this.lblCurrentTime.Size = new System.Drawing.Size(45, 13);
            this.lblCurrentTime.TabIndex = 0;
            this.lblCurrentTime.Text = "[TIME]";
            // 
            // btnSynchronizeTime
            // 
            this.btnSynchronizeTime.HighlightActiveButton = false;
            this.btnSynchronizeTime.Image = ((System.Drawing.Image)(resources.GetObject("btnSynchronizeTime.Image")));
            this.btnSynchronizeTime.ImageHorizontalAlignment = Janus.Windows.EditControls.ImageHorizontalAlignment.Center;
            this.btnSynchronizeTime.ImageSize = new System.Drawing.Size(22, 22);
            this.btnSynchronizeTime.ImageVerticalAlignment = Janus.Windows.EditControls.ImageVerticalAlignment.Top;
            this.btnSynchronizeTime.Location = new System.Drawing.Point(6, 42);
            this.btnSynchronizeTime.Margin = new System.Windows.Forms.Padding(3, 3, 3, 8);
            this.btnSynchronizeTime.Name = "btnSynchronizeTime";
            this.btnSynchronizeTime.Size = new System.Drawing.Size(150, 36);
            this.btnSynchronizeTime.TabIndex = 1;
            this.btnSynchronizeTime.Tag = "SynchronizeTime";
            this.btnSynchronizeTime.Text = "Synchronize Time";
            this.btnSynchronizeTime.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // uiGroupBox5
            // 
            this.uiGroupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox5.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox5.Controls.Add(this.label12);
            this.uiGroupBox5.Controls.Add(this.cbRememberPassword);
            this.uiGroupBox5.Controls.Add(this.label10);
            this.uiGroupBox5.Controls.Add(this.txtCurrentPassword);
            this.uiGroupBox5.Location = new System.Drawing.Point(7, 3);
            this.uiGroupBox5.Name = "uiGroupBox5";
            this.uiGroupBox5.Size = new System.Drawing.Size(461, 162);
            this.uiGroupBox5.TabIndex = 0;
            this.uiGroupBox5.Tag = "DosimeterSettingsLockedGroup";
            this.uiGroupBox5.Text = "Dosimeter Settings Locked";
            this.uiGroupBox5.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Location = new System.Drawing.Point(6, 65);
            this.label12.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(443, 43);
            this.label12.TabIndex = 1;
            this.label12.Tag = "PleaseEnterPassword";
            this.label12.Text = "Please enter the administrator password to continue.";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbRememberPassword
            // 
            this.cbRememberPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbRememberPassword.Location = new System.Drawing.Point(9, 107);
            this.cbRememberPassword.Name = "cbRememberPassword";
            this.cbRememberPassword.Size = new System.Drawing.Size(446, 23);
            this.cbRememberPassword.TabIndex = 2;
            this.cbRememberPassword.Tag = "RememberPassword";
            this.cbRememberPassword.Text = "Remember password until next session";
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label10.Location = new System.Drawing.Point(6, 20);
            this.label10.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(443, 43);
            this.label10.TabIndex = 0;
            this.label10.Tag = "DosimeterSettingsLocked";
            this.label10.Text = "The administrator has protected the dosimeter settings.";
            this.label10.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // txtCurrentPassword
            // 
            this.txtCurrentPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCurrentPassword.ImageHorizontalAlignment = Janus.Windows.GridEX.ImageHorizontalAlignment.Right;
            this.txtCurrentPassword.ImageList = this.imageList;
            this.txtCurrentPassword.Location = new System.Drawing.Point(9, 136);
            this.txtCurrentPassword.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
            this.txtCurrentPassword.Name = "txtCurrentPassword";
            this.txtCurrentPassword.PasswordChar = '*';
            this.txtCurrentPassword.Size = new System.Drawing.Size(446, 20);
            this.txtCurrentPassword.TabIndex = 3;
            this.txtCurrentPassword.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2010;
            this.txtCurrentPassword.TextChanged += new System.EventHandler(this.txtCurrentPassword_TextChanged);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "CorrectPassword");
            this.imageList.Images.SetKeyName(1, "InvalidPassword");
            // 
            // uiGroupBox7
            // 
            this.uiGroupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiGroupBox7.BackColor = System.Drawing.Color.Transparent;
            this.uiGroupBox7.Controls.Add(this.tableLayoutPanel3);
            this.uiGroupBox7.Location = new System.Drawing.Point(6, 6);
            this.uiGroupBox7.Name = "uiGroupBox7";
            this.uiGroupBox7.Padding = new System.Windows.Forms.Padding(3);
            this.uiGroupBox7.Size = new System.Drawing.Size(545, 214);
            this.uiGroupBox7.TabIndex = 0;
            this.uiGroupBox7.Tag = "DoseInfo";
            this.uiGroupBox7.Text = "Dose Info";
            this.uiGroupBox7.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2010;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 4;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 2, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblAcummulatedPersonalDose, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblTotalPersonalTripDose, 0, 10);
            this.tableLayoutPanel3.Controls.Add(this.lblTripDose2Since, 0, 8);
            this.tableLayoutPanel3.Controls.Add(this.lblAccumulatedPersonalDoseSince, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.lblTrip1, 2, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblTripDose1Since, 0, 5);
            this.tableLayoutPanel3.Controls.Add(this.lblTripDose2, 0, 7);
            this.tableLayoutPanel3.Controls.Add(this.lblYearlyDose, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.lblTripDose1, 0, 4);
            this.tableLayoutPanel3.Controls.Add(this.lblTrip2, 2, 7);
            this.tableLayoutPanel3.Controls.Add(this.btnResetTrip1, 3, 3);
            this.tableLayoutPanel3.Controls.Add(this.btnResetTrip2, 3, 6);
            this.tableLayoutPanel3.Controls.Add(this.lblTotalPersonalTripDoseSince, 0, 11);
            this.tableLayoutPanel3.Controls.Add(this.lblTotalDose, 2, 10);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(6, 19);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 13;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(533, 189);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel3.SetColumnSpan(this.tableLayoutPanel4, 2);
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.lblYearlyMax, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.lblYearlyPercent, 0, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(132, 26);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(112, 18);
            this.tableLayoutPanel4.TabIndex = 80;
            // 
            // lblYearlyMax
            // 
            this.lblYearlyMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblYearlyMax.AutoSize = true;
            this.lblYearlyMax.BackColor = System.Drawing.Color.Transparent;
            this.lblYearlyMax.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblYearlyMax.Location = new System.Drawing.Point(41, 5);
            this.lblYearlyMax.Name = "lblYearlyMax";
            this.lblYearlyMax.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblYearlyMax.Size = new System.Drawing.Size(68, 13);
            this.lblYearlyMax.TabIndex = 12;
            this.lblYearlyMax.Tag = "YearlyMax";
            this.lblYearlyMax.Text = "of yearly max";
            // 
            // lblYearlyPercent
            // 
            this.lblYearlyPercent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblYearlyPercent.AutoSize = true;
            this.lblYearlyPercent.BackColor = System.Drawing.Color.Transparent;
            this.lblYearlyPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblYearlyPercent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblYearlyPercent.Location = new System.Drawing.Point(3, 0);
            this.lblYearlyPercent.Name = "lblYearlyPercent";
            this.lblYearlyPercent.Size = new System.Drawing.Size(32, 18);
            this.lblYearlyPercent.TabIndex = 11;
            this.lblYearlyPercent.Text = "[%]";
            // 
            // lblAcummulatedPersonalDose
            // 
            this.lblAcummulatedPersonalDose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblAcummulatedPersonalDose.AutoSize = true;
            this.lblAcummulatedPersonalDose.BackColor = System.Drawing.Color.Transparent;
            this.lblAcummulatedPersonalDose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAcummulatedPersonalDose.Location = new System.Drawing.Point(3, 0);
            this.lblAcummulatedPersonalDose.Name = "lblAcummulatedPersonalDose";
            this.lblAcummulatedPersonalDose.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblAcummulatedPersonalDose.Size = new System.Drawing.Size(68, 13);
            this.lblAcummulatedPersonalDose.TabIndex = 0;
            this.lblAcummulatedPersonalDose.Tag = "AccumulatedPersonalDose";
            this.lblAcummulatedPersonalDose.Text = "Annual Dose";
            this.lblAcummulatedPersonalDose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalPersonalTripDose
            // 
            this.lblTotalPersonalTripDose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTotalPersonalTripDose.AutoSize = true;
            this.lblTotalPersonalTripDose.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalPersonalTripDose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTotalPersonalTripDose.Location = new System.Drawing.Point(3, 154);
            this.lblTotalPersonalTripDose.Name = "lblTotalPersonalTripDose";
            this.lblTotalPersonalTripDose.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTotalPersonalTripDose.Size = new System.Drawing.Size(97, 13);
            this.lblTotalPersonalTripDose.TabIndex = 18;
            this.lblTotalPersonalTripDose.Tag = "TotalPersonalDose";
            this.lblTotalPersonalTripDose.Text = "Accumulated Dose";
            this.lblTotalPersonalTripDose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTripDose2Since
            // 
            this.lblTripDose2Since.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTripDose2Since.AutoSize = true;
            this.lblTripDose2Since.BackColor = System.Drawing.Color.Transparent;
            this.lblTripDose2Since.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblTripDose2Since.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTripDose2Since.Location = new System.Drawing.Point(8, 123);
            this.lblTripDose2Since.Margin = new System.Windows.Forms.Padding(8, 0, 3, 3);
            this.lblTripDose2Since.Name = "lblTripDose2Since";
            this.lblTripDose2Since.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTripDose2Since.Size = new System.Drawing.Size(106, 13);
            this.lblTripDose2Since.TabIndex = 20;
            this.lblTripDose2Since.Tag = "AccumulatedPersonalDose";
            this.lblTripDose2Since.Text = "2009-01-01 00:00:00";
            this.lblTripDose2Since.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAccumulatedPersonalDoseSince
            // 
            this.lblAccumulatedPersonalDoseSince.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblAccumulatedPersonalDoseSince.AutoSize = true;
            this.lblAccumulatedPersonalDoseSince.BackColor = System.Drawing.Color.Transparent;
            this.lblAccumulatedPersonalDoseSince.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblAccumulatedPersonalDoseSince.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAccumulatedPersonalDoseSince.Location = new System.Drawing.Point(8, 13);
            this.lblAccumulatedPersonalDoseSince.Margin = new System.Windows.Forms.Padding(8, 0, 3, 0);
            this.lblAccumulatedPersonalDoseSince.Name = "lblAccumulatedPersonalDoseSince";
            this.lblAccumulatedPersonalDoseSince.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblAccumulatedPersonalDoseSince.Size = new System.Drawing.Size(106, 13);
            this.lblAccumulatedPersonalDoseSince.TabIndex = 1;
            this.lblAccumulatedPersonalDoseSince.Tag = "AccumulatedPersonalDose";
            this.lblAccumulatedPersonalDoseSince.Text = "2009-01-01 00:00:00";
            this.lblAccumulatedPersonalDoseSince.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTrip1
            // 
            this.lblTrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTrip1.AutoSize = true;
            this.lblTrip1.BackColor = System.Drawing.Color.Transparent;
            this.lblTrip1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrip1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTrip1.Location = new System.Drawing.Point(135, 72);
            this.lblTrip1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.lblTrip1.Name = "lblTrip1";
            this.tableLayoutPanel3.SetRowSpan(this.lblTrip1, 2);
            this.lblTrip1.Size = new System.Drawing.Size(69, 20);
            this.lblTrip1.TabIndex = 5;
            this.lblTrip1.Text = "[TRIP1]";
            // 
            // lblTripDose1Since
            // 
            this.lblTripDose1Since.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTripDose1Since.AutoSize = true;
            this.lblTripDose1Since.BackColor = System.Drawing.Color.Transparent;
            this.lblTripDose1Since.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblTripDose1Since.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTripDose1Since.Location = new System.Drawing.Point(8, 79);
            this.lblTripDose1Since.Margin = new System.Windows.Forms.Padding(8, 0, 3, 3);
            this.lblTripDose1Since.Name = "lblTripDose1Since";
            this.lblTripDose1Since.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTripDose1Since.Size = new System.Drawing.Size(106, 13);
            this.lblTripDose1Since.TabIndex = 19;
            this.lblTripDose1Since.Tag = "AccumulatedPersonalDose";
            this.lblTripDose1Since.Text = "2009-01-01 00:00:00";
            this.lblTripDose1Since.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTripDose2
            // 
            this.lblTripDose2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTripDose2.AutoSize = true;
            this.lblTripDose2.BackColor = System.Drawing.Color.Transparent;
            this.lblTripDose2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTripDose2.Location = new System.Drawing.Point(3, 110);
            this.lblTripDose2.Name = "lblTripDose2";
            this.lblTripDose2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTripDose2.Size = new System.Drawing.Size(76, 13);
            this.lblTripDose2.TabIndex = 17;
            this.lblTripDose2.Tag = "TripDose2";
            this.lblTripDose2.Text = "Dose Sesion 2";
            this.lblTripDose2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblYearlyDose
            // 
            this.lblYearlyDose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblYearlyDose.AutoSize = true;
            this.lblYearlyDose.BackColor = System.Drawing.Color.Transparent;
            this.lblYearlyDose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblYearlyDose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblYearlyDose.Location = new System.Drawing.Point(135, 6);
            this.lblYearlyDose.Name = "lblYearlyDose";
            this.tableLayoutPanel3.SetRowSpan(this.lblYearlyDose, 2);
            this.lblYearlyDose.Size = new System.Drawing.Size(90, 20);
            this.lblYearlyDose.TabIndex = 3;
            this.lblYearlyDose.Text = "[YEARLY]";
            // 
            // lblTripDose1
            // 
            this.lblTripDose1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTripDose1.AutoSize = true;
            this.lblTripDose1.BackColor = System.Drawing.Color.Transparent;
            this.lblTripDose1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTripDose1.Location = new System.Drawing.Point(3, 66);
            this.lblTripDose1.Name = "lblTripDose1";
            this.lblTripDose1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTripDose1.Size = new System.Drawing.Size(76, 13);
            this.lblTripDose1.TabIndex = 16;
            this.lblTripDose1.Tag = "TripDose1";
            this.lblTripDose1.Text = "Dose Sesion 1";
            this.lblTripDose1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTrip2
            // 
            this.lblTrip2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTrip2.AutoSize = true;
            this.lblTrip2.BackColor = System.Drawing.Color.Transparent;
            this.lblTrip2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrip2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTrip2.Location = new System.Drawing.Point(135, 116);
            this.lblTrip2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.lblTrip2.Name = "lblTrip2";
            this.tableLayoutPanel3.SetRowSpan(this.lblTrip2, 2);
            this.lblTrip2.Size = new System.Drawing.Size(69, 20);
            this.lblTrip2.TabIndex = 8;
            this.lblTrip2.Text = "[TRIP2]";
            // 
            // btnResetTrip1
            // 
            this.btnResetTrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnResetTrip1.HighlightActiveButton = false;
            this.btnResetTrip1.Image = ((System.Drawing.Image)(resources.GetObject("btnResetTrip1.Image")));
            this.btnResetTrip1.ImageSize = new System.Drawing.Size(24, 24);
            this.btnResetTrip1.Location = new System.Drawing.Point(495, 63);
            this.btnResetTrip1.Margin = new System.Windows.Forms.Padding(0);
            this.btnResetTrip1.Name = "btnResetTrip1";
            this.tableLayoutPanel3.SetRowSpan(this.btnResetTrip1, 3);
            this.btnResetTrip1.Size = new System.Drawing.Size(38, 32);
            this.btnResetTrip1.TabIndex = 7;
            this.btnResetTrip1.Tag = "ResetTrip1";
            this.btnResetTrip1.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // btnResetTrip2
            // 
            this.btnResetTrip2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnResetTrip2.HighlightActiveButton = false;
            this.btnResetTrip2.Image = ((System.Drawing.Image)(resources.GetObject("btnResetTrip2.Image")));
            this.btnResetTrip2.ImageSize = new System.Drawing.Size(24, 24);
            this.btnResetTrip2.Location = new System.Drawing.Point(495, 107);
            this.btnResetTrip2.Margin = new System.Windows.Forms.Padding(0);
            this.btnResetTrip2.Name = "btnResetTrip2";
            this.tableLayoutPanel3.SetRowSpan(this.btnResetTrip2, 3);
            this.btnResetTrip2.Size = new System.Drawing.Size(38, 32);
            this.btnResetTrip2.TabIndex = 9;
            this.btnResetTrip2.Tag = "ResetTrip2";
            this.btnResetTrip2.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // lblTotalPersonalTripDoseSince
            // 
            this.lblTotalPersonalTripDoseSince.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTotalPersonalTripDoseSince.AutoSize = true;
            this.lblTotalPersonalTripDoseSince.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalPersonalTripDoseSince.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblTotalPersonalTripDoseSince.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTotalPersonalTripDoseSince.Location = new System.Drawing.Point(8, 167);
            this.lblTotalPersonalTripDoseSince.Margin = new System.Windows.Forms.Padding(8, 0, 3, 0);
            this.lblTotalPersonalTripDoseSince.Name = "lblTotalPersonalTripDoseSince";
            this.lblTotalPersonalTripDoseSince.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTotalPersonalTripDoseSince.Size = new System.Drawing.Size(106, 13);
            this.lblTotalPersonalTripDoseSince.TabIndex = 21;
            this.lblTotalPersonalTripDoseSince.Tag = "AccumulatedPersonalDose";
            this.lblTotalPersonalTripDoseSince.Text = "2009-01-01 00:00:00";
            this.lblTotalPersonalTripDoseSince.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalDose
            // 
            this.lblTotalDose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTotalDose.AutoSize = true;
            this.lblTotalDose.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalDose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalDose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTotalDose.Location = new System.Drawing.Point(135, 160);
            this.lblTotalDose.Name = "lblTotalDose";
            this.tableLayoutPanel3.SetRowSpan(this.lblTotalDose, 2);
            this.lblTotalDose.Size = new System.Drawing.Size(74, 20);
            this.lblTotalDose.TabIndex = 13;
            this.lblTotalDose.Text = "[TOTAL]";
            // 
            // colorDialog
            // 
            this.colorDialog.FullOpen = true;
            // 
            // officeFormAdorner
            // 
            this.officeFormAdorner.Form = this;
            this.officeFormAdorner.Office2007CustomColor = System.Drawing.Color.Empty;
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.HighlightActiveButton = false;
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.ImageSize = new System.Drawing.Size(22, 22);
            this.btnSave.Location = new System.Drawing.Point(8, 548);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(91, 33);
            this.btnSave.TabIndex = 1;
            this.btnSave.Tag = "Save";
            this.btnSave.Text = "Save";
            this.btnSave.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.ButtonStyle = Janus.Windows.EditControls.ButtonStyle.Borderless;
            this.btnCancel.HighlightActiveButton = false;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageSize = new System.Drawing.Size(22, 22);
            this.btnCancel.Location = new System.Drawing.Point(8, 587);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(91, 33);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Tag = "Cancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // janusButtonFilterCancel
            // 
            this.janusButtonFilterCancel.Button = this.btnCancel;
            this.janusButtonFilterCancel.ButtonPushed += new System.EventHandler(this.janusButtonFilterCancel_ButtonPushed);
            // 
            // janusButtonFilterSave
            // 
            this.janusButtonFilterSave.Button = this.btnSave;
            this.janusButtonFilterSave.ButtonPushed += new System.EventHandler(this.janusButtonFilterSave_ButtonPushed);
            // 
            // janusButtonFilterSynchTime
            // 
            this.janusButtonFilterSynchTime.Button = this.btnSynchronizeTime;
            this.janusButtonFilterSynchTime.ButtonPushed += new System.EventHandler(this.janusButtonFilterSynchTime_ButtonPushed);
            // 
            // janusButtonFilterResetDose
            // 
            this.janusButtonFilterResetDose.Button = this.btnResetDoseHistory;
            this.janusButtonFilterResetDose.ButtonPushed += new System.EventHandler(this.janusButtonFilterResetDose_ButtonPushed);
            // 
            // janusButtonFilterResetTrip1
            // 
            this.janusButtonFilterResetTrip1.Button = this.btnResetTrip1;
            this.janusButtonFilterResetTrip1.ButtonPushed += new System.EventHandler(this.janusButtonFilterResetTrip1_ButtonPushed);
            // 
            // janusButtonFilterResetTrip2
            // 
            this.janusButtonFilterResetTrip2.Button = this.btnResetTrip2;
            this.janusButtonFilterResetTrip2.ButtonPushed += new System.EventHandler(this.janusButtonFilterResetTrip2_ButtonPushed);
            // 
            // janusFormCloser
            // 
            this.janusFormCloser.ParentForm = this;
            this.janusFormCloser.FormAccepted += new System.EventHandler(this.janusButtonFilterSave_ButtonPushed);
            this.janusFormCloser.FormCancelled += new System.EventHandler(this.janusButtonFilterCancel_ButtonPushed);
            // 
            // uiTabPageUserInfo
            // 
            this.uiTabPageUserInfo.Controls.Add(this.uiColorButton);
            this.uiTabPageUserInfo.Controls.Add(this.numericUpDown1);
            this.uiTabPageUserInfo.Controls.Add(this.label6);
            this.uiTabPageUserInfo.Controls.Add(this.label4);
            this.uiTabPageUserInfo.Controls.Add(this.label7);
            this.uiTabPageUserInfo.Controls.Add(this.cbFunction);
            this.uiTabPageUserInfo.Controls.Add(this.label3);
            this.uiTabPageUserInfo.Controls.Add(this.cbPosition);
            this.uiTabPageUserInfo.Controls.Add(this.txtShortName);
            this.uiTabPageUserInfo.Controls.Add(this.label2);
            this.uiTabPageUserInfo.Controls.Add(this.label1);
            this.uiTabPageUserInfo.Controls.Add(this.txtFullName);
            this.uiTabPageUserInfo.Image = ((System.Drawing.Image)(resources.GetObject("uiTabPageUserInfo.Image")));
            this.uiTabPageUserInfo.Location = new System.Drawing.Point(124, 1);
            this.uiTabPageUserInfo.Name = "uiTabPageUserInfo";
            this.uiTabPageUserInfo.Size = new System.Drawing.Size(605, 623);
            this.uiTabPageUserInfo.TabStop = true;
            this.uiTabPageUserInfo.Text = "Info";
            // 
            // uiTabPageDosimeter
            // 
            this.uiTabPageDosimeter.Controls.Add(this.uiGroupBoxAdvanced);
            this.uiTabPageDosimeter.Controls.Add(this.uiGroupBox6);
            this.uiTabPageDosimeter.Controls.Add(this.uiGroupBox4);
            this.uiTabPageDosimeter.Controls.Add(this.uiGroupBox3);
            this.uiTabPageDosimeter.Controls.Add(this.uiGroupBox2);
            this.uiTabPageDosimeter.Controls.Add(this.uiGroupBox1);
            this.uiTabPageDosimeter.Image = ((System.Drawing.Image)(resources.GetObject("uiTabPageDosimeter.Image")));
            this.uiTabPageDosimeter.Location = new System.Drawing.Point(124, 1);
            this.uiTabPageDosimeter.Name = "uiTabPageDosimeter";
            this.uiTabPageDosimeter.Size = new System.Drawing.Size(533, 563);
            this.uiTabPageDosimeter.TabStop = true;
            this.uiTabPageDosimeter.Text = "Settings";
            // 
            // uiTabPageAppearance
            // 
            this.uiTabPageAppearance.Image = ((System.Drawing.Image)(resources.GetObject("uiTabPageAppearance.Image")));
            this.uiTabPageAppearance.Location = new System.Drawing.Point(124, 1);
            this.uiTabPageAppearance.Name = "uiTabPageAppearance";
            this.uiTabPageAppearance.Size = new System.Drawing.Size(533, 563);
            this.uiTabPageAppearance.TabStop = true;
            this.uiTabPageAppearance.Text = "Appearance";
            // 
            // uiTabPageLocked
            // 
            this.uiTabPageLocked.Controls.Add(this.uiGroupBox5);
            this.uiTabPageLocked.Image = ((System.Drawing.Image)(resources.GetObject("uiTabPageLocked.Image")));
            this.uiTabPageLocked.Location = new System.Drawing.Point(124, 1);
            this.uiTabPageLocked.Name = "uiTabPageLocked";
            this.uiTabPageLocked.Size = new System.Drawing.Size(479, 518);
            this.uiTabPageLocked.TabStop = true;
            this.uiTabPageLocked.Text = "Locked";
            // 
            // uiTabPageDose
            // 
            this.uiTabPageDose.Controls.Add(this.uiGroupBox7);
            this.uiTabPageDose.Image = ((System.Drawing.Image)(resources.GetObject("uiTabPageDose.Image")));
            this.uiTabPageDose.Location = new System.Drawing.Point(124, 1);
            this.uiTabPageDose.Name = "uiTabPageDose";
            this.uiTabPageDose.Padding = new System.Windows.Forms.Padding(3);
            this.uiTabPageDose.Size = new System.Drawing.Size(562, 725);
            this.uiTabPageDose.TabStop = true;
            // 
            // pDMInfoBindingSource
            // 
            this.pDMInfoBindingSource.DataSource = typeof(AlertLib.RealPDM.PDMInfo);
            // 
            // iUserInfoBindingSource
            // 
            this.iUserInfoBindingSource.DataSource = typeof(AlertLib.PAL.IUserInfo);
            // 
            // batteryStatus
            // 
            this.batteryStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            energyCounters.ASIC = 0u;
            energyCounters.CPU = 0u;
            energyCounters.EEPROM = 0u;
            energyCounters.Radio = 0u;
            energyCounters.ResetTime = new System.DateTime(((long)(0)));
            this.batteryStatus.EnergyCounters = energyCounters;
            this.batteryStatus.Image = ((System.Drawing.Image)(resources.GetObject("batteryStatus.Image")));
            this.batteryStatus.Location = new System.Drawing.Point(477, 16);
            this.batteryStatus.LowBattWarning = false;
            this.batteryStatus.Name = "batteryStatus";
            this.batteryStatus.Size = new System.Drawing.Size(32, 32);
            this.batteryStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.batteryStatus.SmallImages = true;
            this.batteryStatus.TabIndex = 1;
            this.batteryStatus.TabStop = false;
            // 
            // PDMSettings
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(730, 625);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.uiTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(411, 425);
            this.Name = "PDMSettings";
            this.Tag = "DosimeterSettings,DosimeterSettingsDialog,PDMSettingsDialog";
            this.Text = "Dosimeter Settings";
            ((System.ComponentModel.ISupportInitialize)(this.uiTab)).EndInit();
            this.uiTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBoxAdvanced)).EndInit();
            this.uiGroupBoxAdvanced.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox6)).EndInit();
            this.uiGroupBox6.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox4)).EndInit();
            this.uiGroupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox3)).EndInit();
            this.uiGroupBox3.ResumeLayout(false);
            this.uiGroupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox2)).EndInit();
            this.uiGroupBox2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).EndInit();
            this.uiGroupBox1.ResumeLayout(false);
            this.uiGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox5)).EndInit();
            this.uiGroupBox5.ResumeLayout(false);
            this.uiGroupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBox7)).EndInit();
            this.uiGroupBox7.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.officeFormAdorner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.janusFormCloser)).EndInit();
            this.uiTabPageUserInfo.ResumeLayout(false);
            this.uiTabPageUserInfo.PerformLayout();
            this.uiTabPageDosimeter.ResumeLayout(false);
            this.uiTabPageLocked.ResumeLayout(false);
            this.uiTabPageDose.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pDMInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iUserInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.batteryStatus)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
	}
}
