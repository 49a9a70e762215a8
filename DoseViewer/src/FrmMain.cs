/*
 * Main window logic for the dose viewer. It reacts to the connect, disconnect and progress events
 * of the CradleManager singleton and loads a connected device's cache. InitPDM then runs on a
 * worker thread while the UI thread keeps pumping messages. One DoseManager is shared by the
 * graph, the log grid and the info panel. Calls arriving from other threads are re-posted to the
 * UI thread with BeginInvoke before they touch any control. Ribbon commands drive the graph's
 * navigation: preset day, week, month and year views, panning, zoom history and a free range from
 * two date combos. NavigationFinished reports the active preset back to the ribbon, and the
 * selfFilter flag keeps the date combos and the DoseManager filter from triggering each other in a
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Commands;
using AlertLib.Models;
using AlertLib.PAL;
using AlertLib.RealPDM;
using DevExpress.XtraCharts;
using DoseViewer.Controls;
using DoseViewer.Localization;
using Janus.Windows.CalendarCombo;
using Janus.Windows.Common;
using Janus.Windows.EditControls;
using Janus.Windows.Ribbon;
using Janus.Windows.TimeLine;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using VelroRia;
using VelroRia.Controls;
using VelroRia.Ftd2xx;

namespace DoseViewer
{
    public partial class FrmMain : Form
    {
        #region Fields
        /// <summary>
        /// The one DoseManager owned by this form. InitPDMFinish hands this same instance to the
        /// log grid, the graph and the info panel, and its FilterChanged event rewrites the date
        /// combos.
        /// </summary>
        readonly DoseManager doseManager = new DoseManager();

        // X coordinate at which logo appears
        private const int XCoordLogoVisible = 730;

        /// <summary>
        /// Static, so it is shared by every FrmMain instance through ReloadClicked. A successful
        /// connect resets it to false.
        /// </summary>
        private static bool reloadClicked;
        /// <summary>
        /// While this is set through IgnoreConnect, connecting and disconnecting leave the window
        /// title unchanged.
        /// </summary>
        private static bool ignoreConnect;
        /// <summary>
        /// Re-entry guard. It is set while code here writes ccStartDate or ccEndDate, so
        /// advancedNavigation_ValueChanged returns at once instead of navigating the graph again.
        /// </summary>
        private bool selfFilter;
        /// <summary>
        /// True when the ribbon's client height is below the logo's height; the logo is hidden
        /// while this holds.
        /// </summary>
        private bool isHiddenRibbon;
        /// <summary>
        /// Start of the period shown by the last preset navigation. PresetPan reloads it from the
        /// graph's X-axis minimum before each step.
        /// </summary>
        private DateTime currentPanRef;
        private string readyText;
        private string defaultWindowTitle;
        /// <summary>
        /// Tab caption held back until OnShown writes it into ribbonTab1, whose designer text is
        /// empty.
        /// </summary>
        private string homeTabText;

        #endregion

        #region Constructor and Init

        public FrmMain()
        {
            InitializeComponent();

            this.doseManager.FilterChanged += this.doseManager_FilterChanged;

            // Maps localized texts from the Strings resources onto this form's control tree before
            // the text properties are read below.
            new ResourceTagMapper<Strings>().MapControlTree(this);

            // StatusText turns null into an empty string, so an unset text leaves the status bar
            // blank.
            this.StatusText = this.NoDosimeterConnectedText;

            this.toolTip.SetToolTip(this.ccStartDate, this.StartDateToolTipText);
            this.toolTip.SetToolTip(this.ccEndDate, this.EndDateToolTipText);

            // InfoDialog's button captions are set on the type, so they apply to every InfoDialog
            // shown afterwards.
            InfoDialog.OkButton = Strings.Ok_Text;
            InfoDialog.RetryButton = Strings.Retry_Text;
            InfoDialog.CancelBtn = Strings.Cancel_Text;
            InfoDialog.YesButton = Strings.Yes_Text;
            InfoDialog.NoButton = Strings.No_Text;

            UsbMessageFilter.Install();

            // ReSharper disable ReturnValueOfPureMethodIsNotUsed
            this.Handle.GetType();
            // ReSharper restore ReturnValueOfPureMethodIsNotUsed

            this.pbLogoTop.Location = new Point(this.ribbon.Size.Width - this.pbLogoTop.Size.Width - 2, 54);

            // The logo sits 2 px from the ribbon's right edge and shows only when its X is above
            // 730 and the ribbon isn't collapsed. With a 1375 px ribbon and the 273 px logo, X =
            // 1100 and the logo shows; a 1000 px ribbon gives X = 725 and hides it.
            this.pbLogoTop.Visible = pbLogoTop.Location.X > FrmMain.XCoordLogoVisible & !this.isHiddenRibbon;

            // Reading Handle above creates the window handle now. BeginInvoke, which these
            // handlers use when the events arrive on other threads, needs that handle.
            CradleManager.Instance.ProgressChanged += this.cradle_ProgressChanged;
            CradleManager.Instance.PDMConnected += this.CradleManager_PDMConnected;
            CradleManager.Instance.PDMDisconnected += this.CradleManager_PDMDisconnected;
        }

        /// <summary>
        /// Worker-thread entry started by CradleManager_PDMConnected; state carries the boxed
        /// inCradle flag.
        /// </summary>
        private void InitThreadMain(object state)
        {
            this.InitPDM((bool)state);
        }

        /// <summary>
        /// Binds the current PDM to the binding source and the DoseManager, then finishes on the UI
        /// thread; with no current PDM it returns without calling InitPDMFinish. If a cradled
        /// device's assignment throws anything but InvalidOperationException, the newest
        /// sync-occasion entry gets the Error flag and the message, and the assignment is retried
        /// once. Every other failure refreshes the CradleManager instead.
        /// </summary>
        private void InitPDM(bool inCradle)
        {
            RealPDM pdm = CradleManager.Instance.CurrentPDM;
            if (pdm == null)
                return;

            pdm.EnableCache = true;
            this.pDMBindingSource.Clear();
            this.pDMBindingSource.Add(pdm);

            try
            {
                // Assigning PDM can throw; the catch below chooses between a retry and a refresh.
                this.doseManager.PDM = pdm;
            }
            catch (Exception ex)
            {
                if (inCradle && !(ex is InvalidOperationException))
                {
                    // The cache is resynchronized before the record entries are read and the
                    // assignment is retried.
                    pdm.SynchronizeCache();

                    RecordEntryCollection entries = pdm.Record.Header.RecordEntries;
                    RecordEntryCollection syncEntries = entries.GetById(RecordEntryId.CradleSyncOccasion);
                    // Only the last CradleSyncOccasion entry is marked.
                    var syncEntry = syncEntries[syncEntries.Count - 1] as MemSegmentRecordEntry<SyncOccasion>;
                    SyncOccasion occasion = syncEntry.Data;
                    // Error is OR-ed in, so flags already present, such as Ok, stay set unless the
                    // retry fails too.
                    occasion.Status |= SyncStatus.Error;
                    occasion.Message = ex.Message;

                    try
                    {
                        this.doseManager.PDM = pdm;
                    }
                    catch (Exception retryEx)
                    {
                        // When the retry also fails, Ok is cleared and Error stays set, with the
                        // retry's message replacing the first one.
                        occasion.Status &= ~SyncStatus.Ok;
                        occasion.Status |= SyncStatus.Error;
                        occasion.Message = retryEx.Message;
                        // This runs on the worker thread, so InvokeInfoDialog posts the dialog to
                        // the UI thread. {0} of the text receives the device ID.
                        this.InvokeInfoDialog(string.Format(this.InconsistentDoseHistoryText, pdm.ID), this.InconsistentDoseHistoryTitleText, MessageBoxIcon.Exclamation, MessageBoxButtons.OK);
                    }
                    finally
                    {
                        // Whether the retry succeeds or fails, the changed occasion is written
                        // back into its entry and the collection back into the header.
                        syncEntry.Data = occasion;
                        pdm.Record.Header.RecordEntries = entries;
                    }
                }
                else
                {
                    // This branch covers a device outside the cradle and an
                    // InvalidOperationException.
                    CradleManager.Instance.Refresh();
                }
            }

            // Reached after success and after a failure that the catch handled.
            this.InitPDMFinish(inCradle);
        }

        private void InitPDMFinish(bool inCradle)
        {
            // Called from the worker thread; BeginInvoke re-enters this method on the UI thread
            // with the same flag.
            if (InvokeRequired)
            {
                BeginInvoke(new InitPDMFinishDelegate(InitPDMFinish), new object[] { inCradle });
                return;
            }

            this.doseLogGrid.DoseManager = this.doseGraph.DoseManager = this.infoPanel.DoseManager = this.doseManager;
            // Editing in the info panel is allowed only for a device that sits in the cradle.
            this.infoPanel.ReadOnly = !inCradle;
            this.infoPanel.ClearSelection();

            // Opens the current week, just as a click on the Week command would.
            this.cmdWeek_Click(this, new CommandEventArgs(this.cmdWeek));
        }

        #endregion
        #region Overriden methods
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Cleanup runs when closing starts, and OnClosed calls it again once the form has
            // closed.
            CradleManager.Instance.CleanUp();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            CradleManager.Instance.CleanUp();
        }

        protected override void OnShown(EventArgs e)
        {
            // base.OnShown raises the Shown event, so FrmMain_Shown has already run when the lines
            // below execute.
            base.OnShown(e);

            VisualStyleManager.DefaultOffice2007ColorScheme = Janus.Windows.Common.Office2007ColorScheme.White;

            // Needs the graph's chart series named "Dose" and "Dose Rate" to exist.
            this.GenerateSeriesPreviews();

            // Initialize the CradleManager and start the connection manager
            CradleManager.Instance.Initialize(true);

            // Both zoom commands start disabled. FrmMain_Shown has already handed them to the
            // graph as its Back and Forward commands.
            cmdZoomBack.Enabled = false;
            cmdZoomForward.Enabled = false;

            ribbon.Focus();

            // restore real name
            ribbonTab1.Text = this.homeTabText;

            // Queued on the thread pool, so the two-second wait in BringToFrontWait doesn't block
            // the form.
            ThreadPool.QueueUserWorkItem(this.BringToFrontWait);
        }

        /// <summary>
        /// Thread-pool callback that waits two seconds, then asks the UI thread to raise the
        /// window.
        /// </summary>
        private void BringToFrontWait(object state)
        {
            Thread.Sleep(2000);
            // BeginInvoke throws once the form's handle is gone; the empty catch swallows that.
            try
            {
                this.BeginInvoke(new SetVisibleDelegate(this.SetVisible));
            }
            catch { /* Applicaiton has probably terminated by now */}
        }

        /// <summary>
        /// Makes the form top-level, brings it to the front of the z-order and asks Windows to give
        /// it the foreground.
        /// </summary>
        private void SetVisible()
        {
            this.TopLevel = true;
            this.BringToFront();
            SplashScreen.SafeNativeMethods.SetForegroundWindow(this.Handle);
        }

        #endregion
        #region Events

        /// <summary>
        /// Hands the ribbon's zoom commands to the graph. If that throws
        /// ArgumentOutOfRangeException, the per-user configuration file is deleted if it exists, a
        /// new process is started and this one is killed. Without the file, the method simply
        /// carries on. The data-dependent ribbon groups then start disabled until a device
        /// connects.
        /// </summary>
        private void FrmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                this.doseGraph.Back = this.cmdZoomBack;
                this.doseGraph.Forward = this.cmdZoomForward;
            }
            catch (ArgumentOutOfRangeException)
            {
                var configFile =
                    ConfigurationManager.OpenExeConfiguration(
                        ConfigurationUserLevel.PerUserRoamingAndLocal).
                        FilePath;
                if (File.Exists(configFile))
                {
                    File.Delete(configFile);
                    Thread.Sleep(1000);
                    Process.Start(Application.ExecutablePath);
                    Process.GetCurrentProcess().Kill();
                }
            }

            this.SwitchDataAvailable(false);
        }

        /// <summary>
        /// Loads a newly connected device on the UI thread. It pauses connection polling, reads or
        /// resets the cache and synchronizes it, then runs InitPDM on a worker thread while pumping
        /// messages. Afterwards it stamps the version entry, saves the cache and updates the recent
        /// list. Any exception marks the device disconnected and shows the communication error.
        /// </summary>
        private void CradleManager_PDMConnected(object sender, PDMEventArgs<RealPDM> e)
        {
            // Events come from CradleManager threads, so the call is re-posted to the UI thread
            // unless the form has been disposed.
            if (InvokeRequired && !this.IsDisposed)
            {
                BeginInvoke(new EventHandler<PDMEventArgs<RealPDM>>(CradleManager_PDMConnected), new object[] { sender, e });
                return;
            }

            this.Cursor = Cursors.AppStarting;
            try
            {

                var connection = new RadioModuleConnection(e.PDM.Socket);
                connection.PDM = e.PDM;
                var status = connection.ConnectionStatus;

                // don't change the title if we're showing a saved file
                if (!ignoreConnect) this.Text = string.Format(this.ConnectedWindowTitle, e.PDM.ID);

                // Polling stays off while the device is synchronized; both the success path and
                // the catch turn it back on.
                CradleManager.Instance.PollConnection = false;
                Thread.Sleep(500);

                // use the new PDM structure, never allow offline loading anymore
                if (PDMStateManager.HasCache(e.PDM.ID))
                {
                    PDMStateManager.ReadCache(e.PDM);
                }
                else
                {
                    e.PDM.ResetCache();
                }

                // Synchronization follows either the cached read or the reset.
                e.PDM.SynchronizeCache();

                // give Real PDM a chance to process commands
                Thread.Sleep(500);

                // InitPDM runs on its own thread while the loop below pumps UI messages every 100
                // ms. This keeps the form responsive and lets it handle the BeginInvoke calls the
                // worker posts. Exceptions from DoEvents are swallowed so that the wait continues.
                Thread myThread = new Thread(InitThreadMain);
                myThread.Start(true);
                while (myThread.IsAlive)
                {
                    try
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(100));
                    }
                    catch { };
                }

                // Stamps this application's version into the first AlertViewVersion entry, or adds
                // one if none exists. Each part is cast to short, so parts above 32767 wrap.
                RecordEntryCollection entries = e.PDM.Record.Header.RecordEntries;
                RecordEntryCollection verEntries = entries.GetById(RecordEntryId.AlertViewVersion);
                AssemblyName aName = Assembly.GetExecutingAssembly().GetName();
                if (verEntries.Count > 0)
                    ((MemSegmentRecordEntry<LargeVersion>)verEntries[0]).Data = new LargeVersion { Major = (short)aName.Version.Major, Minor = (short)aName.Version.Minor, Build = (short)aName.Version.Build };
                else
                {
                    entries.Add(new MemSegmentRecordEntry<LargeVersion> { Id = RecordEntryId.AlertViewVersion, TypeId = RecordEntryTypeId.Version, Data = new LargeVersion { Major = (short)aName.Version.Major, Minor = (short)aName.Version.Minor, Build = (short)aName.Version.Build } });
                }

                // The collection is written back to the header before SaveCache below stores the
                // device's cache.
                e.PDM.Record.Header.RecordEntries = entries;

                PDMStateManager.SaveCache(e.PDM);

                // update recently-loaded list
                if (Properties.Settings.Default.RecentDosimeters == null)
                    Properties.Settings.Default.RecentDosimeters = new StringCollection();
                var fileName = PDMStateManager.GetCacheFileName(e.PDM.ID);
                // An existing entry is moved to the top, otherwise the file is inserted there, so
                // this code never adds the same file twice. With [B, A] and A connecting, the list
                // becomes [A, B].
                if (Properties.Settings.Default.RecentDosimeters.Contains(fileName))
                {
                    Properties.Settings.Default.RecentDosimeters.Remove(fileName);
                    Properties.Settings.Default.RecentDosimeters.Insert(0, fileName);
                }
                else
                {
                    Properties.Settings.Default.RecentDosimeters.Insert(0, fileName);
                }
                Properties.Settings.Default.Save();

                reloadClicked = false;
                this.StatusText = null;

                CradleManager.Instance.PollConnection = true;
                // Shows and activates the graph tab, then enables the data-dependent ribbon
                // groups.
                this.uiPanelDoseGraph.Show();
                this.uiPanelDoseGraph.Activate();
                this.SwitchDataAvailable(true);

                this.Cursor = Cursors.Default;
            }
            catch
            {
                e.PDM.State = PDMState.Disconnected;
                // Forcing 100% hides the progress bar and clears the status text and icon.
                // InfoText is set afterwards, so that reset does not wipe the error text and its
                // Exclamation icon.
                cradle_ProgressChanged(this, new ProgressChangedEventArgs(100, null)); // 100%

                // ReSharper disable LocalizableElement
                this.InfoText = this.CommunicationErrorText;
                // ReSharper restore LocalizableElement

                CradleManager.Instance.PollConnection = true;

                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Closes open PDMSettings windows and makes the info panel read-only. It restores the
        /// default title unless IgnoreConnect is set, and it resets the progress bar and the status
        /// text.
        /// </summary>
        private void CradleManager_PDMDisconnected(object sender, PDMEventArgs<RealPDM> e)
        {
            if (InvokeRequired && !this.IsDisposed)
            {
                BeginInvoke(new EventHandler<PDMEventArgs<RealPDM>>(CradleManager_PDMDisconnected), new object[] { sender, e });
                return;
            }

            if (!this.IsDisposed)
            {
                this.AbortDialogs();
                this.infoPanel.ReadOnly = true;

                if (!ignoreConnect) this.Text = this.DefaultWindowTitle;

                this.uiProgressBar.Value = 0;
                this.cmdProgressBar.Visible = false;
                this.StatusText = this.NoDosimeterConnectedText;
            }
        }

        /// <summary>
        /// Below 100% with a string state, the state becomes the status text with the Hourglass
        /// icon, and "Communicating" is swapped for the localized CommunicatingText. At 100%, or
        /// with no string state, the status text and icon are cleared. The bar is hidden only at
        /// exactly 100.
        /// </summary>
        private void cradle_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ProgressChangedEventHandler(cradle_ProgressChanged), new object[] { sender, e });
                return;
            }

            this.uiProgressBar.Value = e.ProgressPercentage;

            this.cmdProgressBar.Visible = e.ProgressPercentage != 100;

            if (e.UserState is string && e.ProgressPercentage < 100)
            {
                if ((e.UserState as string) == "Communicating") this.WaitText = CommunicatingText;
                else this.WaitText = e.UserState as string;
            }
            else
            {
                this.StatusText = string.Empty;
                this.StatusImageKey = null;
            }
        }

        /// <summary>
        /// Copies the DoseManager's filter range into the two date combos with selfFilter set, so
        /// their ValueChanged handler doesn't navigate the graph again.
        /// </summary>
        private void doseManager_FilterChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(doseManager_FilterChanged), new object[] { sender, e });
                return;
            }

            this.selfFilter = true;

            this.ccStartDate.Value = this.doseManager.StartTime.Date;
            // Start and end on the same date show that date. Otherwise the end is exclusive, so
            // one second is subtracted to show the last included day. A range from Mon 10th 00:00
            // to Mon 17th 00:00 shows 10th to 16th.
            this.ccEndDate.Value = this.doseManager.StartTime.Date == this.doseManager.EndTime.Date ? this.doseManager.EndTime.Date : this.doseManager.EndTime.AddSeconds(-1);

            this.selfFilter = false;
        }

        private void cmdExit_Click(object sender, CommandEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Focus and the info panel's selection summary follow the tab the user enters.
        /// </summary>
        private void uiPanelDoseGrid_Enter(object sender, EventArgs e)
        {
            this.doseLogGrid.Focus();
            this.infoPanel.SelectionSummary.SummaryMode = SelectionSummaryMode.Grid;
        }

        private void uiPanelDoseGraph_Enter(object sender, EventArgs e)
        {
            this.doseGraph.Focus();
            this.infoPanel.SelectionSummary.SummaryMode = SelectionSummaryMode.Graph;
        }

        private void cmdProgramOptions_Click(object sender, CommandEventArgs e)
        {
            this.doseGraph.Focus(); // Steal the focus from the grid, so that the user gets back visual feedback
            new ProgramOptions().ShowDialog();
        }

        /// <summary>
        /// The checkbox has AutoCheck off, so a left click toggles it here. The designer attaches
        /// this handler to both the command and its CheckBox.
        /// </summary>
        private void cbcAccumulatedDose_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.cbcAccumulatedDose.Checked = !this.cbcAccumulatedDose.Checked;
            }
        }

        /// <summary>
        /// Toggles the history checkbox on a left click, in the same way as the dose checkbox.
        /// </summary>
        private void cbcAccumulatedHistory_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.cbcAccumulatedHistory.Checked = !this.cbcAccumulatedHistory.Checked;
            }
        }

        private void cmdExportCsv_Click(object sender, CommandEventArgs e)
        {
            doseLogGrid.ExportToCsv();
        }

        /// <summary>
        /// pbLogoTop is anchored top-right, so its X follows the form's width. The logo hides once
        /// X is 730 or less.
        /// </summary>
        private void FrmMain_Resize(object sender, EventArgs e)
        {
            pbLogoTop.Visible = pbLogoTop.Location.X > FrmMain.XCoordLogoVisible & !this.isHiddenRibbon;
        }

        private void Ribbon_ClientSizeChanged(object sender, EventArgs e)
        {
            // With the designer's 89 px logo, a ribbon client height under 89 counts as collapsed.
            this.isHiddenRibbon = ribbon.ClientSize.Height < pbLogoTop.Height;
            pbLogoTop.Visible = pbLogoTop.Location.X > FrmMain.XCoordLogoVisible & !this.isHiddenRibbon;
        }

        /// <summary>
        /// Turns the two date combos into a free graph range. The edited combo pushes the other
        /// along if they cross, and both are clamped to 1 Jan 2000 through 1 Jan 2050. The end is
        /// made exclusive by adding a day, so 10th to 16th navigates from 10th 00:00 to 17th 00:00.
        /// selfFilter covers these writes, whose own ValueChanged events return at once.
        /// </summary>
        private void advancedNavigation_ValueChanged(object sender, EventArgs e)
        {
            if (this.selfFilter)
                return;

            this.selfFilter = true;

            // A start set after the end moves the end to the start; an end set before the start
            // moves the start to the end.
            if (sender == this.ccStartDate && this.ccStartDate.Value > this.ccEndDate.Value)
                this.ccEndDate.Value = this.ccStartDate.Value;
            else if (sender == this.ccEndDate && this.ccEndDate.Value < this.ccStartDate.Value)
                this.ccStartDate.Value = this.ccEndDate.Value;

            DateTime minDate = new DateTime(2000, 1, 1);
            DateTime maxDate = new DateTime(2050, 1, 1);
            this.ccStartDate.Value = this.ccStartDate.Value < minDate ? minDate : this.ccStartDate.Value;
            this.ccStartDate.Value = this.ccStartDate.Value > maxDate ? maxDate : this.ccStartDate.Value;
            this.ccEndDate.Value = this.ccEndDate.Value < minDate ? minDate : this.ccEndDate.Value;
            this.ccEndDate.Value = this.ccEndDate.Value > maxDate ? maxDate : this.ccEndDate.Value;

            this.selfFilter = false;

            // Only the dates are used, so any time of day in the combos is dropped.
            this.doseGraph.Navigate(this.ccStartDate.Value.Date, this.ccEndDate.Value.AddDays(1).Date, GraphNavigationMode.Free);
        }


        #endregion

        #region Filtering
        /// <summary>
        /// Shows or hides both series and their Y axes according to the two checkboxes, then
        /// rescales the graph. The history checkbox is enabled only while the dose checkbox is
        /// checked.
        /// </summary>
        private void cbcAccumulatedDose_CheckedChanged(object sender, CommandEventArgs e)
        {
            this.Cursor = Cursors.AppStarting;
            this.doseGraph.DoseRateSeries.Visible = this.cbcAccumulatedHistory.Checked;
            this.doseGraph.DoseSeries.Visible = this.cbcAccumulatedDose.Checked;

            this.doseManager.LogType = LogType.Unused;
            // Axis visibility and rescaling need a chart diagram; without one, only the series
            // visibility changes.
            if (this.doseGraph.ChartControl.Diagram != null)
            {
                ((XYDiagram)doseGraph.ChartControl.Diagram).SecondaryAxesY[0].Visible = this.cbcAccumulatedHistory.Checked;
                ((XYDiagram)doseGraph.ChartControl.Diagram).AxisY.Visible = this.cbcAccumulatedDose.Checked;
                doseGraph.UpdateTimeRange(false);
                doseGraph.UpdateYAxis();
            }

            this.Cursor = Cursors.Default;
            this.cbcAccumulatedHistory.Enabled = this.cbcAccumulatedDose.Checked;
        }

        /// <summary>
        /// Mirrors the dose handler; here the dose checkbox is enabled only while the history
        /// checkbox is checked.
        /// </summary>
        private void cbcAccumulatedHistory_CheckedChanged(object sender, CommandEventArgs e)
        {
            this.Cursor = Cursors.AppStarting;
            this.doseManager.LogType = LogType.Unused;
            this.doseGraph.DoseRateSeries.Visible = this.cbcAccumulatedHistory.Checked;
            this.doseGraph.DoseSeries.Visible = this.cbcAccumulatedDose.Checked;
            if (this.doseGraph.ChartControl.Diagram != null)
            {
                ((XYDiagram)doseGraph.ChartControl.Diagram).SecondaryAxesY[0].Visible = this.cbcAccumulatedHistory.Checked;
                ((XYDiagram)doseGraph.ChartControl.Diagram).AxisY.Visible = this.cbcAccumulatedDose.Checked;
                doseGraph.UpdateTimeRange(false);
                doseGraph.UpdateYAxis();
            }
            this.Cursor = Cursors.Default;
            this.cbcAccumulatedDose.Enabled = this.cbcAccumulatedHistory.Checked;
        }

        private void cbcDoseRateHistory_CheckedChanged(object sender, CommandEventArgs e)
        {
            this.Cursor = Cursors.AppStarting;
            this.doseManager.LogType = LogType.Unused;
            this.doseGraph.UpdateTimeRange(false);
            this.doseGraph.UpdateYAxis();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Builds 32×32 preview images for the two filter checkboxes from the chart series named
        /// "Dose" and "Dose Rate".
        /// </summary>
        private void GenerateSeriesPreviews()
        {
            this.cbcAccumulatedDose.Image = SeriesPreview.GeneratePreview(new Size(32, 32), this.doseGraph.ChartControl.Series["Dose"]);
            this.cbcAccumulatedHistory.Image = SeriesPreview.GeneratePreview(new Size(32, 32), this.doseGraph.ChartControl.Series["Dose Rate"]);
        }

        #endregion
        #region Navigation
        private void doseGraph_NavigationStarted(object sender, GraphNavigationEventArgs e)
        {
            this.BeginNavigation();
        }
        /// <summary>
        /// Checks the ribbon preset that matches the finished navigation and appends its name to
        /// the dose label after " | ". Free navigation leaves all four presets unchecked and the
        /// label suffix empty, so Left and Right then pan freely instead of by preset.
        /// </summary>
        private void doseGraph_NavigationFinished(object sender, GraphNavigationEventArgs e)
        {
            this.cmdYear.Checked = this.cmdMonth.Checked = this.cmdWeek.Checked = this.cmdDay.Checked = false;

            switch (e.Action.NavigationMode)
            {
                case GraphNavigationMode.Day:
                    this.cmdDay.Checked = true;
                    this.doseGraph.DoseLabelInterval = " | " + Strings.Day;
                    break;
                case GraphNavigationMode.Week:
                    this.cmdWeek.Checked = true;
                    this.doseGraph.DoseLabelInterval = " | " + Strings.Week;
                    break;
                case GraphNavigationMode.Month:
                    this.cmdMonth.Checked = true;
                    this.doseGraph.DoseLabelInterval = " | " + Strings.Month;
                    break;
                case GraphNavigationMode.Year:
                    this.cmdYear.Checked = true;
                    this.doseGraph.DoseLabelInterval = " | " + Strings.Year;
                    break;
                case GraphNavigationMode.Free:
                default:
                    this.doseGraph.DoseLabelInterval = "";
                    break;
            }

            this.EndNavigation();
        }


        /// <summary>
        /// Wait cursor while the graph navigates; EndNavigation restores the default cursor.
        /// </summary>
        private void BeginNavigation()
        {
            this.Cursor = Cursors.AppStarting;
        }

        private void EndNavigation()
        {
            this.Cursor = Cursors.Default;
        }

        private void cmdZoomBack_Click(object sender, CommandEventArgs e)
        {
            this.doseGraph.NavigateBack();
        }

        private void ZoomForward_Click(object sender, CommandEventArgs e)
        {
            this.doseGraph.NavigateForward();
        }

        private void Home_Click(object sender, CommandEventArgs e)
        {
            this.doseGraph.NavigateHome();
        }

        /// <summary>
        /// With a preset active, this steps back a whole day, week, month or year; otherwise the
        /// graph pans by its own amount.
        /// </summary>
        private void Left_Click(object sender, CommandEventArgs e)
        {
            if (this.cmdDay.Checked | this.cmdWeek.Checked | this.cmdMonth.Checked | this.cmdYear.Checked)
                this.PresetPan(-1);
            else
                this.doseGraph.PanLeft();
        }

        /// <summary>
        /// Forward counterpart of Left_Click.
        /// </summary>
        private void Right_Click(object sender, CommandEventArgs e)
        {
            if (this.cmdDay.Checked | this.cmdWeek.Checked | this.cmdMonth.Checked | this.cmdYear.Checked)
                this.PresetPan(1);
            else
                this.doseGraph.PanRight();
        }

        /// <summary>
        /// Steps the graph one preset unit from the left edge of its X axis. offset must be -1 or
        /// 1; any other value navigates nothing. Week steps snap to the culture's first day of
        /// week, while day, month and year steps move by one calendar unit.
        /// </summary>
        private void PresetPan(double offset)
        {
            // The reference comes from the chart's current axis minimum, not from the last preset
            // click.
            this.currentPanRef = (DateTime)((XYDiagram)doseGraph.ChartControl.Diagram).AxisX.Range.MinValue;

            DateTime end = this.currentPanRef;
            switch ((int)offset)
            {
                case -1: // Left
                    if (this.cmdDay.Checked)
                    {
                        // With the axis minimum on the 12th, this shows 11th to 12th.
                        this.doseGraph.Navigate(end.AddDays(-1), end, GraphNavigationMode.Day);
                    }
                    else if (this.cmdWeek.Checked)
                    {
                        // Starts from the day before the current start. With Monday weeks and a
                        // view starting Monday 17th, Sunday 16th snaps to Monday 10th, giving 10th
                        // to 17th.
                        this.currentPanRef = FindWeekStart(end.AddDays(offset > 0 ? 8 : -1));
                        this.doseGraph.Navigate(this.currentPanRef, end, GraphNavigationMode.Week);
                    }
                    else if (this.cmdMonth.Checked)
                    {
                        // From 1 March this shows 1 February to 1 March.
                        this.doseGraph.Navigate(this.currentPanRef.AddMonths(-1), this.currentPanRef, GraphNavigationMode.Month);
                    }
                    else if (this.cmdYear.Checked)
                    {
                        this.doseGraph.Navigate(this.currentPanRef.AddYears(-1), this.currentPanRef, GraphNavigationMode.Year);
                    }
                    break;
                case 1: // Right
                    if (this.cmdDay.Checked)
                    {
                        // With the axis minimum on the 12th, this shows 13th to 14th.
                        this.doseGraph.Navigate(this.currentPanRef.AddDays(1), this.currentPanRef.AddDays(2), GraphNavigationMode.Day);
                    }
                    else if (this.cmdWeek.Checked)
                    {
                        // Monday 10th plus 8 days is Tuesday 18th, which snaps to Monday 17th; the
                        // view then runs from 17th to 24th.
                        this.currentPanRef = FindWeekStart(this.currentPanRef.AddDays(offset > 0 ? 8 : -1));
                        this.doseGraph.Navigate(this.currentPanRef, this.currentPanRef.AddDays(7), GraphNavigationMode.Week);
                    }
                    else if (this.cmdMonth.Checked)
                    {
                        // From 1 March this shows 1 April to 1 May.
                        this.doseGraph.Navigate(this.currentPanRef.AddMonths(1), this.currentPanRef.AddMonths(1).AddMonths(1), GraphNavigationMode.Month);
                    }
                    else if (this.cmdYear.Checked)
                    {
                        this.doseGraph.Navigate(this.currentPanRef.AddYears(1), this.currentPanRef.AddYears(1).AddYears(1), GraphNavigationMode.Year);
                    }
                    break;
            }
        }

        /// <summary>
        /// Drops the time of day, then steps back one day at a time to the current culture's first
        /// day of week, taking at most six steps. With Sunday first, Wednesday 13th gives Sunday
        /// 10th. A date that already falls on that day comes back as its own midnight.
        /// </summary>
        private static DateTime FindWeekStart(DateTime date)
        {
            DateTime start = new DateTime(date.Year, date.Month, date.Day);
            while (start.DayOfWeek != CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
                start = start.AddDays(-1);
            return start;
        }

        /// <summary>
        /// Shows today from midnight to the next midnight and checks only Day.
        /// </summary>
        private void cmdDay_Click(object sender, CommandEventArgs e)
        {
            this.currentPanRef = DateTime.Today;
            this.doseGraph.Navigate(currentPanRef, currentPanRef.AddDays(1), GraphNavigationMode.Day);
            this.cmdWeek.Checked = this.cmdMonth.Checked = this.cmdYear.Checked = false;
            this.cmdDay.Checked = true;
        }

        /// <summary>
        /// Shows the current week: seven days from the culture's first day of week.
        /// </summary>
        private void cmdWeek_Click(object sender, CommandEventArgs e)
        {
            DateTime now = DateTime.Today;
            this.currentPanRef = FindWeekStart(now);
            this.doseGraph.Navigate(currentPanRef, currentPanRef.AddDays(7), GraphNavigationMode.Week);
            this.cmdDay.Checked = this.cmdMonth.Checked = this.cmdYear.Checked = false;
            this.cmdWeek.Checked = true;
        }

        /// <summary>
        /// Shows the first of this month up to the first of next month.
        /// </summary>
        private void cmdMonth_Click(object sender, CommandEventArgs e)
        {
            DateTime now = DateTime.Today;
            this.currentPanRef = new DateTime(now.Year, now.Month, 1);
            this.doseGraph.Navigate(currentPanRef, currentPanRef.AddMonths(1), GraphNavigationMode.Month);
            this.cmdDay.Checked = this.cmdWeek.Checked = this.cmdYear.Checked = false;
            this.cmdMonth.Checked = true;
        }

        /// <summary>
        /// Shows the whole current year, 1 January up to the next 1 January.
        /// </summary>
        private void cmdYear_Click(object sender, CommandEventArgs e)
        {
            DateTime now = DateTime.Today;
            this.currentPanRef = new DateTime(now.Year, 1, 1);
            this.doseGraph.Navigate(currentPanRef, new DateTime(now.Year + 1, 1, 1), GraphNavigationMode.Year);
            this.cmdDay.Checked = this.cmdWeek.Checked = this.cmdMonth.Checked = false;
            this.cmdYear.Checked = true;
        }
        #endregion
        #region Helper methods

        /// <summary>
        /// Opens each file in the Manuals folder beside the executable whose name without extension
        /// ends with the user culture's two-letter code, ignoring case. With "de-DE",
        /// "Manual_DE.pdf" opens. Every match is opened, and any exception is swallowed.
        /// </summary>
        private void cmdHelp_Click(object sender, CommandEventArgs e)
        {
            try
            {
                var UILang = CultureInfo.CreateSpecificCulture(Properties.Settings.Default.UserCulture);
                var UILanguageCode = UILang.TwoLetterISOLanguageName;

                var assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var manualFiles = Directory.GetFiles(Path.Combine(assemblyLocation, "Manuals"));

                foreach (var manual in manualFiles)
                {
                    if (Path.GetFileNameWithoutExtension(manual).ToLower().EndsWith(UILanguageCode.ToLower()))
                    {
                        Process.Start(manual);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the dialog on the UI thread; from another thread it posts itself there with
        /// BeginInvoke and returns without waiting for the dialog.
        /// </summary>
        private void InvokeInfoDialog(string text, string title, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeInfoDialogDelegate(InvokeInfoDialog), new object[] { text, title, icon, buttons });
                return;
            }

            InfoDialog.Show(text, title, icon, buttons);
        }

        /// <summary>
        /// Enables or disables the four data-dependent ribbon groups and the navigation commands
        /// together. After DoEvents, the navigation group is set to the opposite state and straight
        /// back, so it ends at available.
        /// </summary>
        private void SwitchDataAvailable(bool available)
        {
            this.SwitchNavigationAbility(available);

            this.ribbonGroupNavigation.Enabled = this.ribbonGroupDataFilter.Enabled = this.ribbonGroupNavigationAdvanced.Enabled = this.ribbonGroupExport.Enabled = available;

            Application.DoEvents();

            this.ribbonGroupNavigation.Enabled = !available;
            this.ribbonGroupNavigation.Enabled = available;
        }

        /// <summary>
        /// Left, Right and the zoom commands change only when the graph has undo actions; otherwise
        /// they keep their current state. Home follows enabled every time.
        /// </summary>
        private void SwitchNavigationAbility(bool enabled)
        {
            if (this.doseGraph.UndoActions.Count > 0)
            {
                this.cmdRight.Enabled = enabled;
                this.cmdLeft.Enabled = enabled;
                this.cmdZoomBack.Enabled = enabled;
                this.cmdZoomForward.Enabled = enabled;
            }

            this.cmdHome.Enabled = enabled;
        }

        /// <summary>
        /// Closes owned forms whose exact type is PDMSettings; every other owned form stays open.
        /// </summary>
        private void AbortDialogs()
        {
            foreach (Form form in this.OwnedForms)
            {
                if (form.GetType() == typeof(PDMSettings))
                    form.Close();
            }
        }
        #endregion
        #region Nested members

        /// <summary>
        /// These delegates carry calls onto the UI thread through BeginInvoke.
        /// </summary>
        private delegate void InitPDMFinishDelegate(bool inCradle);

        private delegate void InvokeInfoDialogDelegate(string text, string title, MessageBoxIcon icon, MessageBoxButtons buttons);

        private delegate void SetVisibleDelegate();
        #endregion

        #region Strings
        /// <summary>
        /// A null value is stored as an empty string.
        /// </summary>
        public string StatusText { get { return this.cmdStatusText.Text; } set { this.cmdStatusText.Text = value ?? string.Empty; } }

        /// <summary>
        /// Keys name images in ilIcons, the status bar's image list; null clears the icon.
        /// </summary>
        public string StatusImageKey { get { return this.cmdStatusText.ImageKey; } set { this.cmdStatusText.ImageKey = value; } }

        /// <summary>
        /// Sets the status text with the Exclamation icon; WaitText does the same with the
        /// Hourglass icon.
        /// </summary>
        public string InfoText { get { return this.StatusText; } set { this.StatusText = value; this.StatusImageKey = "Exclamation"; } }

        public string WaitText { get { return this.StatusText; } set { this.StatusText = value; this.StatusImageKey = "Hourglass"; } }

        public static bool ReloadClicked { get { return FrmMain.reloadClicked; } set { FrmMain.reloadClicked = value; } }

        public static bool IgnoreConnect { get { return FrmMain.ignoreConnect; } set { FrmMain.ignoreConnect = value; } }

        public string PDMConnectFailure { get; set; }

        public string ConnectFailure { get; set; }


        /// <summary>
        /// The setter discards its value; the tab caption comes from HomeTabText in OnShown.
        /// </summary>
        public string MainTabCaption { get { return this.ribbonTab1.Text; } set { } }

        /// <summary>
        /// Stores the text and shows it in the status bar at once.
        /// </summary>
        public string ReadyText { get { return this.readyText; } set { this.readyText = this.StatusText = value; } }

        public string NoDosimeterConnectedText { get; set; }

        public string DosimeterConnectedText { get; set; }

        public string CommunicatingText { get; set; }

        public string NavigationGroupText { get { return this.ribbonGroupNavigation.Text; } set { this.ribbonGroupNavigation.Text = value; } }

        /// <summary>
        /// Command text properties like this one write the button caption and its super-tip header
        /// together; the ToolTip properties set the super-tip body.
        /// </summary>
        public string ZoomForwardCommandText { get { return this.cmdZoomForward.Text; } set { this.cmdZoomForward.Text = this.cmdZoomForward.SuperTipSettings.HeaderText = value; } }

        public string ZoomForwardCommandToolTip { get { return this.cmdZoomForward.SuperTipSettings.Text; } set { this.cmdZoomForward.SuperTipSettings.Text = value; } }

        public string ZoomBackCommandText { get { return this.cmdZoomBack.Text; } set { this.cmdZoomBack.Text = this.cmdZoomBack.SuperTipSettings.HeaderText = value; } }

        public string ZoomBackCommandToolTip { get { return this.cmdZoomBack.SuperTipSettings.Text; } set { this.cmdZoomBack.SuperTipSettings.Text = value; } }

        public string HomeCommandText { get { return this.cmdHome.Text; } set { this.cmdHome.Text = this.cmdHome.SuperTipSettings.HeaderText = value; } }

        public string HomeCommandToolTip { get { return this.cmdHome.SuperTipSettings.Text; } set { this.cmdHome.SuperTipSettings.Text = value; } }

        public string LeftCommandText { get { return this.cmdLeft.Text; } set { this.cmdLeft.Text = this.cmdLeft.SuperTipSettings.HeaderText = value; } }

        public string LeftCommandToolTip { get { return this.cmdLeft.SuperTipSettings.Text; } set { this.cmdLeft.SuperTipSettings.Text = value; } }

        public string RightCommandText { get { return this.cmdRight.Text; } set { this.cmdRight.Text = this.cmdRight.SuperTipSettings.HeaderText = value; } }

        public string RightCommandToolTip { get { return this.cmdRight.SuperTipSettings.Text; } set { this.cmdRight.SuperTipSettings.Text = value; } }

        public string DayCommandText { get { return this.cmdDay.Text; } set { this.cmdDay.Text = this.cmdDay.SuperTipSettings.HeaderText = value; } }

        public string DayCommandToolTip { get { return this.cmdDay.SuperTipSettings.Text; } set { this.cmdDay.SuperTipSettings.Text = value; } }

        public string WeekCommandText { get { return this.cmdWeek.Text; } set { this.cmdWeek.Text = this.cmdWeek.SuperTipSettings.HeaderText = value; } }

        public string WeekCommandToolTip { get { return this.cmdWeek.SuperTipSettings.Text; } set { this.cmdWeek.SuperTipSettings.Text = value; } }

        public string MonthCommandText { get { return this.cmdMonth.Text; } set { this.cmdMonth.Text = this.cmdMonth.SuperTipSettings.HeaderText = value; } }

        public string MonthCommandToolTip { get { return this.cmdMonth.SuperTipSettings.Text; } set { this.cmdMonth.SuperTipSettings.Text = value; } }

        public string YearCommandText { get { return this.cmdYear.Text; } set { this.cmdYear.Text = this.cmdYear.SuperTipSettings.HeaderText = value; } }

        public string YearCommandToolTip { get { return this.cmdYear.SuperTipSettings.Text; } set { this.cmdYear.SuperTipSettings.Text = value; } }

        public string AdvancedNavigationGroupText { get { return this.ribbonGroupNavigationAdvanced.Text; } set { this.ribbonGroupNavigationAdvanced.Text = value; } }
        public string ExportGroupText { get { return this.ribbonGroupExport.Text; } set { this.ribbonGroupExport.Text = value; } }
        public string ExportCsvCommandText { get { return this.cmdExportCsv.Text; } set { this.cmdExportCsv.Text = this.cmdExportCsv.SuperTipSettings.HeaderText = value; } }
        public string ExportCsvCommandToolTip { get { return this.cmdExportCsv.SuperTipSettings.Text; } set { this.cmdExportCsv.SuperTipSettings.Text = value; } }

        public string ExitCommandText { get { return this.cmdExit.Text; } set { this.cmdExit.Text = this.cmdExit.SuperTipSettings.HeaderText = value; } }

        public string ExitCommandToolTip { get { return this.cmdExit.SuperTipSettings.Text; } set { this.cmdExit.SuperTipSettings.Text = value; } }

        public string ProgramOptionsCommandText { get { return cmdProgramOptions.Text; } set { this.cmdProgramOptions.Text = this.cmdProgramOptions.SuperTipSettings.HeaderText = value; } }

        public string InconsistentDoseHistoryTitleText { get; set; }

        /// <summary>
        /// Format string whose {0} receives the device ID.
        /// </summary>
        public string InconsistentDoseHistoryText { get; set; }
        
        /// <summary>
        /// Also sets the window title at once; disconnect restores the title from this value.
        /// </summary>
        public string DefaultWindowTitle { get { return this.defaultWindowTitle; } set { this.defaultWindowTitle = this.Text = value; } }

        public string OpenedFileWindowTitle { get; set; }

        /// <summary>
        /// Format string whose {0} receives the device ID when a device connects.
        /// </summary>
        public string ConnectedWindowTitle { get; set; }

        public string NewDataAvailableTitle { get; set; }

        public string NewDataAvailableText { get; set; }

        public string CommunicationErrorText { get; set; }

        public string AccumulatedDoseSerieText { get { return cbcAccumulatedDose.Text; } set { this.cbcAccumulatedDose.Text = this.cbcAccumulatedDose.SuperTipSettings.HeaderText = value; } }

        public string AccumulatedDoseSerieToolTip { get { return cbcAccumulatedDose.SuperTipSettings.Text; } set { this.cbcAccumulatedDose.SuperTipSettings.Text = value; } }

        public string AccumulatedHistorySerieText { get { return cbcAccumulatedHistory.Text; } set { this.cbcAccumulatedHistory.Text = this.cbcAccumulatedHistory.SuperTipSettings.HeaderText = value; } }

        public string AccumulatedHistorySerieToolTip { get { return cbcAccumulatedHistory.SuperTipSettings.Text; } set { this.cbcAccumulatedHistory.SuperTipSettings.Text = value; } }

        public string DataFilterText { get { return this.ribbonGroupDataFilter.Text; } set { this.ribbonGroupDataFilter.Text = value; } }

        public string HelpFilterText { get { return this.ribbonGroupHelp.Text; } set { this.ribbonGroupHelp.Text = value; } }

        public string HomeTabText { get { return this.homeTabText; } set { this.homeTabText = value; } }

        public string StartDateToolTipText { get; set; }

        public string EndDateToolTipText { get; set; }

        /// <summary>
        /// The getter reads the start combo; the setter writes both combos.
        /// </summary>
        public string TodayText { get { return this.ccStartDate.TodayButtonText; } set { this.ccStartDate.TodayButtonText = this.ccEndDate.TodayButtonText = value; } }

        /// <summary>
        /// Reads and writes the panel manager's built-in auto-hide text.
        /// </summary>
        public string AutoHideToolTipText { get { return this.uiPanelManager.BuiltInTexts[PanelsBuiltInText.AutoHideText]; } set { this.uiPanelManager.BuiltInTexts[PanelsBuiltInText.AutoHideText] = value; } }

        #endregion

    }
}
