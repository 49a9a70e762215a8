/*
 * UI tests that drive the main window through its commands, mouse and key handlers, grid, context
 * menus and dialogs, then check the shown time range, the selection and the clipboard. A class
 * fixture puts dosimeter 7008 in the cradle for the whole class and puts the usual one back
 * afterwards. xUnit builds a new test class instance for each test, so the constructor reactivates
 * the graph panel and Dispose re-docks before the next test. Helpers turn a time into a fraction
 * of the chart's width and replay mouse gestures at that fraction. UI runs each check against the
 * window, and Wait polls for asynchronous effects such as dialogs and clipboard ownership.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Models;
using AlertLib.PAL;
using AlertLib.RealPDM;
using DevExpress.XtraCharts;
using DoseViewer.Controls;
using Janus.Windows.CalendarCombo;
using Janus.Windows.GridEX;
using Janus.Windows.Ribbon;
using Janus.Windows.UI.Dock;
using Xunit;
using static Tests.DoseViewerTests;

namespace Tests
{
    /// <summary>
    /// These tests' own dosimeter is in the cradle while they run, with a new flash: 14 days of
    /// history up to the last full hour (the usual dosimeter's history depends on the tests run
    /// before). The usual dosimeter goes back in afterwards.
    /// </summary>
    public sealed class NavigationDosimeter : IDisposable
    {
        /// <summary>
        /// Serial of this class's own dosimeter; it also names its flash file in StandIn.Folder and
        /// is passed to Loaded when the settings test re-docks.
        /// </summary>
        public const uint Serial = 7008;

        public NavigationDosimeter()
        {
            ProgramFixture.Start();
            // Removing the cached state first means the history is built from the flash file
            // alone, not from whatever an earlier run left for this serial.
            File.Delete(PDMStateManager.GetCacheFileName(Serial));
            Dock(Serial, Path.Combine(StandIn.Folder, Serial + ".bin"), null, null);
        }

        public void Dispose()
        {
            // The settings test undocks, so the cradle is marked docked again before the usual
            // dosimeter is swapped back in.
            StandIn.Docked = true;
            Dock(StandIn.PdmSerial, StandIn.FlashFile, null, null);
        }
    }

    /// <summary>
    /// Navigating, selecting, copying and exporting the docked dosimeter's history, and its settings,
    /// as the user does it in the main window.
    /// </summary>
    [Collection("Program")]
    public class DoseViewerNavigationTests : IClassFixture<NavigationDosimeter>, IDisposable
    {
        /// <summary>
        /// Names of the preset commands, in the same order as the periods in the preset test;
        /// Checked reports them in this order.
        /// </summary>
        private static readonly string[] Presets = { "cmdDay", "cmdWeek", "cmdMonth", "cmdYear" };

        public DoseViewerNavigationTests(NavigationDosimeter dosimeter)
        {
            // Every test starts with the graph panel in front, because At and Mouse measure the
            // chart and some tests switch to the grid panel.
            UI(() => { Field<UIPanel>("uiPanelDoseGraph").Activate(); return 0; });
        }

        public void Dispose()
        {
            // Restores the docked state even if a test that undocks fails before its own re-dock.
            StandIn.Docked = true;
        }

        private static DoseGraph Graph { get { return Field<DoseGraph>("doseGraph"); } }

        private static GridEX Grid { get { return Field<DoseLogGrid>("doseLogGrid").Grid; } }

        /// <summary>Clicks a command and waits until it has run.</summary>
        private static void Run(string command)
        {
            // The empty UI call after the click is what waits for the command to finish before the
            // caller reads any state.
            Click(Field<CommandBase>(command));
            UI(() => 0);
        }

        private static Tuple<DateTime, DateTime> Shown()
        {
            return UI(() => Tuple.Create(Doses.StartTime, Doses.EndTime));
        }

        private static string Checked()
        {
            // Joins the names of the checked preset buttons, so it returns "" when no preset is
            // checked and one name when exactly one is.
            return UI(() => string.Join(",", Presets.Where(p => Field<ButtonCommand>(p).Checked)));
        }

        /// <summary>Yesterday, a whole day of history, shown by the Day preset and Left.</summary>
        private static DateTime ShowYesterday()
        {
            Run("cmdDay");
            Run("cmdLeft");
            // Day followed by Left shows yesterday from midnight to midnight, so the fixture's
            // 14-day history covers it with 24 hourly samples.
            return DateTime.Today.AddDays(-1);
        }

        /// <summary>The share of the chart's width where the chart, as drawn, shows the time.</summary>
        private static double At(DateTime time)
        {
            return UI(() =>
            {
                var chart = Graph.ChartControl;
                // Update forces pending layout, so the diagram's pixel-to-time mapping matches the
                // current range before it is scanned.
                chart.Update();
                var diagram = (XYDiagram)chart.Diagram;
                // Scans pixel columns left to right along the middle row and takes the first whose
                // time is at or after the target. For an 800-pixel chart whose column 199 is the
                // first match, the result is 199.5 / 800 = 0.249375. First throws if the time lies
                // beyond the right edge.
                int x = Enumerable.Range(0, chart.Width).First(p => diagram.PointToDiagram(new System.Drawing.Point(p, chart.Height / 2)).DateTimeArgument >= time);
                // Adding half a pixel aims at the column's centre, so converting back with
                // (int)(Width * x) in Mouse gives the same column.
                return (x + 0.5) / chart.Width;
            });
        }

        private static void Mouse(string method, double x, int clicks = 1)
        {
            UI(() =>
            {
                var chart = Graph.ChartControl;
                chart.Update();
                // Calls the chart's protected handler directly at the given fraction of its width,
                // at mid-height, where At measured.
                Raise(chart, method, new MouseEventArgs(MouseButtons.Left, clicks, (int)(chart.Width * x), chart.Height / 2, 0));
                return 0;
            });
        }

        private static void Drag(double from, double to, bool shift = false)
        {
            // Shift is set before the press, so the chart sees it throughout the gesture. The
            // finally releases it so a failed drag cannot leave Shift held for later tests.
            Shift(shift);
            try
            {
                Mouse("OnMouseDown", from);
                Mouse("OnMouseMove", to);
                Mouse("OnMouseUp", to);
            }
            finally
            {
                Shift(false);
            }
        }

        private static void DoubleClick(double x)
        {
            // Replays the order of events a real double-click produces: a single-click down and
            // up, then a second down with a click count of 2, the double-click event and the last
            // up.
            Mouse("OnMouseDown", x);
            Mouse("OnMouseUp", x);
            Mouse("OnMouseDown", x, 2);
            Mouse("OnMouseDoubleClick", x, 2);
            Mouse("OnMouseUp", x);
        }

        /// <summary>Holds Shift down or lets it go, in the key state that Mono keeps for its X11 keyboard.</summary>
        private static void Shift(bool down)
        {
            // Reaches the static keyboard object of Mono's X11 driver by reflection, because the
            // held-Shift state is read from its table and not from the raised events.
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The table is indexed by virtual key, and a set high bit (0x80) marks the key as
            // down.
            Member<byte[]>(keyboard, "key_state_table")[(int)Keys.ShiftKey] = (byte)(down ? 0x80 : 0);
        }

        private static void Key(Control control, Keys keys)
        {
            UI(() => { Raise(control, "OnKeyDown", new KeyEventArgs(keys)); return 0; });
        }

        /// <summary>Clicks the grid's row at the position with the button.</summary>
        private static void ClickRow(int position, MouseButtons button)
        {
            UI(() =>
            {
                var row = Grid.GetRowDisplayRectangle(position, false);
                // The point 50 pixels right of and 5 pixels below the row's corner falls inside
                // the row's first cells, away from its left edge and border.
                var e = new MouseEventArgs(button, 1, row.X + 50, row.Y + 5, 0);
                Raise(Grid, "OnMouseDown", e);
                Raise(Grid, "OnMouseUp", e);
                return 0;
            });
        }

        /// <summary>Opens the control's context menu, clicks its item and returns what is then on the clipboard.</summary>
        private static string Menu(Control control, string item)
        {
            return UI(() =>
            {
                // Clearing the clipboard to "-" first means a menu item that copies nothing
                // returns "-" rather than text left by an earlier step.
                Clipboard.SetText("-");
                control.ContextMenuStrip.Show(control, 5, 5);
                control.ContextMenuStrip.Items[item].PerformClick();
                control.ContextMenuStrip.Close();
                return Clipboard.GetText();
            });
        }

        [Fact]
        public void DraggingZoomsInUndoAndRedoStepBackAndForthAndZoomAllShowsTheWholeHistory()
        {
            Run("cmdHome");
            var log = UI(() => Doses.SourceLog);
            // Home should show the whole history, from the first sample's start to the last
            // sample's time.
            var all = Tuple.Create(log.FirstSample.StartTime, log.LastSample.Time);
            Assert.Equal(all, Shown());
            // from right to left
            Drag(At(all.Item2.AddDays(-4)), At(all.Item1.AddDays(4)));
            var zoomed = Shown();
            // Both ends may land up to one hour after the dragged times but never before them.
            Assert.InRange((zoomed.Item1 - all.Item1.AddDays(4)).TotalHours, 0, 1);
            Assert.InRange((zoomed.Item2 - all.Item2.AddDays(-4)).TotalHours, 0, 1);
            // the axis title and the end picker name the last day the zoomed range reaches
            DateTime lastDay = zoomed.Item2.AddSeconds(-1);
            Assert.Contains(UI(() => " - " + lastDay.ToString("d MMM")), UI(() => ((XYDiagram)Graph.ChartControl.Diagram).AxisX.Title.Text));
            Assert.Equal(lastDay.Date, UI(() => Field<CalendarCombo>("ccEndDate").Value.Date));
            // A fresh zoom can be undone but has nothing to redo; after undo and redo, redo is
            // used up again.
            Assert.True(UI(() => Field<CommandBase>("cmdZoomBack").Enabled && !Field<CommandBase>("cmdZoomForward").Enabled));
            Run("cmdZoomBack");
            Assert.Equal(all, Shown());
            Assert.True(UI(() => Field<CommandBase>("cmdZoomForward").Enabled));
            Run("cmdZoomForward");
            Assert.Equal(zoomed, Shown());
            Assert.False(UI(() => Field<CommandBase>("cmdZoomForward").Enabled));
        }

        [Fact]
        public void PresetsShowTodaysPeriodAndLeftAndRightStepByThatPeriod()
        {
            // month is the first of this month and year is 1 January of this year. week steps back
            // from today to the culture's first weekday: on a Thursday with weeks starting Monday,
            // it goes back three days.
            DateTime today = DateTime.Today, month = today.AddDays(1 - today.Day), year = month.AddMonths(1 - month.Month), week = today;
            while (week.DayOfWeek != UI(() => CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek))
                week = week.AddDays(-1);
            // Each tuple holds the period's start, its end, and the start of the period before it,
            // which Left should show.
            var periods = new[] { Tuple.Create(today, today.AddDays(1), today.AddDays(-1)), Tuple.Create(week, week.AddDays(7), week.AddDays(-7)),
                Tuple.Create(month, month.AddMonths(1), month.AddMonths(-1)), Tuple.Create(year, year.AddYears(1), year.AddYears(-1)) };
            for (int i = 0; i < Presets.Length; i++)
            {
                Run(Presets[i]);
                Assert.Equal(Tuple.Create(periods[i].Item1, periods[i].Item2), Shown());
                Run("cmdLeft");
                Assert.Equal(Tuple.Create(periods[i].Item3, periods[i].Item1), Shown());
                // Left keeps the preset checked, since the view is still one whole period.
                Assert.Equal(Presets[i], Checked());
                Run("cmdRight");
                Assert.Equal(Tuple.Create(periods[i].Item1, periods[i].Item2), Shown());
            }
        }

        [Fact]
        public void WithoutPresetLeftRightAndArrowKeysPanByThePanSpanAndDoubleClicksDrillDown()
        {
            DateTime day = ShowYesterday();
            Drag(At(day.AddHours(6)), At(day.AddHours(12)));
            var zoomed = Shown();
            TimeSpan span = UI(() => Graph.PanSpan);
            // A six-hour drag zoom matches no preset, so none is checked and Left and Right pan by
            // PanSpan instead of by a period.
            Assert.Equal("", Checked());
            Run("cmdLeft");
            Assert.Equal(Tuple.Create(zoomed.Item1 - span, zoomed.Item2 - span), Shown());
            // The Right arrow key on the chart pans like cmdRight, so it undoes the Left above.
            Key(Graph.ChartControl, Keys.Right);
            Assert.Equal(zoomed, Shown());

            DateTime week = day;
            while (week.DayOfWeek != UI(() => CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek))
                week = week.AddDays(-1);
            Run("cmdHome");
            // From the whole history, each double-click at the same time drills down one level:
            // week, then day, then the hour under the pointer.
            DoubleClick(At(day.AddHours(12)));
            Assert.Equal(Tuple.Create(week, week.AddDays(7)), Shown());
            Assert.Equal("cmdWeek", Checked());
            DoubleClick(At(day.AddHours(12)));
            Assert.Equal(Tuple.Create(day, day.AddDays(1)), Shown());
            Assert.Equal("cmdDay", Checked());
            // 10:30 lies inside the 10:00 sample, so that hour is shown; an hour is no preset, so
            // none stays checked.
            DoubleClick(At(day.AddHours(10.5)));
            Assert.Equal(Tuple.Create(day.AddHours(10), day.AddHours(11)), Shown());
            Assert.Equal("", Checked());
        }

        [Fact]
        public void DatePickersAreKeptInOrderAndWithin2000To2050AndShowTheirDays()
        {
            var start = Field<CalendarCombo>("ccStartDate");
            var end = Field<CalendarCombo>("ccEndDate");
            DateTime day = DateTime.Today.AddDays(-3);
            UI(() => start.Value = day);
            // An end before the start pulls the start back to it. The shown range ends at the
            // midnight after the end picker's day, so one picked day shows 24 hours.
            UI(() => end.Value = day.AddDays(-2));
            Assert.Equal(Tuple.Create(day.AddDays(-2), day.AddDays(-1)), Shown());
            // Moving the start past the end pushes the end forward to the start's day.
            UI(() => start.Value = day);
            Assert.Equal(Tuple.Create(day, day.AddDays(1)), Shown());
            UI(() => end.Value = day.AddDays(2));
            Assert.Equal(Tuple.Create(day, day.AddDays(3)), Shown());

            // Dates outside the allowed years are clamped: 31 Dec 1999 becomes 1 Jan 2000, and 2
            // Jan 2050 becomes 1 Jan 2050 on the end picker, so the view ends at 2 Jan 2050.
            UI(() => start.Value = new DateTime(1999, 12, 31));
            UI(() => end.Value = new DateTime(2050, 1, 2));
            Assert.Equal(Tuple.Create(new DateTime(2000, 1, 1), new DateTime(2050, 1, 2)), Shown());
            Assert.Equal(new[] { new DateTime(2000, 1, 1), new DateTime(2050, 1, 1) }, UI(() => new[] { start.Value.Date, end.Value.Date }));
        }

        [Fact]
        public void TheHistoryBoxHidesTheDoseRateSeriesAndItsAxisAndKeepsTheDoseBoxOn()
        {
            var dose = Field<CheckBoxCommand>("cbcAccumulatedDose");
            var history = Field<CheckBoxCommand>("cbcAccumulatedHistory");
            var diagram = (XYDiagram)Graph.ChartControl.Diagram;
            // In order: dose-rate series, its secondary Y axis, the dose box's Enabled state, dose
            // series and primary Y axis.
            Func<bool[]> state = () => UI(() => new[] { Graph.DoseRateSeries.Visible, diagram.SecondaryAxesY[0].Visible, dose.Enabled, Graph.DoseSeries.Visible, diagram.AxisY.Visible });
            var press = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            // A mouse press on the check box toggles it; the second press below turns it back off.
            UI(() => { Raise(history.CheckBox, "OnMouseDown", press); return 0; });
            Assert.Equal(new[] { false, false, false, true, true }, state());
            UI(() => { Raise(history.CheckBox, "OnMouseDown", press); return 0; });
            Assert.Equal(new[] { true, true, true, true, true }, state());
        }

        [Fact]
        public void ShiftDraggingSelectsHoursThatTheGridAndSummaryShowAndTheGridSelectsBack()
        {
            DateTime day = ShowYesterday();
            // Shift turns the drag into a selection, so the view stays on the whole day. The
            // selection covers only the whole hours inside 9:30 to 14:30, which are 10:00 to
            // 14:00.
            Drag(At(day.AddHours(9.5)), At(day.AddHours(14.5)), true);
            Assert.Equal(Tuple.Create(day, day.AddDays(1)), Shown());
            ManagedDoseLog selected = UI(() => Doses.SelectedLog);
            Assert.Equal(new[] { day.AddHours(10), day.AddHours(14) }, new[] { selected.FirstSample.StartTime, selected.LastSample.Time });

            UI(() => { Field<UIPanel>("uiPanelDoseGrid").Activate(); return 0; });
            // Grid rows are hours of the day, so rows 10 to 13 are the four selected samples.
            // Switching to the grid keeps the same selection object.
            Assert.Equal(new[] { 10, 11, 12, 13 }, UI(() => Grid.SelectedItems.Select(item => item.Position).ToArray()));
            Assert.Same(selected, UI(() => Doses.SelectedLog));

            var summary = Field<InfoPanel>("infoPanel").SelectionSummary;
            // A hidden label gives null, so the check also proves all six are visible.
            var values = UI(() => new[] { "lblStartTime", "lblEndTime", "lblTimeSpan", "lblDose", "lblPeakDoseRate", "lblMeanDoseRate" }
                .Select(name => Member<Label>(summary, name)).Select(l => l.Visible ? l.Text : null).ToArray());
            Assert.Equal(new[] { string.Format("{0:d}\r\n{0:T}", day.AddHours(10)), string.Format("{0:d}\r\n{0:T}", day.AddHours(14)), "04:00:00",
                new DoseValue(selected.DeltaDose).ToString(), new DoseValue(0.256).ToString("r"), new DoseValue(0.256).ToString("r") }, values);
            string data = Menu(summary, "copyDataToolStripMenuItem");
            // The copied data row starts with the start time, which is skipped. The rest is end
            // time, dose and the two rates with two decimals, so 0.256 shows as 0.26.
            Assert.Equal(new[] { selected.LastSample.Time.ToString("G"), selected.DeltaDose.ToString("0.00"), "0.26", "0.26" }, data.Split('\t').Skip(1));
            // Copy prefixes the same row with a tab-separated header line.
            Assert.Equal("Start Time\tEnd Time\tDose [µSv]\tPeak Dose Rate [µSv/h]\tMean Dose Rate [µSv/h]\r\n" + data, Menu(summary, "copyToolStripMenuItem"));

            UI(() => { Grid.ClearSelection(); Grid.Rows[2].Selected = Grid.Rows[3].Selected = true; return 0; });
            // Selecting rows 2 and 3 in the grid marks the graph with lines at 2:00 and 4:00, the
            // selection's bounds.
            Assert.Equal(new object[] { day.AddHours(2), day.AddHours(4) }, UI(() => ((XYDiagram)Graph.ChartControl.Diagram).AxisX.ConstantLines.Select(l => l.AxisValue).ToArray()));
            UI(() => { Member<Button>(Field<InfoPanel>("infoPanel"), "btnClearSelection").PerformClick(); return 0; });
            // Clearing empties the selected log, the grid selection and the graph's marker lines
            // together.
            Assert.Equal(new[] { 0, 0, 0 }, UI(() => new[] { Doses.SelectedLog.Count, Grid.SelectedItems.Count, ((XYDiagram)Graph.ChartControl.Diagram).AxisX.ConstantLines.Count }));
        }

        [Fact]
        public void TheGridCopiesItsSelectedRowsSelectsAllAndFiltersTheGraphToItsSelection()
        {
            DateTime day = ShowYesterday();
            UI(() => { Field<UIPanel>("uiPanelDoseGrid").Activate(); return 0; });
            Key(Grid, Keys.Control | Keys.A);
            Assert.Equal(new[] { 24, 24 }, UI(() => new[] { Grid.SelectedItems.Count, Doses.SelectedLog.Count }));
            UI(() => { Clipboard.SetText("-"); return 0; });
            Key(Grid, Keys.Control | Keys.C);
            string text = null;
            // While the copy thread takes the X clipboard over, Mono reads it as empty for a moment.
            Wait(() => (text = Clipboard.GetText()) != "-" && text != "");
            string[] lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(25, lines.Length);
            Assert.Equal(UI(() => Doses.SelectedLog[3].Dose.ToString("0.00")), lines[4].Split('\t')[2]);

            ClickRow(3, MouseButtons.Left);
            // A shift-click on row 4 extends the selection from row 3 to rows 3 and 4.
            Shift(true);
            ClickRow(4, MouseButtons.Left);
            Shift(false);
            Assert.Equal(UI(() => Grid.GetClipString()), Menu(Grid, "copyToolStripMenuItem"));
            // A right-click inside the selection keeps both rows, so the filter shows 3:00 to
            // 5:00.
            ClickRow(3, MouseButtons.Right);
            Menu(Grid, "filterTimeRangeToolStripMenuItem");
            Assert.Equal(Tuple.Create(day.AddHours(3), day.AddHours(5)), Shown());
        }

        [Fact]
        public void ExportWritesTheShownHoursToTheChosenCsvFileAndNothingWhenCancelled()
        {
            ShowYesterday();
            string file = Path.Combine(StandIn.Folder, "export.csv"), cancelled = Path.Combine(StandIn.Folder, "cancelled.csv");
            // The cancelled export runs first, so its file name must not exist afterwards.
            Export(cancelled, false);
            Export(file, true);
            Assert.False(File.Exists(cancelled));
            string separator = UI(() => CultureInfo.CurrentCulture.TextInfo.ListSeparator);
            // The file is read as Windows-1252 with the culture's list separator. The header line
            // is skipped, and cells from the third on are dose and dose rate.
            var lines = File.ReadAllLines(file, Encoding.GetEncoding(1252)).Skip(1).Select(l => l.Split(new[] { separator }, StringSplitOptions.None));
            var log = UI(() => Doses.FilteredLog);
            Assert.Equal(24, log.Count);
            Assert.Equal(log.Select(s => new[] { s.Dose.ToString("0.00"), s.DoseRate.ToString("0.00") }), lines.Select(cells => cells.Skip(2).ToArray()));
        }

        /// <summary>Exports through the file dialog: types the file name and saves or cancels.</summary>
        private static void Export(string file, bool save)
        {
            Click(Field<CommandBase>("cmdExportCsv"));
            Form dialog = null;
            // Clicking the command shows the file dialog asynchronously, so the dialog is found by
            // polling the open forms for its form type's name.
            Wait(() => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm")) != null);
            UI(() =>
            {
                // Matching the exact ComboBox type, with a DropDown style, picks the editable
                // file-name box and skips derived combo boxes.
                dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                ((Button)(save ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
                return 0;
            });
            // Waiting until the dialog hides lets the export or the cancel finish before the
            // caller checks the files.
            Wait(() => !dialog.Visible);
        }

        [Fact]
        public void TheSettingsButtonOpensTheDialogOnlyForADockedDosimeterAndTheSavedLimitIsReadBack()
        {
            var infoPanel = Field<InfoPanel>("infoPanel");
            var button = Member<Button>(infoPanel, "btnSettings");
            var info = Member<Label>(infoPanel, "lblInfo");
            string before = UI(() => info.Text);
            // The dialog opens through BeginInvoke, so the test can find and fill the window while
            // it is still open.
            ProgramFixture.Form.BeginInvoke((Action)(() => button.PerformClick()));
            PDMSettings dialog = null;
            Wait(() => (dialog = ProgramFixture.Form.OwnedForms.OfType<PDMSettings>().FirstOrDefault()) != null);
            UI(() =>
            {
                Member<NumericUpDown>(dialog, "numericUpDown1").Value = 20;
                Member<Button>(dialog, "btnSave").PerformClick();
                return 0;
            });
            Wait(() => !dialog.Visible);
            RealPDM pdm = CradleManager.Instance.CurrentPDM;
            // A limit of 20 entered in the dialog reads back as 20000. Turning the cache off for
            // this one read takes the value from the dosimeter itself, and the finally turns it
            // back on even if the read throws.
            Assert.Equal(20000f, UI(() =>
            {
                pdm.EnableCache = false;
                try { return pdm.Read<PDMInfo>().AnnualAllowedDose; }
                finally { pdm.EnableCache = true; }
            }));
            Assert.NotEqual(before, UI(() => info.Text));

            StandIn.Docked = false;
            // Undocking makes the info panel read-only and disables the settings button, so no
            // dialog can open without a docked dosimeter.
            Wait(() => infoPanel.ReadOnly && !button.Enabled);
            StandIn.Docked = true;
            // Re-docks this class's dosimeter, then calls Loaded with its serial and the current
            // time before the test ends.
            Loaded(NavigationDosimeter.Serial, DateTime.Now);
        }
    }
}
