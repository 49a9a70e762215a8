/*
 * Shows accumulated dose and dose rate against time in a chart, and lets the user zoom by
 * dragging, select a range with Shift-drag, drill down by double-click, pan, and move back and
 * forward through earlier views. Data arrives from a DoseManager: UpdateTimeRange writes the
 * visible axis range into doseManager.TimeRange, copies FilteredLog, pads it with neighbouring and
 * placeholder samples, coarsens long logs, binds the result through UpdateBindingSource and
 * rescales both Y axes in UpdateYAxis. Each navigation path sets currentAction, moves views
 * between the undo and redo stacks and ends in FinishNavigation, which applies the range and calls
 * UpdateTimeRange. Back and Forward must be assigned before DoseManager, because ClearUndoList and
 * FinishNavigation set their Enabled flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AlertLib;
using AlertLib.PAL;
using DevExpress.XtraCharts;
using Janus.Windows.Common;
using Janus.Windows.Ribbon;
using Janus.Windows.UI.CommandBars;
using VelroRia;
using DrawingImage = System.Drawing.Image;
using DrawingPoint = System.Drawing.Point;
using DrawingRectangle = System.Drawing.Rectangle;

namespace DoseViewer.Controls
{
    public partial class DoseGraph : UserControl, ISupportVisualStyles
    {
        /// <summary>
        /// Views that NavigateBack can return to, newest on top. PushNavigationAction,
        /// NavigateForward and NavigateHome push onto it; NavigateBack, MouseUp, the double-click
        /// handler and SetRange pop from it.
        /// </summary>
        private Stack<GraphNavigationAction> undoActions = new Stack<GraphNavigationAction>();
        /// <summary>
        /// Views left by NavigateBack, which NavigateForward can restore. It is cleared when a new
        /// navigation starts, by a drag zoom, and by an initial binding.
        /// </summary>
        private Stack<GraphNavigationAction> redoActions = new Stack<GraphNavigationAction>();
        private string colorScheme;
        private VisualStyleManager visualStyleManager;
        /// <summary>
        /// Source of raw, filtered and selected logs. It stays null until the DoseManager property
        /// is set, and most methods return early while it is null.
        /// </summary>
        DoseManager doseManager;
        /// <summary>
        /// True from a left MouseDown inside the diagram until the matching MouseUp; while it is
        /// set, Paint draws the drag rectangle.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Set by UpdateBindingSource; while it is false, the mouse handlers ignore all input.
        /// </summary>
        private bool hasData;
        /// <summary>
        /// Dose accumulated across the visible range, in µSv. UpdateYAxis computes it and Paint
        /// draws it as the overlay value.
        /// </summary>
        private double currentDeltaDose;
        /// <summary>
        /// Pixel X positions where the drag began and where the pointer is now; DragRect uses them.
        /// </summary>
        int dragStart, dragEnd;
        /// <summary>
        /// Becomes true on the first MouseMove of a drag. A press and release with no movement
        /// neither zooms nor selects, and SetRange also reads this flag.
        /// </summary>
        private bool dragMoved;
        /// <summary>
        /// Shift was held at MouseDown, so the drag sets the DoseManager selection rather than
        /// zooming.
        /// </summary>
        private bool dragSelect;
        /// <summary>
        /// Set around UpdateTimeRange's own assignment of doseManager.TimeRange. If that assignment
        /// raises FilterChanged, the handler then skips its rebinding, because UpdateTimeRange
        /// binds its own padded log right after.
        /// </summary>
        private bool selfFilter;
        /// <summary>
        /// The view now shown. During a zoom drag, MouseDown creates it with only StartTime and
        /// MouseMove fills in EndTime.
        /// </summary>
        private GraphNavigationAction currentAction;
        /// <summary>
        /// Range being drawn by a Shift-drag. It is used only to build SelectionRange and is never
        /// put into the history.
        /// </summary>
        private GraphNavigationAction selectionAction;
        /// <summary>
        /// Step used by PanLeft and PanRight, taken from the value FormatChart returns.
        /// TimeSpan.MaxValue means one calendar year, and a day count equal to the length of the
        /// current month means one calendar month.
        /// </summary>
        TimeSpan panSpan;
        /// <summary>
        /// Copy of the log most recently bound to the chart; UpdateYAxis scales the axes from it.
        /// </summary>
        private ManagedDoseLog shownDoseLog = new ManagedDoseLog();
        private CommandBase back;
        private CommandBase forward;
        private string accumulatedDoseOverlayText;
        private string weekText;
        private string doseLabelInterval;
        private string doseRateText;
        private string doseText;

        /// <summary>
        /// Occurs at the start of navigation.
        /// </summary>
        public event EventHandler<GraphNavigationEventArgs> NavigationStarted;

        /// <summary>
        /// Occurs when navigation has finished.
        /// </summary>
        public event EventHandler<GraphNavigationEventArgs> NavigationFinished;

        #region Properties

        /// <summary>
        /// Gets or sets the DoseManager used for retrieving relevant
        /// raw and filtered recording data. 
        /// </summary>
        public DoseManager DoseManager
        {
            get
            {
                return doseManager;
            }
            set
            {
                // A null value or the instance already held is ignored, so setting the same
                // manager again does not subscribe its handlers twice.
                if (ReferenceEquals(doseManager, value) || value == null)
                    return;

                doseManager = value;
                doseManager.FilterChanged += doseManager_FilterChanged;
                doseManager.SelectionChanged += doseManager_SelectionChanged;
                // This reads Back.Enabled, so the Back command has to be assigned before the
                // manager.
                ClearUndoList();
            }
        }

        /// <summary>
        /// An Action enumerable where the first item is the
        /// newest item on the undo stack
        /// </summary>
        public Stack<GraphNavigationAction> UndoActions
        {
            // This returns the live stack rather than a copy, so a caller that pushes or pops
            // changes this control's history.
            get { return undoActions; }
        }
        /// <summary>
        /// FinishNavigation and ClearUndoList set this command's Enabled flag from the undo stack
        /// count.
        /// </summary>
        public CommandBase Back
        {
            get { return back; }
            set { back = value; }
        }
        /// <summary>
        /// FinishNavigation sets this command's Enabled flag from the redo stack count.
        /// </summary>
        public CommandBase Forward
        {
            get { return forward; }
            set { forward = value; }
        }
        public DevExpress.XtraCharts.ChartControl ChartControl
        {
            get { return chartControl; }
        }
        /// <summary>
        /// The lookup uses the series name given in InitializeComponent, so renaming that series
        /// there breaks this property, DoseText and the constructor.
        /// </summary>
        public Series DoseSeries
        {
            get { return chartControl.Series["Dose"]; }
        }
        public Series DoseRateSeries
        {
            get { return chartControl.Series["Dose Rate"]; }
        }
        public TimeSpan PanSpan
        {
            get { return panSpan; }
            set { panSpan = value; }
        }
        /// <summary>
        /// Text that Paint draws straight after AccumulatedDoseOverlayText on the overlay heading.
        /// </summary>
        public string DoseLabelInterval
        {
            get { return doseLabelInterval; }
            set { doseLabelInterval = value; }
        }
        public GraphNavigationAction CurrentAction
        {
            get
            {
                return currentAction;
            }
        }

        /// <summary>
        /// The rectangle always starts at the smaller of the two X positions and is inset 10 px
        /// from the top and bottom. For example, dragStart 300 and dragEnd 120 give x 120, width
        /// 180, y 10 and a height of chartControl.Height − 20.
        /// </summary>
        DrawingRectangle DragRect
        {
            get
            {
                return new DrawingRectangle(
                    dragStart > dragEnd ? dragEnd : dragStart,
                    10,
                    Math.Abs(dragEnd - dragStart),
                    chartControl.Height - 20);
            }
        }

        public string TimeText
        {
            get { return null; }
            set { }
        }
        /// <summary>
        /// The value is a format string whose {0} is filled with a unit. The same text goes to the
        /// Y axis title and the Dose legend entry, and UpdateYAxis later formats it again with mSv
        /// or µSv.
        /// </summary>
        public string DoseText
        {
            get { return doseText; }
            set
            {
                doseText = value;
                XYDiagram diagram = (this.chartControl.Diagram as XYDiagram);
                // For example, "Dose [{0}]" becomes "Dose [µSv]" until UpdateYAxis picks the unit.
                string title = string.Format(value, "µSv");
                ((diagram.AxisY as Axis2D).Title as Title).Text =
                  (this.chartControl.Series["Dose"] as Series).LegendText = title;
            }
        }
        /// <summary>
        /// A format string like DoseText, applied to the secondary axis title and the Dose Rate
        /// legend. UpdateYAxis formats it again whenever the axes are rescaled.
        /// </summary>
        public string DoseRateText
        {
            get { return doseRateText; }
            set
            {
                doseRateText = value;
                XYDiagram diagram = (this.chartControl.Diagram as XYDiagram);
                (((diagram.SecondaryAxesY[0] as Axis2D).Title as Title)).Text =
                  (this.chartControl.Series["Dose Rate"] as Series).LegendText = string.Format(value, "µSv");
            }
        }
        /// <summary>
        /// Passed to ChartControlFormatter.FormatChart each time UpdateTimeRange formats the X
        /// axis.
        /// </summary>
        public string WeekText
        {
            get { return weekText; }
            set { weekText = value; }
        }
        /// <summary>
        /// Heading text that Paint draws above the accumulated dose value.
        /// </summary>
        public string AccumulatedDoseOverlayText
        {
            get { return accumulatedDoseOverlayText; }
            set { accumulatedDoseOverlayText = value; }
        }

        #endregion

        public DoseGraph()
        {
            // InitializeComponent must run first, because the series and the secondary axis
            // changed below exist only after it has run.
            InitializeComponent();
            chartControl.Series["Dose"].View.Color =
              Color.FromArgb(
                57,
                125,
                220);
            chartControl.Series["Dose Rate"].View.Color =
              Color.FromArgb(
                248,
                155,
                49);
            (this.chartControl.Diagram as XYDiagram).AxisY.NumericOptions.Precision = 0;
            (this.chartControl.Diagram as XYDiagram).SecondaryAxesY[0].NumericOptions.Precision =
              0;
        }

        #region Data manipulation methods
        private void doseManager_FilterChanged(object sender, EventArgs e)
        {
            if (this.chartControl.Diagram == null)
                return;
            // The handler holds the manager's LockObject while it reads FilteredLog, so the log is
            // not read while another holder of that lock is changing it.
            lock (this.doseManager.LockObject)
            {
                if (!this.selfFilter)
                {
                    // Rebinds the chart to the manager's filtered log without clearing the
                    // history.
                    this.UpdateBindingSource(this.doseManager.FilteredLog, false);
                    this.UpdateYAxis();
                }
                // The flag is reset even when no rebinding took place, so it suppresses at most
                // one event.
                this.selfFilter = false;
            }
        }

        private void doseManager_SelectionChanged(object sender, EventArgs e)
        {
            if (this.chartControl.Diagram == null)
                return;
            lock (this.doseManager.LockObject)
            {
                ManagedDoseLog selectedLog = this.doseManager.SelectedLog;
                XYDiagram diagram = this.chartControl.Diagram as XYDiagram;
                // An empty selection removes the markers and draws none.
                if (selectedLog.Count < 1)
                {
                    diagram.AxisX.ConstantLines.Clear();
                    return;
                }
                // The start marker sits at the first selected sample's StartTime and the end
                // marker at the last sample's Time, so the marked range covers the whole first
                // sample.
                ConstantLine constantLine1 = new ConstantLine(string.Empty, selectedLog.FirstSample.StartTime);
                ConstantLine constantLine2 = new ConstantLine(string.Empty, selectedLog.LastSample.Time);
                constantLine1.LineStyle.Thickness = constantLine2.LineStyle.Thickness = 2;
                constantLine1.LineStyle.DashStyle = constantLine2.LineStyle.DashStyle = DevExpress.XtraCharts.DashStyle.Dash;
                constantLine1.Color = constantLine2.Color = Color.Crimson;
                constantLine1.ShowInLegend = constantLine2.ShowInLegend = false;
                // Existing lines are cleared before the two new ones are added, so only one pair
                // of markers is shown at a time.
                diagram.AxisX.ConstantLines.Clear();
                diagram.AxisX.ConstantLines.Add(constantLine1);
                diagram.AxisX.ConstantLines.Add(constantLine2);
            }
        }

        public void UpdateBindingSource(ManagedDoseLog doseLog, bool initial)
        {
            // A call from another thread is queued to the UI thread with BeginInvoke and returns
            // before the binding has happened.
            if (this.InvokeRequired)
            {
               this.BeginInvoke(new UpdateBindingSourceDelegate(this.UpdateBindingSource), doseLog, initial);               
            }
            else
            {
               // With no log or no diagram, only hasData is cleared; whatever the chart already
               // shows stays bound.
               if (doseLog == null || this.chartControl.Diagram == null)
               {
                  this.hasData = false;
               }
               else
               {
                  // The chart binds to a copy of the log, and UpdateYAxis reads this same copy
                  // through shownDoseLog.
                  this.shownDoseLog = new ManagedDoseLog(doseLog);
                  this.hasData = this.shownDoseLog.Count > 0;
                  // The data source is set to null before the new log is assigned, so the property
                  // always changes value.
                  this.chartControl.DataSource = null;
                  this.chartControl.DataSource = this.shownDoseLog;
                  // An initial load starts a new history, so both stacks are emptied.
                  if (initial)
                  {
                     this.ClearUndoList();
                     this.redoActions.Clear();
                  }
               }
            }
        }

        private void PushNavigationAction(GraphNavigationAction action)
        {
            // The outgoing view is saved only if it has a start time and CompareTo reports it
            // differs from the new action. A start-less action or the same range again is not
            // recorded.
            if (currentAction != null && currentAction.StartTime != DateTime.MinValue &&
                currentAction.CompareTo(action) != 0)
                undoActions.Push(currentAction);
            currentAction = action;
        }

        #endregion

        #region Control Event Handlers
        private void chartControl1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if ((e.Button & MouseButtons.XButton1) == MouseButtons.XButton1 && this.Back.Enabled)
               this.NavigateBack();
            if ((e.Button & MouseButtons.XButton2) != MouseButtons.XButton2 || !this.Forward.Enabled)
               return;
            this.NavigateForward();
        }
        /// <summary>
        /// Starts a drag on a left press inside the diagram. A plain drag zooms and Shift-drag
        /// selects.
        /// </summary>
        private void chartControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (!this.hasData)
               return;
            if (this.chartControl.Diagram == null)
            {
                return;
            }

            // Empty coordinates mean the press landed outside the plotting area, and the drag is
            // not started.
            DiagramCoordinates diagramCoordinates =
              (this.chartControl.Diagram as XYDiagram2D).PointToDiagram(e.Location);

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
                !diagramCoordinates.IsEmpty && !this.isDragging)
            {
                // Shift is read once here, so pressing or releasing it during the drag does not
                // change the mode.
                this.dragSelect = KeyboardInfo.GetKeyState(Keys.ShiftKey).IsPressed;
                this.isDragging = true;
                this.dragMoved = false;
                this.dragStart = this.dragEnd = e.Location.X;
                if (!this.dragSelect)
                {
                    // The zoom action becomes currentAction at once and the view shown so far goes
                    // onto the undo stack; MouseMove supplies the end time later.
                    this.PushNavigationAction(new GraphNavigationAction()
                                                  {StartTime = diagramCoordinates.DateTimeArgument});
                }
                else
                {
                    this.selectionAction = new GraphNavigationAction()
                                               {StartTime = diagramCoordinates.DateTimeArgument};
                }
            }
        }
        /// <summary>
        /// Ends a drag. A zoom is applied through FinishNavigation, and a selection is passed to
        /// the DoseManager.
        /// </summary>
        private void chartControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (!this.hasData)
                return;
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left && this.isDragging)
            {
                this.isDragging = false;
                if (!this.dragSelect && this.dragMoved)
                {
                    // If the pointer came back to the start time, the zoom has zero width. The
                    // previous view is popped from the undo stack and shown instead.
                    if (this.currentAction.StartTime == this.currentAction.EndTime &&
                        this.undoActions.Count > 0)
                        this.FinishNavigation(this.currentAction = this.undoActions.Pop());
                    // A new zoom starts a new branch of history, so forward steps are discarded.
                    this.redoActions.Clear();
                    this.FinishNavigation(this.currentAction);
                }
                else
                {
                    // A press and release without movement changes nothing here. In zoom mode the
                    // start-only action from MouseDown stays current.
                    if (this.dragMoved)
                    {
                        if (this.doseManager != null)
                        {
                            // Start and end are put in order, so dragging right to left also
                            // works. For example, a drag from 14:00 back to 12:00 gives a
                            // selection from 12:00 to 14:00.
                            this.doseManager.SelectionRange = new TimeRange()
                                                                  {
                                                                      StartTime =
                                                                        this.selectionAction.StartTime <
                                                                        this.selectionAction.EndTime
                                                                            ? this.selectionAction.StartTime
                                                                            : this.selectionAction.EndTime,
                                                                      EndTime =
                                                                        this.selectionAction.EndTime >
                                                                        this.selectionAction.StartTime
                                                                            ? this.selectionAction.EndTime
                                                                            : this.selectionAction.StartTime
                                                                  };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tracks a drag while the left button is held. The pixel end position and the end time of
        /// the active action, zoom or selection, are updated.
        /// </summary>
        private void chartControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (!this.hasData)
               return;
            if (this.chartControl.Diagram == null)
            {
               return;
            }
            else
            {
               DiagramCoordinates diagramCoordinates = (this.chartControl.Diagram as XYDiagram2D).PointToDiagram(e.Location);
               // Moves outside the plotting area are ignored, so the end stays at the last point
               // inside the diagram.
               if (this.isDragging && !diagramCoordinates.IsEmpty)
               {
                  this.dragEnd = e.Location.X;
                  this.dragMoved = true;
                  if (this.dragSelect)
                     this.selectionAction.EndTime = diagramCoordinates.DateTimeArgument;
                  else
                     this.currentAction.EndTime = diagramCoordinates.DateTimeArgument;
                  // Invalidate repaints the chart so Paint redraws the drag rectangle.
                  this.chartControl.Invalidate();
               }
            }
        }

        /// <summary>
        /// Truncates to midnight, then steps back one day at a time until the culture's first day
        /// of the week is reached, which takes at most six steps. For example, with Monday as the
        /// first day, a Thursday at 15:30 gives the Monday three days earlier at 00:00.
        /// </summary>
        private DateTime GetFirstDayOfWeek(DateTime day)
        {
            DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            DateTime dateTime = new DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
            while (dateTime.DayOfWeek != firstDayOfWeek)
                dateTime = dateTime.AddDays(-1.0);
            return dateTime;
        }
        #endregion

        /// <summary>
        /// Double-click drills down one level, chosen by the visible span. Up to 24 h gives the
        /// clicked hour, under 7 days the clicked day, up to 31 days the clicked week, up to 365
        /// days the clicked month, and anything longer the clicked year.
        /// </summary>
        private void chartControl_DoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (!this.hasData)
                return;
            GraphNavigationMode navigationMode = GraphNavigationMode.Free;
            AxisX axisX = (this.chartControl.Diagram as XYDiagram).AxisX;
            // The casts need the X axis to be on a DateTime scale, as InitializeComponent sets it
            // up.
            DateTime rangeStart = (DateTime)axisX.Range.MinValue;
            DateTime rangeEnd = (DateTime)axisX.Range.MaxValue;
            DateTime dateTimeArgument = (this.chartControl.Diagram as XYDiagram2D).PointToDiagram(
                e.Location).DateTimeArgument;
            // DateTime.MinValue as the argument is taken to mean no usable time, and the click is
            // ignored.
            if (dateTimeArgument == DateTime.MinValue)
                return;
            TimeSpan timeSpan = rangeEnd.Subtract(rangeStart);
            double totalDays = timeSpan.TotalDays;
            // A span of exactly 363 days 23:59:59 is checked before every other case and drills
            // into the clicked month.
            if (timeSpan == TimeSpan.Parse("363.23:59:59"))
            {
                rangeStart = new DateTime(dateTimeArgument.Year, dateTimeArgument.Month, 1, 0, 0, 0);
                rangeEnd = rangeStart.AddMonths(1);
                navigationMode = GraphNavigationMode.Month;
            }
            else if (timeSpan <= TimeSpan.FromMinutes(60.0))
            {
                // A span of an hour or less is not drilled into further. Up to two undo entries
                // are dropped instead, the second becoming currentAction, and the axis is left as
                // it is.
                try
                {
                    if (this.undoActions.Count > 0)
                        this.undoActions.Pop();
                    if (this.undoActions.Count > 0)
                        this.currentAction = this.undoActions.Pop();
                }
                catch
                {
                }
                return;
            }
            else if (timeSpan <= TimeSpan.FromHours(24.0) && totalDays < 1.0)
            {
                // Hour 23 cannot be given hour + 1 in the DateTime constructor, so that case ends
                // at the next midnight. For example, a click at 23:40 gives 23:00 to 00:00 of the
                // next day.
                rangeStart = new DateTime(dateTimeArgument.Year, dateTimeArgument.Month,
                  dateTimeArgument.Day, dateTimeArgument.Hour, 0, 0);
                if (dateTimeArgument.Hour < 23)
                    rangeEnd = new DateTime(dateTimeArgument.Year, dateTimeArgument.Month,
                      dateTimeArgument.Day, dateTimeArgument.Hour + 1, 0, 0);
                else
                    rangeEnd = dateTimeArgument.Date.AddDays(1.0);
                navigationMode = GraphNavigationMode.Free;
            }
            else if (timeSpan <= TimeSpan.FromDays(7.0) && totalDays < 7.0)
            {
                // Spans under 7 days drill into the whole calendar day that was clicked.
                rangeStart = dateTimeArgument.Date;
                rangeEnd = dateTimeArgument.Date.AddDays(1.0);
                navigationMode = GraphNavigationMode.Day;
            }
            else if (totalDays <= 31.0)
            {
                // Spans from 7 to 31 days drill into the culture's week that contains the click.
                rangeStart = this.GetFirstDayOfWeek(dateTimeArgument);
                rangeEnd = rangeStart.AddDays(7.0);
                navigationMode = GraphNavigationMode.Week;
            }
            else if (totalDays <= 365.0)
            {
                // December rolls over to the first of January of the next year.
                rangeStart = new DateTime(dateTimeArgument.Year, dateTimeArgument.Month, 1, 0, 0, 0);
                if (dateTimeArgument.Month < 12)
                    rangeEnd = new DateTime(dateTimeArgument.Year, dateTimeArgument.Month + 1, 1,
                      0, 0, 0);
                else
                    rangeEnd = new DateTime(dateTimeArgument.Year + 1, 1, 1, 0, 0, 0);
                navigationMode = GraphNavigationMode.Month;
            }
            else if (totalDays > 365.0)
            {
                rangeStart = new DateTime(dateTimeArgument.Year, 1, 1, 0, 0, 0);
                rangeEnd = rangeStart.AddYears(1);
                navigationMode = GraphNavigationMode.Year;
            }
            // Mouse presses before a double-click can push the shown view onto the undo stack and
            // make a start-only action current. Popping brings the shown view back as
            // currentAction before Navigate records it. An empty stack throws, and the catch
            // ignores that.
            try
            {
                this.currentAction = this.undoActions.Pop();
            }
            catch
            {
            }
            this.Navigate(rangeStart, rangeEnd, navigationMode);
        }
        /// <summary>
        /// The drag rectangle is drawn first, red-tinted for a selection and blue-tinted for a
        /// zoom, and then the accumulated-dose overlay is drawn.
        /// </summary>
        private void chartControl1_Paint(object sender, PaintEventArgs e)
        {
            if (this.isDragging)
            {
                Color fillColor = this.dragSelect
                                   ? Color.FromArgb(
                                        byte.MaxValue,
                                        104,
                                        104)
                                   : Color.FromArgb(
                                      104,
                                        167,
                                        byte.MaxValue);
                Color borderColor = this.dragSelect
                                   ? Color.FromArgb(
                                        147,
                                        60,
                                        60)
                                   : Color.FromArgb(
                                        61,
                                        69,
                                        150);
                // The hatch background is the fill colour at alpha 67, so the chart shows through
                // the rectangle.
                Color hatchBackColor = Color.FromArgb(
                  67,
                  fillColor.R,
              fillColor.G,
              fillColor.B);
            Brush brush = new HatchBrush(HatchStyle.Percent10, fillColor, hatchBackColor);
            Pen pen = new Pen(borderColor);
            e.Graphics.FillRectangle(brush, (this.DragRect));
            e.Graphics.DrawRectangle(pen, this.DragRect);
            }

            // Without a manager or diagram, only the drag rectangle is drawn.
            if (this.doseManager == null || this.chartControl.Diagram == null)
               return;
            Font valueFont = new Font(FontFamily.GenericSansSerif, 18f, FontStyle.Bold);
            Font unitFont = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
            DoseValue doseValue = new DoseValue(this.currentDeltaDose);
            // DoseValue formats the dose with the "U" specifier for the value text and "u" for the
            // unit text, which are drawn separately.
            string valueText = doseValue.ToString("U");
            string unitText = doseValue.ToString("u");
            System.Drawing.SizeF valueSize = e.Graphics.MeasureString(valueText, valueFont);
            System.Drawing.SizeF unitSize = e.Graphics.MeasureString(unitText, unitFont);
            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(250, 90, 90, 90));
            // Exceptions from the rendering-quality settings are ignored, and drawing goes on with
            // the current settings.
            try
            {
                e.Graphics.ResetTransform();
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            }
            catch
            {
            }
            try
            {
                e.Graphics.DrawString(accumulatedDoseOverlayText + doseLabelInterval, unitFont,
                  solidBrush, new System.Drawing.PointF(100f, 30f));
                e.Graphics.DrawString(valueText, valueFont, solidBrush, new System.Drawing.PointF(120f, 57f));
                // The unit is placed right after the value's measured width and lowered by the
                // height difference minus 3. For example, heights of 29 and 22 put the unit at y
                // 55 + 4 = 59, so the two texts share a baseline.
                e.Graphics.DrawString(unitText, unitFont, solidBrush, new System.Drawing.PointF(
                  120f + valueSize.Width, 55f + (valueSize.Height - unitSize.Height - 3f)));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Applies a navigation action: it orders and widens the action's range, raises the events,
        /// updates Back and Forward, sets the axis range and rebuilds the data through
        /// UpdateTimeRange.
        /// </summary>
        private void FinishNavigation(GraphNavigationAction action)
        {
            if (this.doseManager == null) return;
            // An action with no end time, such as an unfinished zoom click, is not applied. The
            // buttons are refreshed and the control steps back instead.
            if (action.EndTime == DateTime.MinValue)
            {
                try
                {
                    if (redoActions != null)
                        Forward.Enabled = (this.redoActions.Count > 0);
                    if (undoActions != null)
                        Back.Enabled = (this.undoActions.Count > 0);
                    this.NavigateBack();
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            }
            // The action object itself is changed, so the copy held in currentAction or on a stack
            // is ordered as well.
            if (action.EndTime < action.StartTime)
            {
                DateTime swap = action.EndTime;
                action.EndTime = action.StartTime;
                action.StartTime = swap;
            }
            double totalSeconds = action.EndTime.Subtract(action.StartTime).TotalSeconds;
            // Spans of 10 s or less are widened evenly to 10 s. For example, a 4 s span is
            // extended by 3 s on each side.
            if (totalSeconds <= 10.0)
            {
                action.StartTime = action.StartTime.AddSeconds(-((10.0 - totalSeconds) / 2.0));
                action.EndTime = action.EndTime.AddSeconds((10.0 - totalSeconds) / 2.0);
            }
            // NavigationStarted is raised after normalisation, so handlers see the final range.
            if (this.NavigationStarted != null)
                this.NavigationStarted(this,
                  new GraphNavigationEventArgs() {Action = action});
            this.Forward.Enabled = this.redoActions.Count > 0;
            this.Back.Enabled = this.undoActions.Count > 0;
            DateTime endTime = action.EndTime;
            DateTime startTime = action.StartTime;
            AxisX axisX = (this.chartControl.Diagram as XYDiagram).AxisX;
            // Without a start or end time, the full source log is shown and every axis goes back
            // to automatic ranging.
            if (startTime == DateTime.MinValue || endTime == DateTime.MinValue)
            {
                this.doseManager.TimeRange = this.doseManager.SourceLog.TimeRange;
                axisX.Range.Auto = true;
                (this.chartControl.Diagram as XYDiagram).AxisY.Range.Auto = true;
                (this.chartControl.Diagram as XYDiagram).SecondaryAxesY[0].Range.Auto = true;
                this.UpdateTimeRange(true);
            }
            else
            {
                DateTime rangeStart = startTime < endTime ? startTime : endTime;
                DateTime rangeEnd = endTime > startTime ? endTime : startTime;
                // SetRange may widen this range further or reject it.
                this.SetRange(rangeStart, rangeEnd);
                this.UpdateTimeRange(true);
            }
            if (this.NavigationFinished == null)
                return;
            this.NavigationFinished(this,
              new GraphNavigationEventArgs() {Action = action});
        }
        /// <summary>
        /// The shown view goes onto the redo stack and the newest undo entry is applied. With an
        /// empty undo stack, the full log is shown instead.
        /// </summary>
        public void NavigateBack()
        {
            if (this.chartControl.Diagram == null)
                return;
            if (this.undoActions.Count > 0)
            {
                this.redoActions.Push(this.currentAction);
                this.FinishNavigation(this.currentAction = this.undoActions.Pop());
            }
            else
                this.NavigateHome();
        }

        /// <summary>
        /// Mirror of NavigateBack. The shown view goes to the undo stack and the newest redo entry
        /// is applied; with an empty redo stack nothing happens.
        /// </summary>
        public void NavigateForward()
        {
            if (this.chartControl.Diagram == null)
                return;
            if (this.redoActions.Count > 0)
            {
                this.undoActions.Push(this.currentAction);
                this.currentAction = this.redoActions.Pop();
                this.FinishNavigation(this.currentAction);
            }
        }

        public void NavigateHome()
        {
            if (this.chartControl.Diagram == null)
                return;
            // This reads doseManager, so a manager must have been set. An empty source log leaves
            // the view as it is.
            if (this.doseManager.SourceLog.Count == 0)
                return;
            this.redoActions.Clear();
            // The shown view is pushed here without the checks in PushNavigationAction, so the
            // same range can be recorded twice.
            if (this.currentAction != null)
                this.undoActions.Push(this.currentAction);
            // The home range runs from the first source sample's StartTime to the last sample's
            // Time.
            currentAction = new GraphNavigationAction()
            {
                StartTime = doseManager.SourceLog.FirstSample.StartTime,
                EndTime = doseManager.SourceLog.LastSample.Time
            };
            this.FinishNavigation(this.currentAction);
        }

        /// <summary>
        /// Returns the X axis to automatic ranging and reformats the chart, without changing the
        /// history.
        /// </summary>
        public void ResetZoom()
        {
            if (this.chartControl.Diagram == null)
               return;
            (this.chartControl.Diagram as XYDiagram).AxisX.Range.Auto = true;
            this.UpdateTimeRange(true);
        }
        public void PanLeft()
        {
            if (this.chartControl.Diagram == null)
                return;
            AxisX axisX = (this.chartControl.Diagram as XYDiagram).AxisX;
            DateTime rangeStart = (DateTime)axisX.Range.MinValue;
            // One second is added to the axis maximum before shifting, as UpdateTimeRange does
            // when an end time falls on :59:59.
            DateTime rangeEnd = ((DateTime)axisX.Range.MaxValue).AddSeconds(1.0);
            if (panSpan == TimeSpan.MaxValue)
            {
                SetRange(rangeStart.AddYears(-1), rangeEnd.AddYears(-1));
            }
            else if (panSpan.TotalDays == DateTime.DaysInMonth(rangeStart.Year, rangeStart.Month))
            {
                SetRange(rangeStart.AddMonths(-1), rangeEnd.AddMonths(-1));
            }
            else
            {
                // Panning changes the axis range but not the undo or redo stacks.
                SetRange(rangeStart.Subtract(panSpan), rangeEnd.Subtract(panSpan));
            }
            this.UpdateTimeRange(true);
        }
        /// <summary>
        /// Mirror of PanLeft, moving the range by a year, a calendar month or panSpan toward later
        /// times.
        /// </summary>
        public void PanRight()
        {
            if (this.chartControl.Diagram == null)
                return;
            AxisX axisX = (this.chartControl.Diagram as XYDiagram).AxisX;
            DateTime rangeStart = (DateTime)axisX.Range.MinValue;
            DateTime rangeEnd = ((DateTime)axisX.Range.MaxValue).AddSeconds(1.0);
            if (panSpan == TimeSpan.MaxValue)
            {
                SetRange(rangeStart.AddYears(1), rangeEnd.AddYears(1));
            }
            else if (panSpan.TotalDays == DateTime.DaysInMonth(rangeStart.Year, rangeStart.Month))
            {
                SetRange(rangeStart.AddMonths(1), rangeEnd.AddMonths(1));
            }
            else
            {
                SetRange(rangeStart.Add(panSpan), rangeEnd.Add(panSpan));
            }
            this.UpdateTimeRange(true);
        }
        /// <summary>
        /// Starts a new branch of history: redo is cleared, the action becomes current and is
        /// applied.
        /// </summary>
        public void Navigate(GraphNavigationAction action)
        {
            if (this.chartControl.Diagram == null)
                return;
            this.redoActions.Clear();
            this.PushNavigationAction(action);
            this.FinishNavigation(this.currentAction);

        }
        /// <summary>
        /// Builds a Zoom action for the given range and mode and applies it like Navigate(action).
        /// </summary>
        public void Navigate(DateTime startTime, DateTime endTime, GraphNavigationMode navigationMode)
        {
            if (this.chartControl.Diagram == null)
                return;
            this.redoActions.Clear();
            this.PushNavigationAction(
                new GraphNavigationAction()
                    {
                        StartTime = startTime,
                        EndTime = endTime,
                        ActionType = GraphNavigationActionType.Zoom,
                        NavigationMode = navigationMode
                    });
            this.FinishNavigation(this.currentAction);
        }
        /// <summary>
        /// Only the undo stack is emptied, and Back is disabled; this dereferences Back, so the
        /// command must already be set.
        /// </summary>
        public void ClearUndoList()
        {
            this.undoActions.Clear();
            this.Back.Enabled = this.undoActions.Count > 0;
        }

        /// <summary>
        /// Rebuilds the plotted data for the axis's current X range and rescales the Y axes. With
        /// formatChart set, the axis is formatted first and panSpan is refreshed.
        /// </summary>
        public void UpdateTimeRange(bool formatChart)
        {
            if ((this.doseManager == null) || (this.chartControl.Diagram == null))
            {
                return;
            }
            // Changes between BeginInit and EndInit are applied to the chart as one batch.
            chartControl.BeginInit();
            XYDiagram diagram = (this.chartControl.Diagram as XYDiagram);
            AxisX axisX = diagram.AxisX;
            DateTime rangeStart = (DateTime) axisX.Range.MinValue;
            DateTime rangeEnd = (DateTime) axisX.Range.MaxValue;
            // An end time at mm:ss 59:59 is moved up to the next full hour, and one at 00:01 is
            // moved down to the full hour. For example, 13:59:59 becomes 14:00:00.
            if ((rangeEnd.Second == 59) && (rangeEnd.Minute == 59))
            {
                rangeEnd = rangeEnd.AddSeconds(1.0);
            }
            else if ((rangeEnd.Second == 1) && (rangeEnd.Minute == 0))
            {
                rangeEnd = rangeEnd.AddSeconds(-1.0);
            }
            if (formatChart)
            {
                // FormatChart can move both range ends through the ref parameters, and its return
                // value becomes the pan step.
                this.panSpan = ChartControlFormatter.FormatChart(ref rangeStart, ref rangeEnd, this.chartControl, this.weekText);
            }
            this.selfFilter = true;
            doseManager.TimeRange = new TimeRange(rangeStart, rangeEnd);
            this.selfFilter = false;

            // The manager's filtered log is copied, so the padding below does not change
            // FilteredLog itself.
            ManagedDoseLog log = new ManagedDoseLog(doseManager.FilteredLog);
            // Up to two neighbouring samples on each side are added from the PreviousSample and
            // NextSample links, each scaled with the log's parameters. The plotted lines then
            // reach the axis edges instead of stopping at the first and last filtered sample.
            if (log.PreviousSample != null)
            {
                log.Insert(0, log.PreviousSample);
                log.SetupSampleScaleParameters(log.PreviousSample);
                if (log.PreviousSample.PreviousSample != null)
                {
                    log.Insert(0, log.PreviousSample.PreviousSample);
                    log.SetupSampleScaleParameters(log.PreviousSample.PreviousSample);
                }
            }
            if (log.NextSample != null)
            {
                log.AddUnsorted(log.NextSample);
                log.SetupSampleScaleParameters(log.NextSample);
                if (log.NextSample.NextSample != null)
                {
                    log.AddUnsorted(log.NextSample.NextSample);
                    log.SetupSampleScaleParameters(log.NextSample.NextSample);
                }
            }
            // When the first sample's time has a non-zero minute and a non-zero second,
            // placeholders with Dose and DoseRate −10 are added in front of it. UpdateYAxis strips
            // leading samples with DoseRate −10 before scaling.
            if ((log.Count > 0) && (log[0].Time.Minute != 0))
            {
                if (log[0].Time.Second != 0)
                {
                    DateTime time = log[0].Time;
                    DateTime time2 = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
                    // For example, a first sample at 10:17:30 with StartTime 10:15:00 gets a
                    // placeholder at 10:00:00 and one at 10:15:00. If StartTime is 10:00:00, only
                    // the hour placeholder is added, linked straight to the first sample.
                    ManagedDoseSample hourPlaceholder = new ManagedDoseSample
                    {
                        Time = time2,
                        Dose = -10.0,
                        DoseRate = -10.0
                    };
                    ManagedDoseSample startPlaceholder = new ManagedDoseSample
                    {
                        PreviousSample = hourPlaceholder,
                        NextSample = log[0],
                        Time = log[0].StartTime,
                        Dose = -10.0,
                        DoseRate = -10.0
                    };
                    if (hourPlaceholder.Time != startPlaceholder.Time)
                    {
                        hourPlaceholder.NextSample = startPlaceholder;
                        log.Insert(0, hourPlaceholder);
                        log.SetupSampleScaleParameters(hourPlaceholder);
                        log.Insert(1, startPlaceholder);
                        log.SetupSampleScaleParameters(startPlaceholder);
                    }
                    else
                    {
                        hourPlaceholder.NextSample = log[0];
                        log.Insert(0, hourPlaceholder);
                        log.SetupSampleScaleParameters(hourPlaceholder);
                    }
                }
            }
            // Logs longer than 50 samples are coarsened to about 700 buckets over the current
            // action's span. For example, a 7-hour span of 25200 s / 700 gives 36 s buckets. The
            // span is taken from currentAction, or from the axis range when there is none.
            if (log.Count > 50)
            {
                log = log.Coarse(TimeSpan.FromSeconds(((currentAction != null ? currentAction.EndTime.Subtract(currentAction.StartTime) : rangeEnd.Subtract(rangeStart)).TotalSeconds / 700)));
            }
            // Binding is synchronous here on the UI thread, so UpdateYAxis reads the new
            // shownDoseLog.
            UpdateBindingSource(log, false);
            UpdateYAxis();
            chartControl.EndInit();
        }

        /// <summary>
        /// Sets both Y ranges, units and precision from the bound log over the visible time range,
        /// and stores the dose accumulated across that range for the overlay.
        /// </summary>
        public void UpdateYAxis()
        {
            if (this.chartControl.Diagram == null)
            {
                return;
            }

            if (this.InvokeRequired)
            {               
                // Calls from other threads are queued to the UI thread and return before the axes
                // change.
                this.BeginInvoke(new UpdateYAxisDelegate(this.UpdateYAxis));
            }
            else
            {
                AxisY doseAxis = (this.chartControl.Diagram as XYDiagram).AxisY;
                SecondaryAxisY doseRateAxis = (this.chartControl.Diagram as XYDiagram).SecondaryAxesY[0];
                AxisX axisX = (this.chartControl.Diagram as XYDiagram).AxisX;
                TimeRange visibleTimeRange = new TimeRange((DateTime) axisX.Range.MinValue,
                  (DateTime) axisX.Range.MaxValue);
                ManagedDoseLog shownLog = new ManagedDoseLog(this.shownDoseLog);
                ManagedDoseSample peakRateSample = shownLog.PeakSample;
                // Leading −10 placeholders are removed, and the new first sample's PreviousSample
                // link is cleared so Interpolate starts it from zero.
                while (shownLog.FirstSample != null && shownLog.FirstSample.DoseRate == -10.0)
                {
                    shownLog.RemoveAt(0);
                    if (shownLog.FirstSample != null)
                        shownLog.FirstSample.PreviousSample = null;
                }

                peakRateSample = null;
                // Finds the highest-rate sample that overlaps the visible range, whether fully or
                // partly.
                foreach (ManagedDoseSample sample in shownLog)
                {
                    if (sample.TimeRange.ClassifyIntersection(visibleTimeRange) !=
                        TimeRangeIntersectionMode.Outside && (peakRateSample == null ||
                                                              sample.DoseRate > peakRateSample.DoseRate))
                        peakRateSample = sample;
                }

                doseAxis.Range.AlwaysShowZeroLevel = false;
                // A scale factor of exactly 0.001 is taken to mean the scaled values are in mSv.
                bool doseUnitMilli = shownLog.DoseScaleParameters.ScaleFactor == 0.001;
                bool doseRateUnitMilli = shownLog.DoseRateScaleParameters.ScaleFactor == 0.001;
                // Both ranges default to 0–10 when there are no samples.
                double[] doseMinMax = new double[2] {0.0, 10.0};
                double[] doseRateMinMax = new double[2] {0.0, 10.0};
                if (shownLog.FirstSample != null && shownLog.LastSample != null)
                {
                    if (shownLog.TimeRange.ClassifyIntersection(visibleTimeRange) !=
                        TimeRangeIntersectionMode.Outside
                        && shownLog.FirstSample != null && shownLog.LastSample != null)
                    {

                        // The dose at each visible edge is interpolated within the first and last
                        // samples of the log.
                        doseMinMax[0] = this.Interpolate(shownLog.FirstSample, visibleTimeRange.StartTime);
                        doseMinMax[1] = this.Interpolate(shownLog.LastSample, visibleTimeRange.EndTime);
                        // Scaled values are brought back to µSv for the overlay. For example, an
                        // edge dose of 0.4 mSv and one of 1.9 mSv give 1500.
                        this.currentDeltaDose = (doseMinMax[1] - doseMinMax[0])*(doseUnitMilli ? 1000.0 : 1.0);
                    }
                    else
                    {
                        // When the log lies entirely outside the view, the overlay shows zero and
                        // µSv units.
                        doseUnitMilli = false;
                        this.currentDeltaDose = 0.0;
                    }
                }

                // The rate axis runs from 0 to the peak scaled rate in view, or 0–10 when nothing
                // overlaps.
                if (peakRateSample != null)
                    doseRateMinMax[1] = peakRateSample.DoseRateScaled;
                AlertLib.ChartControlFormatter.FormatYAxis(doseAxis, doseRateAxis, doseMinMax, doseRateMinMax, doseUnitMilli, doseRateUnitMilli);
                (doseRateAxis.Title as Title).Text = string.Format(this.DoseRateText, doseRateUnitMilli ? "mSv" : "µSv");
                doseRateAxis.NumericOptions.Precision = doseRateUnitMilli ? 2 : 0;
                (doseAxis.Title as Title).Text = string.Format(this.DoseText, doseUnitMilli ? "mSv" : "µSv");
                doseAxis.NumericOptions.Precision = doseUnitMilli ? 2 : 0;
            }
        }

        /// <summary>
        /// t is how far the intersection lies into the sample, measured from its StartTime over its
        /// duration. The previous sample's scaled dose, or 0.0, is blended with this sample's
        /// scaled dose. For example, a 10-minute sample from 10:00 with previous 2.0 and own 3.0
        /// gives 2.5 at 10:05.
        /// </summary>
        private double Interpolate(ManagedDoseSample intersectingSample, DateTime intersection)
        {
            double t = intersection.Subtract(intersectingSample.StartTime).TotalSeconds/
                         intersectingSample.TimeRange.TimeSpan.TotalSeconds;
            return this.Interpolate(intersectingSample.PreviousSample != null
                                        ? intersectingSample.PreviousSample.DoseScaled
                                          : 0.0, intersectingSample.DoseScaled, t);
        }

        private double Interpolate(double v1, double v2, double t)
        {
            // t is clamped to [0, 1], so times outside the sample return an end value; for
            // example, t = 1.4 returns v2.
            t = Math.Max(0.0, Math.Min(t, 1.0));
            return v1*(1.0 - t) + v2*t;
        }
        /// <summary>
        /// Callers pass the start of the window first and the end second.
        /// </summary>
        private void SetRange(DateTime minValue, DateTime maxValue)
        {
            if (this.chartControl.Diagram == null)
                return;
            // This is the span the axis shows before the change.
            TimeSpan timeSpan = ((DateTime) (this.chartControl.Diagram as XYDiagram).AxisX.Range.MaxValue).Subtract((DateTime) (this.chartControl.Diagram as XYDiagram).AxisX.Range.MinValue);
            // Outside a drag, requests under 10 s are widened to 10 s around their midpoint,
            // rounded to whole seconds. For example, 12:00:00–12:00:04 becomes 11:59:57–12:00:07.
            // If the axis already shows exactly 10 s, the newest undo entry is dropped and the
            // range is left unchanged.
            if (maxValue.Subtract(minValue).TotalSeconds < 10.0 && !this.dragMoved)
            {
                if (timeSpan == new TimeSpan(0, 0, 0, 10))
                {
                    this.undoActions.Pop();
                    return;
                }
                minValue = minValue.AddSeconds((double) Convert.ToInt32(maxValue.Subtract(minValue).TotalSeconds / 2.0));
                minValue = minValue.AddSeconds(-5.0);
                maxValue = minValue.AddSeconds(10.0);
            }

            // Exceptions from SetMinMaxValues are ignored, and the axis keeps its previous range.
            try
            {
                (this.chartControl.Diagram as XYDiagram).AxisX.Range.SetMinMaxValues(minValue,
                  maxValue);
            }
            catch (Exception)
            {
            }
        }
        private void Back_Click(object sender, CommandEventArgs e)
        {
            this.NavigateBack();
        }
        private void Forward_Click(object sender, CommandEventArgs e)
        {
            this.NavigateForward();
        }
        private void Home_Click(object sender, CommandEventArgs e)
        {
            this.NavigateHome();
        }
        private void Left_Click(object sender, CommandEventArgs e)
        {
            this.PanLeft();
        }
        private void Right_Click(object sender, CommandEventArgs e)
        {
            this.PanRight();
        }
        /// <summary>
        /// Left and Right arrow keys pan the view by calling the command handlers with no event
        /// arguments.
        /// </summary>
        private void chartControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left)
            {
                this.Left_Click(sender, (CommandEventArgs) null);
            }
            if (e.KeyCode != Keys.Right)
                return;
            this.Right_Click(sender, (CommandEventArgs) null);
        }
        #region ISupportVisualStyles Implementation
        public string ColorScheme
        {
            get { return colorScheme; }
            set { colorScheme = value; }
        }
        public VisualStyleManager VisualStyleManager
        {
            get
            {
                return visualStyleManager;
            }
            // Each child control, here the chart, is registered with the new manager; a null
            // manager registers nothing.
            set
            {
                visualStyleManager = value;
                if (visualStyleManager != null)
                {
                    foreach (Control control in Controls)
                    {
                        visualStyleManager.AddControl(control, true);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Lets UpdateBindingSource queue itself to the UI thread with BeginInvoke.
        /// </summary>
        private delegate void UpdateBindingSourceDelegate(ManagedDoseLog doseLog, bool initial);

        /// <summary>
        /// Lets UpdateYAxis queue itself to the UI thread with BeginInvoke.
        /// </summary>
        private delegate void UpdateYAxisDelegate();
    }
}
