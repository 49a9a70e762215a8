/*
 * Drives the DoseViewer program end to end from xUnit. ProgramFixture runs the program's entry
 * point once per process on a background STA thread. It waits until the main window is visible and
 * the cradle's dosimeter is loaded, and at the end it exits the program through the Exit ribbon
 * command. DoseViewerTests reads the form's private fields by reflection, runs its checks on the
 * form's thread through Invoke, and posts clicks with BeginInvoke so that a modal dialog cannot
 * block the test thread. Dock sets the FTSTUB_PDM_* environment variables, then polls through
 * Loaded until the program has read, cached and shown that dosimeter, recording and closing any
 * message dialogs along the way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Models;
using AlertLib.PAL;
using AlertLib.RealPDM;
using AlertLib.Util;
using DoseViewer;
using DoseViewer.Controls;
using DoseViewer.Localization;
using DoseViewer.Properties;
using Janus.Windows.Ribbon;
using Janus.Windows.UI.Dock;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program, started through its entry point on a UI thread of its own. Its window starts the
    /// cradle manager when shown, which can happen once in a process, so the tests that need the
    /// cradle manager share it (collection "Program"); at the end it exits through its Exit command.
    /// </summary>
    public sealed class ProgramFixture : IDisposable
    {
        /// <summary>
        /// Null until Start has run. It is the guard that makes Start run the program only once,
        /// and it lets Dispose skip the exit when no program was started.
        /// </summary>
        private static Thread ui;

        /// <summary>
        /// Assigned inside the wait predicate of Start from Application.OpenForms, so it holds the
        /// main window as soon as that window is listed.
        /// </summary>
        public static FrmMain Form { get; private set; }

        public static void Start()
        {
            // Every DoseViewerTests constructor calls Start, so all calls after the first return
            // here and reuse the running program.
            if (ui != null)
                return;
            // StandIn is prepared with the adapter plugged and the dosimeter docked before the
            // program starts, so its first load finds the usual dosimeter.
            StandIn.Init();
            StandIn.Plugged = StandIn.Docked = true;
            // Mono posts every thread's BackgroundWorker results through one control, made on the thread
            // that first needs it: that must not be the program's thread, which ends before later tests.
            new WindowsFormsSynchronizationContext().Dispose();
            // Invoking the entry point with a null argument array only works for a parameterless
            // entry point. IsBackground keeps this thread from holding the test process open if
            // the program never returns.
            ui = new Thread(() => typeof(FrmMain).Assembly.EntryPoint.Invoke(null, null)) { IsBackground = true };
            // Windows Forms windows and the clipboard need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            // Taken before the program starts, so the cache file written by the first load counts
            // as fresh in Loaded.
            DateTime since = DateTime.Now;
            ui.Start();
            // Polls for up to 30 seconds. The form may already be listed before it is shown, so
            // the test goes on only once it is also visible.
            Assert.True(StandIn.WaitFor(() => (Form = Application.OpenForms.OfType<FrmMain>().FirstOrDefault()) != null && Form.Visible, 30000));
            DoseViewerTests.Loaded(StandIn.PdmSerial, since);
        }

        public void Dispose()
        {
            if (ui == null)
                return;
            // Click only posts the command, so the Join below is what waits, up to 20 seconds, for
            // the entry point to return.
            DoseViewerTests.Click(DoseViewerTests.Field<CommandBase>("cmdExit"));
            Assert.True(ui.Join(20000));
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }

    [Collection("Program")]
    public class DoseViewerTests : IDisposable
    {
        /// <summary>
        /// Static, so it is shared by every test. CloseDialogs fills it on the form's thread with
        /// "caption|text" entries, and the tests that assert on it clear it first.
        /// </summary>
        private static readonly List<string> dialogs = new List<string>();
        /// <summary>
        /// Set by DockNew, so that Dispose docks the usual dosimeter again after a test has used
        /// another one.
        /// </summary>
        private bool otherDosimeter;

        public DoseViewerTests()
        {
            ProgramFixture.Start();
        }

        /// <summary>
        /// The tests' usual dosimeter goes back into the cradle, and the program loads it, before
        /// the next test.
        /// </summary>
        public void Dispose()
        {
            // Undoes an undocking the test may have left behind.
            StandIn.Docked = true;
            // Passing null for rate and inconsistency removes those environment variables, so the
            // usual dosimeter comes back without the test's dose rate or inconsistency.
            if (otherDosimeter)
                Dock(StandIn.PdmSerial, StandIn.FlashFile, null, null);
        }

        internal static T Field<T>(string name)
        {
            // GetField returns null for an unknown or non-private name, and the GetValue call then
            // throws a NullReferenceException, so a renamed field fails the test here.
            return (T)typeof(FrmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ProgramFixture.Form);
        }

        internal static T Member<T>(object owner, string name)
        {
            // Only finds fields declared on the owner's runtime type, not private fields of its
            // base classes.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static T UI<T>(Func<T> job)
        {
            // Control.Invoke blocks until the job has run on the form's thread and hands its
            // result back as object, hence the cast. Jobs with nothing to return give 0.
            return (T)ProgramFixture.Form.Invoke(job);
        }

        internal static void Raise(Control control, string method, EventArgs e)
        {
            // The protected On... method is chosen by the exact runtime type of e. For example, a
            // MouseEventArgs selects OnMouseDown(MouseEventArgs), while EventArgs.Empty selects
            // OnClick(EventArgs).
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static Control ViewOf(CommandBase command)
        {
            // A ribbon command has no public control, so its non-public View property supplies the
            // control that receives the raised click.
            return (Control)typeof(CommandBase).GetProperty("View", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(command);
        }

        /// <summary>Clicks a ribbon command; what it opens may be modal, so this does not wait.</summary>
        internal static void Click(CommandBase command)
        {
            // Returns at once. Any exception from the click is raised on the form's thread, not in
            // the test.
            ProgramFixture.Form.BeginInvoke((Action)(() => Raise(ViewOf(command), "OnClick", EventArgs.Empty)));
        }

        internal static void Wait(Func<bool> condition, bool closeDialogs = false)
        {
            // Polls for up to 60 seconds. CloseDialogs always returns true, so when closeDialogs
            // is set it closes the open dialogs in every round and never stops the condition from
            // being evaluated, on the form's thread.
            Assert.True(StandIn.WaitFor(() => (!closeDialogs || CloseDialogs()) && UI(condition), 60000));
        }

        /// <summary>Notes caption and text of the open message dialogs and closes them.</summary>
        private static bool CloseDialogs()
        {
            return UI(() =>
            {
                // Only windows whose type is exactly Form are treated as message dialogs. FrmMain,
                // ProgramOptions and PDMSettings are derived types and stay open. ToList takes a
                // copy first, because closing a form changes Application.OpenForms.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == typeof(Form)).ToList())
                {
                    // Labels are joined without a separator. A dialog captioned "A" with labels
                    // "B" and "C" is noted as "A|BC", which matches the tests' caption + "|" +
                    // text.
                    dialogs.Add(dialog.Text + "|" + string.Join("", dialog.Controls[0].Controls.OfType<Label>().Select(l => l.Text)));
                    dialog.Close();
                }
                return true;
            });
        }

        internal static DoseManager Doses
        {
            get { return Field<DoseManager>("doseManager"); }
        }

        private static List<SyncOccasion> SyncOccasions(RealPDM pdm)
        {
            // The record gains one entry per synchronisation, so the tests count these entries to
            // see how many loads happened and read each load's status.
            return UI(() => pdm.Record.Header.RecordEntries.GetById(RecordEntryId.CradleSyncOccasion).Cast<MemSegmentRecordEntry<SyncOccasion>>().Select(e => e.Data).ToList());
        }

        /// <summary>
        /// Puts a dosimeter into the cradle (serial number, flash file, dose rate, consistency) and
        /// waits until the program has read it, cached it and shown it.
        /// </summary>
        internal static RealPDM Dock(uint serial, string flash, string rate, string inconsistent)
        {
            DateTime since = DateTime.Now.AddSeconds(-1);
            // SetEnvironmentVariable with null deletes the variable, so a null rate or
            // inconsistency means none is asked for. The serial is set last, after the other
            // three.
            Environment.SetEnvironmentVariable("FTSTUB_PDM_DOSE_RATE", rate);
            Environment.SetEnvironmentVariable("FTSTUB_PDM_INCONSISTENT", inconsistent);
            Environment.SetEnvironmentVariable("FTSTUB_PDM_FLASH", flash);
            Environment.SetEnvironmentVariable("FTSTUB_PDM_SERIAL", serial.ToString());
            return Loaded(serial, since);
        }

        private RealPDM DockNew(uint serial, string rate, string inconsistent = null)
        {
            otherDosimeter = true;
            // The flash file is named after the serial, for example 7001.bin. Deleting it and its
            // cache file makes the program meet the dosimeter as a new one and write a fresh
            // cache.
            string flash = Path.Combine(StandIn.Folder, serial + ".bin");
            File.Delete(flash);
            File.Delete(PDMStateManager.GetCacheFileName(serial));
            return Dock(serial, flash, rate, inconsistent);
        }

        /// <summary>
        /// Waits until the program has read, cached and shown the dosimeter; it is idle before a
        /// dosimeter is changed, so only that load writes the cache file.
        /// </summary>
        internal static RealPDM Loaded(uint serial, DateTime since)
        {
            RealPDM pdm = null;
            // The dosimeter counts as loaded when the cradle's current dosimeter has this serial,
            // the dose manager shows that same object, and the cursor is back to the default. Its
            // cache file must also have been written since the given time. For a missing file,
            // File.GetLastWriteTime returns a date in 1601, so the condition stays false until the
            // cache exists.
            Wait(() => (pdm = CradleManager.Instance.CurrentPDM) != null && pdm.ID == serial && Doses.PDM == pdm && ProgramFixture.Form.Cursor == Cursors.Default
                && File.GetLastWriteTime(PDMStateManager.GetCacheFileName(serial)) >= since, true);
            return pdm;
        }

        // ------------------------------------------------------------ the window

        [Fact]
        public void TheWindowOpensWithItsRibbonPanelsGraphAndGridInItsTexts()
        {
            var form = ProgramFixture.Form;
            UI(() =>
            {
                // Either title is accepted, because a test may run while a dosimeter is connected
                // or while none is.
                Assert.Contains(form.Text, new[] { Strings.MainForm_DefaultWindowTitle, Strings.MainForm_ConnectedWindowTitle });
                Assert.Equal(Strings.MainForm_HomeTabText, Field<RibbonTab>("ribbonTab1").Text);
                Assert.Equal(Strings.MainForm_NavigationGroupText, Field<RibbonGroup>("ribbonGroupNavigation").Text);
                Assert.Equal(Strings.MainForm_WeekCommandText, Field<ButtonCommand>("cmdWeek").Text);
                Assert.Equal(Strings.MainForm_AccumulatedDoseSerieText, Field<CheckBoxCommand>("cbcAccumulatedDose").Text);
                Assert.Equal(Strings.DoseGraphPanel_Text, Field<UIPanel>("uiPanelDoseGraph").Text);
                Assert.Equal(Strings.DoseHistoryPanel_Text, Field<UIPanel>("uiPanelDoseGrid").Text);
                Assert.Equal(Strings.InfoPanel_DoseInfoText, Field<InfoPanel>("infoPanel").DoseInfoText);
                foreach (var name in new[] { "ribbon", "ribbonStatusBar", "UiPanelLeft", "doseGraph" })
                    Assert.True(Field<Control>(name).Visible, name);
                return 0;
            });
        }

        [Fact]
        public void ProgramOptionsStoresTheChosenLanguageForTheNextStart()
        {
            // Set only in memory. Reload after accepting discards it, so the assertion sees only
            // what the options dialog itself saved.
            Settings.Default.UserCulture = "de-DE";
            dialogs.Clear();
            Click(Field<CommandBase>("cmdProgramOptions"));
            ProgramOptions options = null;
            Wait(() => (options = Application.OpenForms.OfType<ProgramOptions>().FirstOrDefault()) != null);
            // Posted, because accepting shows a modal message that would block an Invoke.
            ProgramFixture.Form.BeginInvoke((Action)(() => ((Button)options.AcceptButton).PerformClick()));
            // Closing dialogs while waiting also records the language-changed message, which is
            // asserted below.
            Wait(() => !options.Visible, true);
            Settings.Default.Reload();
            Assert.Equal("en-US", Settings.Default.UserCulture);
            Assert.Contains(Strings.ProgramOptions_LanguageChangedCaption + "|" + Strings.ProgramOptions_LanguageChangedText, dialogs);
        }

        [Fact]
        public void APasswordSetInTheProgramOptionsLocksTheDosimeterSettings()
        {
            PDMSettings.RememberPassword = false;
            Click(Field<CommandBase>("cmdProgramOptions"));
            ProgramOptions options = null;
            Wait(() => (options = Application.OpenForms.OfType<ProgramOptions>().FirstOrDefault()) != null);
            UI(() =>
            {
                foreach (string box in new[] { "txtNewPassword", "txtVerifyPassword" })
                    Member<TextBox>(options, box).Text = "1234";
                ((Button)options.AcceptButton).PerformClick();
                return 0;
            });
            Wait(() => !options.Visible);
            try
            {
                var settings = Member<Button>(Field<InfoPanel>("infoPanel"), "btnSettings");
                ProgramFixture.Form.BeginInvoke((Action)(() => settings.PerformClick()));
                PDMSettings dialog = null;
                // The settings dialog is owned by the main window, so it is found through
                // OwnedForms rather than among all open forms.
                Wait(() => (dialog = ProgramFixture.Form.OwnedForms.OfType<PDMSettings>().FirstOrDefault()) != null && dialog.Visible);
                UI(() =>
                {
                    // With a password set, only the locked tab page is left in the dialog.
                    Assert.Equal(new[] { "uiTabPageLocked" }, Member<TabControl>(dialog, "uiTab").TabPages.Cast<TabPage>().Select(p => p.Name));
                    Assert.Equal(Strings.DosimeterSettingsDialog_ResetConfirmationText, dialog.ResetConfirmationText);
                    dialog.Close();
                    return 0;
                });
            }
            finally
            {
                // Runs even when an assertion fails. It stores the hash of an empty password again
                // and saves it, so the password set by this test does not carry over.
                Settings.Default.Password = PasswordUtils.CalculateMD5(string.Empty);
                Settings.Default.Save();
            }
        }

        [Fact]
        public void TheLanguageSurvivesASaveAndReloadOfTheSettings()
        {
            // A first start: the stored settings are gone, and the language read is the default one.
            Settings.Default.Save();
            // The newest user.config under local application data is the one that Save has just
            // written.
            File.Delete(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                .GetFiles("user.config", SearchOption.AllDirectories).OrderBy(f => f.LastWriteTimeUtc).Last().FullName);
            // With the file gone, Reload yields the default language. The save-and-reload pair
            // that follows checks that this value round-trips.
            Settings.Default.Reload();
            Assert.Equal("en-US", Settings.Default.UserCulture);
            Settings.Default.Save();
            Settings.Default.Reload();
            Assert.Equal("en-US", Settings.Default.UserCulture);
        }

        [Fact]
        public void HelpOpensTheManualOfTheUsersLanguage()
        {
            // Mono runs an executable file it is asked to open: this German "manual" notes that.
            string manual = Path.Combine(Path.GetDirectoryName(typeof(FrmMain).Assembly.Location), "Manuals", "Test_de.sh");
            // A marker that the script creates when it runs, so its existence shows that the
            // manual was opened.
            string opened = Path.Combine(StandIn.Folder, "opened");
            File.WriteAllText(manual, "#!/bin/sh\ntouch " + opened + "\n");
            // The script must be executable for Mono to run it.
            Process.Start("chmod", "+x " + manual).WaitForExit();
            // With German chosen, the help command opens this _de file. The finally block deletes
            // it and puts the language back even if the wait fails.
            Settings.Default.UserCulture = "de-DE";
            try
            {
                Click(Field<CommandBase>("btnHelpPDF"));
                Assert.True(StandIn.WaitFor(() => File.Exists(opened)));
            }
            finally
            {
                File.Delete(manual);
                Settings.Default.UserCulture = "en-US";
            }
        }

        [Fact]
        public void DataFilterBoxesHideAndShowTheirSeriesOncePerPress()
        {
            var dose = Field<CheckBoxCommand>("cbcAccumulatedDose");
            var history = Field<CheckBoxCommand>("cbcAccumulatedHistory");
            var series = Field<DoseGraph>("doseGraph").DoseSeries;
            // Left button, one click, at point (1, 1).
            var press = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            // A press on the check box hides the accumulated dose series and disables the history
            // box, both at once.
            UI(() => { Raise(dose.CheckBox, "OnMouseDown", press); return 0; });
            Assert.False(UI(() => series.Visible || history.Enabled));
            // A press on the label inside the same command's view toggles both back. Seeing the
            // series again after one press shows that each press toggles only once.
            UI(() => { Raise(ViewOf(dose).Controls.OfType<Label>().Single(), "OnMouseDown", press); return 0; });
            Assert.True(UI(() => series.Visible && history.Enabled));
        }

        // ------------------------------------------------------------ the dose history

        [Fact]
        public void ADockedDosimetersHistoryIsReadCachedAndShownByTheWeek()
        {
            var form = ProgramFixture.Form;
            var progress = new List<string>();
            // Records the status text followed by the visibility of the progress bar at each
            // progress event. For example, "…" + true means the communicating text was shown with
            // the bar visible.
            ProgressChangedEventHandler note = (s, e) => progress.Add(form.StatusText + Field<CommandBase>("cmdProgressBar").Visible);
            CradleManager.Instance.ProgressChanged += note;
            RealPDM pdm;
            try
            {
                pdm = DockNew(7001, "2.56");
            }
            finally
            {
                // Removed in finally, so the handler cannot fire during later tests.
                CradleManager.Instance.ProgressChanged -= note;
            }
            Assert.Contains(Strings.MainForm_CommunicatingText + true, progress);
            ManagedDoseLog week = UI(() => Doses.FilteredLog);
            // The weekly view starts on the culture's first day of the week, read on the form's
            // thread.
            Assert.Equal(UI(() => CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek), Doses.StartTime.DayOfWeek);
            Assert.Equal(Doses.StartTime, week.FirstSample.StartTime);
            // One sample per hour: a week spanning 48 hours from the first start to the last time
            // would hold 48 samples.
            Assert.Equal((week.LastSample.Time - week.FirstSample.StartTime).TotalHours, week.Count);
            Assert.All(week, s => Assert.Equal(2.56, s.DoseRate, 4));
            // Each sample adds rate × 1 hour, so the week's delta dose is 2.56 × Count.
            Assert.Equal(2.56 * week.Count, week.DeltaDose, 4);
            Assert.Equal(week.Count, UI(() => Field<DoseLogGrid>("doseLogGrid").Controls.OfType<DataGridView>().Single().RowCount));
            // 14 days and the hour up to the start of the log, as the dosimeter reports it
            Assert.Equal(2.56 * (14 * 24 + 1), Doses.SourceLog.LastSample.Dose, 3);
            string info = UI(() => Field<InfoPanel>("infoPanel").Controls.OfType<GroupBox>().First().Controls.OfType<Label>().Single().Text);
            Assert.Contains("7001", info);
            // The info panel shows the total dose divided by 1000 to three decimals: 2.56 × 337 =
            // 862.72, so "0.863".
            Assert.Contains((2.56 * (14 * 24 + 1) / 1000).ToString("0.000"), info);
            Assert.Equal(string.Format(Strings.MainForm_ConnectedWindowTitle, 7001), UI(() => form.Text));
            Assert.False(UI(() => Field<InfoPanel>("infoPanel").ReadOnly));
            // The dosimeter just loaded is first in the list of recent dosimeters.
            Assert.Equal(PDMStateManager.GetCacheFileName(7001), Settings.Default.RecentDosimeters[0]);
            // The mask keeps only the Ok and Error flags of the status, so other flags do not
            // affect the comparison.
            Assert.Equal(SyncStatus.Ok, SyncOccasions(pdm).Single().Status & (SyncStatus.Ok | SyncStatus.Error));
        }

        [Fact]
        public void UndockingResetsTheWindowAndDockingAgainMergesWithTheCache()
        {
            var pdm = DockNew(7003, "1");
            int samples = UI(() => Doses.SourceLog.Count);
            var infoPanel = Field<InfoPanel>("infoPanel");
            // The settings dialog is opened so that undocking can be seen to close it (OwnedForms
            // becomes empty).
            var settings = infoPanel.Controls.OfType<GroupBox>().First().Controls.OfType<Button>().Single();
            ProgramFixture.Form.BeginInvoke((Action)(() => settings.PerformClick()));
            Wait(() => ProgramFixture.Form.OwnedForms.OfType<PDMSettings>().Any());

            // A short response timeout lets the program notice the undocking quickly. It is set
            // back to 5000 before the dosimeter returns.
            pdm.Socket.ResponseTimeout = 300;
            StandIn.Docked = false;
            Wait(() => ProgramFixture.Form.Text == Strings.MainForm_DefaultWindowTitle && infoPanel.ReadOnly && ProgramFixture.Form.OwnedForms.Length == 0);
            Assert.Equal(Strings.MainForm_NoDosimeterConnectedText, UI(() => ProgramFixture.Form.StatusText));
            pdm.Socket.ResponseTimeout = 5000;
            StandIn.Docked = true;
            // Redocking reuses the same RealPDM object. A since time of now requires that the
            // merge writes the cache again.
            Assert.Same(pdm, Loaded(7003, DateTime.Now));

            // The second load adds a second sync occasion but no samples, so the merge with the
            // cache creates no duplicates. The version entry also stays single.
            Assert.Equal(2, SyncOccasions(pdm).Count);
            Assert.Equal(samples, UI(() => Doses.SourceLog.Count));
            Assert.Single(UI(() => pdm.Record.Header.RecordEntries.GetById(RecordEntryId.AlertViewVersion)));
        }

        [Fact]
        public void AnInconsistentHistoryIsReportedAndItsSyncMarkedFailed()
        {
            dialogs.Clear();
            // A non-null inconsistency value makes the docked dosimeter report an inconsistent
            // history.
            var pdm = DockNew(7002, "1", "1");
            // Dialogs are closed while waiting, which records the inconsistency message.
            Wait(() => dialogs.Count > 0, true);
            Assert.Contains(Strings.MainForm_InconsistentDoseHistoryTitleText + "|" + Strings.MainForm_InconsistentDoseHistoryText, dialogs);
            var failed = SyncOccasions(pdm).Last();
            Assert.Equal(SyncStatus.Error, failed.Status & (SyncStatus.Ok | SyncStatus.Error));
            Assert.Contains("second dose", failed.Message);
            // Despite the failed sync, the history that was read is still shown.
            Assert.NotEmpty(UI(() => Doses.SourceLog));
        }
    }
}
