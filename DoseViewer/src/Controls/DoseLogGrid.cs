/*
 * A WinForms grid control that shows a dose manager's filtered dose samples and keeps the grid's
 * row selection in step with the manager's selection. Changes from the manager come in through
 * FilterChanged and SelectionChanged, are marshalled to the UI thread, and are rebound or
 * reselected under the manager's LockObject. Selections the user makes go the other way, as a time
 * range assigned to SelectionRange. The selfSelect and dontSetVisible flags stop these two
 * directions from echoing into each other. Rows can also be copied, exported as locale-separated
 * text, or used to narrow the linked DoseGraph to the selected time range.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlertLib.PAL;
using DoseViewer.Localization;
using Janus.Windows.Common;
using Janus.Windows.GridEX;

namespace DoseViewer.Controls
{
    /// <summary>
    /// Grid positions are used as indexes into doseManager.FilteredLog, so the bound list must keep
    /// the same order as that log.
    /// </summary>
    public class DoseLogGrid : UserControl, ISupportVisualStyles
    {
        /// <summary>
        /// Lets UpdateBindingSource re-post itself through BeginInvoke when it is called from a
        /// non-UI thread.
        /// </summary>
        private delegate void UpdateBindingSourceDelegate(ManagedDoseLog doseLog);
        private string doseText;
        private string doseRateText;
        private DoseManager doseManager;
        /// <summary>
        /// True while this control changes the grid selection or data source itself, so
        /// gridEX_SelectionChanged does not send that change back to the manager.
        /// </summary>
        private bool selfSelect;
        /// <summary>
        /// Set from the incoming log before the single-sample clearing, and read when the context
        /// menu opens.
        /// </summary>
        private bool hasData;
        /// <summary>
        /// Suppresses scrolling in EnsureSelectionVisibility while a user selection is being pushed
        /// to the manager.
        /// </summary>
        private bool dontSetVisible;
        /// <summary>
        /// Copy of the graph's current action, taken at the last filter change; it becomes
        /// oldNavigationAction when a range filter is applied.
        /// </summary>
        private GraphNavigationAction lastNavigationAction;
        private GraphNavigationAction oldNavigationAction;
        private DoseGraph doseGraph;
        private System.ComponentModel.IContainer components;
        private GridEX gridEX;
        private BindingSource managedDoseSampleBindingSource;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem filterTimeRangeToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private SaveFileDialog saveFileDialog;

        public DoseManager DoseManager
        {
            get { return doseManager; }

            set
            {
                // Reassigning the same manager or null changes nothing; otherwise the handlers are
                // attached and the grid is filled straight away.
                if (doseManager == value)
                {
                    return;
                }

                if (value == null) return;

                doseManager = value;
                doseManager.FilterChanged += doseManager_FilterChanged;
                doseManager.SelectionChanged += doseManager_SelectionChanged;
                UpdateBindingSource(doseManager.FilteredLog);
            }
        }

        public ManagedDoseLog SelectedDoseLog
        {
            get
            {
                // Builds a new log from the bound sample objects behind each selected row, in
                // selection order.
                ManagedDoseLog selectedLog = new ManagedDoseLog();
                foreach (GridEXSelectedItem item in gridEX.SelectedItems)
                {
                    ManagedDoseSample sample = gridEX.GetRow(item.Position).DataRow as ManagedDoseSample;
                    selectedLog.Add(sample);
                }

                return selectedLog;
            }
        }

        public int SelectedItemIndex
        {
            get
            {
                // Callers need at least one selected row, because this reads index 0 of the
                // selection.
                return gridEX.SelectedItems[0].Position;
            }
        }

        public int FirstVisibleRow
        {
            get
            {
                return gridEX.FirstRow;
            }

            set
            {
                gridEX.FirstRow = value;
            }
        }

        public string TimeText { get; set; }

        public string StartTimeText
        {
            get
            {
                return gridEX.RootTable.Columns["StartTime"].Caption;
            }

            set
            {
                gridEX.RootTable.Columns["StartTime"].Caption = value;
            }
        }

        public string EndTimeText
        {
            get
            {
                return gridEX.RootTable.Columns["EndTime"].Caption;
            }

            set
            {
                gridEX.RootTable.Columns["EndTime"].Caption = value;
            }
        }

        public string DoseText
        {
            get
            {
                return doseText;
            }

            set
            {
                doseText = value;
                // The value is a format string whose {0} receives the unit; UpdateBindingSource
                // later reformats it with mSv or µSv to match the scale.
                gridEX.RootTable.Columns["Dose"].Caption = string.Format(value, "µSv");
            }
        }

        public string DoseRateText
        {
            get
            {
                return doseRateText;
            }

            set
            {
                doseRateText = value;
                gridEX.RootTable.Columns["DoseRate"].Caption = string.Format(value, "µSv");
            }
        }

        public string FilterTimeRangeText { get => filterTimeRangeToolStripMenuItem.Text; set => filterTimeRangeToolStripMenuItem.Text = value; }
        public string CopyText { get => copyToolStripMenuItem.Text; set => copyToolStripMenuItem.Text = value; }

        #region Unused texts on this UserControl

        public string AccumulatedDoseOverlayText { get; set; }

        public string WeekText { get; set; }

        #endregion

        public GridEX Grid { get => gridEX; set => gridEX = value; }
        public DoseGraph DoseGraph { get => doseGraph; set => doseGraph = value; }

        public DoseLogGrid()
        {
            InitializeComponent();
        }

        public void ExportToCsv()
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Selects every row first, so the exported text covers the whole grid.
                SelectAll();
                // CSV: Separator is ; or , dependent on locale
                string tableAsText = GetDoseLogAsText(CultureInfo.CurrentCulture.TextInfo.ListSeparator);

                try
                {
                    using (FileStream fsWrite = new FileStream(saveFileDialog.FileName, FileMode.Create))
                    {
                        // Use codepage 1252 instead of specifying UTF8 encoding, as Excel otherwise have problems interpreting the diacritical marks correctly.

                        byte[] buffer = Encoding.GetEncoding(1252).GetBytes(tableAsText);
                        fsWrite.Write(buffer, 0, buffer.Length);
                    }
                    // The selection made for export is cleared whether or not the write succeeds.
                    gridEX.SelectedItems.Clear();
                }
                catch (Exception ex)
                {
                    gridEX.SelectedItems.Clear();
                    MessageBox.Show(this, ex.Message, saveFileDialog.FileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Removes the first two menu items, which are the Copy item and the separator after it in
        /// the order InitializeComponent adds them.
        /// </summary>
        public void DisableCopy()
        {
            contextMenuStrip.Items.RemoveAt(0);
            contextMenuStrip.Items.RemoveAt(0);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Passes focus on to the grid, so that Ctrl+C and Ctrl+A reach gridEX_KeyDown.
            gridEX.Focus();
        }

        public void EnsureSelectionVisibility()
        {
            if (gridEX.SelectedItems.Count > 0 && !dontSetVisible)
            {
                // Scrolls so that the first selected row sits two rows below the top while more
                // than 30 rows remain. Example: RowCount 100 and first selected position 10 give
                // 100 - 8 = 92 > 30, so FirstVisibleRow becomes 8. At position 90 the result is
                // 12, so the grid only scrolls the last selected row into view.
                if (gridEX.RowCount - (gridEX.SelectedItems[0].Position - 2) > 30)
                {
                    FirstVisibleRow = Math.Max(gridEX.SelectedItems[0].Position - 2, 0);
                }
                else
                {
                    gridEX.EnsureVisible(Math.Max(gridEX.SelectedItems[gridEX.SelectedItems.Count - 1].Position, 0));
                }
            }
        }

        private void doseManager_FilterChanged(object sender, EventArgs e)
        {
            // If UpdateBindingSource has to re-post to the UI thread, the rebinding runs later
            // than the reselection call below.
            lock (doseManager.LockObject)
            {
                UpdateBindingSource(doseManager.FilteredLog);
                // Reapplies the manager's selection, because positions in the newly filtered list
                // differ from the old ones.
                doseManager_SelectionChanged(sender, e);
                if (doseGraph.CurrentAction != null)
                {
                    lastNavigationAction = new GraphNavigationAction(doseGraph.CurrentAction);
                }
            }
        }

        private void doseManager_SelectionChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // The grid may only be changed on its UI thread, so the call is re-posted there.
                BeginInvoke(new EventHandler(doseManager_SelectionChanged), sender, e);
                return;
            }

            lock (doseManager.LockObject)
            {
                selfSelect = true;
                gridEX.SelectedItems.Clear();
                long time;
                // i is not reset between samples, so the scan makes one forward pass through
                // FilteredLog. A selected sample is found only if it comes after the previous
                // match in that log.
                int i = 0;
                foreach (ManagedDoseSample curr in doseManager.SelectedLog)
                {
                    time = curr.Time.Ticks;
                    for (; i < doseManager.FilteredLog.Count; i++)
                    {
                        // Samples are matched by exact Time ticks. The index found is used as the
                        // grid position.
                        if (doseManager.FilteredLog[i].Time.Ticks == time)
                        {
                            try
                            {
                                gridEX.SelectedItems.Add(i);
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                }
                selfSelect = false;
                EnsureSelectionVisibility();
            }
        }

        private void gridEX_SelectionChanged(object sender, EventArgs e)
        {
            if (selfSelect)
            {
                return;
            }

            // The range starts inverted (MaxValue to MinValue), so the first row sets both ends.
            // With nothing selected it is passed on still inverted.
            TimeRange newSelectionRange = new TimeRange(DateTime.MaxValue, DateTime.MinValue);
            lock (doseManager.LockObject)
            {
                foreach (GridEXSelectedItem item in gridEX.SelectedItems)
                {
                    ManagedDoseSample currentRow = doseManager.FilteredLog[item.Position];
                    // The range spans from the earliest StartTime to the latest Time. Example:
                    // rows 10:00–10:05 and 10:05–10:10 give 10:00–10:10.
                    if (currentRow.StartTime < newSelectionRange.StartTime)
                    {
                        newSelectionRange.StartTime = currentRow.StartTime;
                    }

                    if (currentRow.Time > newSelectionRange.EndTime)
                    {
                        newSelectionRange.EndTime = currentRow.Time;
                    }
                }
            }

            dontSetVisible = true;
            // If this assignment leads back into doseManager_SelectionChanged on this thread, the
            // grid is reselected but not scrolled away from where the user clicked.
            doseManager.SelectionRange = newSelectionRange;
            dontSetVisible = false;
        }

        private void UpdateBindingSource(ManagedDoseLog doseLog)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateBindingSourceDelegate(UpdateBindingSource), doseLog);
                return;
            }

            // The grid is bound to a new ManagedDoseLog built from the incoming log, not to the
            // manager's own list.
            ManagedDoseLog newList = new ManagedDoseLog(doseLog);
            hasData = newList.Count > 0;

            if (doseLog.Count == 1)
            {
                // A lone sample whose start and end both fall before the manager's StartTime, or
                // both after its EndTime, is not shown.
                if ((doseLog[0].StartTime < doseManager.StartTime && doseLog[0].Time < doseManager.StartTime) || (doseLog[0].StartTime > doseManager.EndTime && doseLog[0].Time > doseManager.EndTime))
                {
                    newList.Clear();
                }
            }

            #region Update dose rate and dose scales & formatting

            // A scale factor of 0.001 shows the column in mSv with three decimals; any other
            // factor shows µSv with the default numeric format.
            if (newList.DoseRateScaleParameters.ScaleFactor == 0.001)
            {
                gridEX.RootTable.Columns["DoseRate"].FormatString = "n3";
                gridEX.RootTable.Columns["DoseRate"].Caption = string.Format(DoseRateText, "mSv");
            }
            else
            {
                gridEX.RootTable.Columns["DoseRate"].FormatString = "n";
                gridEX.RootTable.Columns["DoseRate"].Caption = string.Format(DoseRateText, "µSv");
            }

            if (newList.DoseScaleParameters.ScaleFactor == 0.001)
            {
                gridEX.RootTable.Columns["Dose"].FormatString = "n3";
                gridEX.RootTable.Columns["Dose"].Caption = string.Format(DoseText, "mSv");
            }
            else
            {
                gridEX.RootTable.Columns["Dose"].FormatString = "n";
                gridEX.RootTable.Columns["Dose"].Caption = string.Format(DoseText, "µSv");
            }

            #endregion

            // Rebinding can change the grid selection; the flag keeps that change from being
            // pushed to the manager.
            selfSelect = true;
            managedDoseSampleBindingSource.DataSource = newList;
            selfSelect = false;
        }

        private string GetDoseLogAsText(string separator)
        {
            // Splitting on both CR and LF with RemoveEmptyEntries turns each CRLF into a single
            // line break. Blank lines are dropped.
            string[] resultLines = gridEX.GetClipString().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < resultLines.Length; ++i)
            {
                string[] resultCells = resultLines[i].Split('\t');
                for (int j = 0; j < resultCells.Length; ++j)
                {
                    string cell = resultCells[j];
                    // Removes one pair of surrounding quotes, so a quoted number can still be
                    // parsed below. Example: "\"12.5\"" becomes 12.5 and then "12.50".
                    if (cell.Length >= 2 && cell[0] == '\"' && cell[cell.Length - 1] == '\"')
                    {
                        cell = cell.Substring(1, cell.Length - 2);
                    }

                    double value;
                    if (double.TryParse(cell, out value))
                    {
                        // Every numeric cell is rewritten with two or three decimals in the current
                        // culture, without group separators. This matches the locale list separator
                        // used for export.
                        cell = value.ToString("0.00#");
                    }

                    resultCells[j] = cell;
                }
                resultLines[i] = string.Join(separator, resultCells);
            }

            return string.Join(Environment.NewLine, resultLines);
        }

        private void gridEX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                if (Strings.Vendor != "Zentevik")
                {
                    // The copy is tab-separated and uses the same numeric reformatting as the
                    // export. It is skipped when Strings.Vendor equals the fixed value compared
                    // here.
                    string tableAsText = GetDoseLogAsText("\t");
                    Thread thread = new Thread(new ParameterizedThreadStart(ClipboardThreadMain));
                    // The WinForms Clipboard needs a single-threaded apartment, so a dedicated STA
                    // thread sets the text.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start(tableAsText);
                }
            }
            else if (e.KeyCode == Keys.A && e.Control)
            {
                SelectAll();
            }
        }

        private void SelectAll()
        {
            // Suppresses the event for each row added, then sends the whole range to the manager
            // once through the direct call below.
            selfSelect = true;
            gridEX.SelectedItems.Clear();
            for (int i = 0; i < gridEX.RowCount; i++)
            {
                gridEX.SelectedItems.Add(i);
            }
            selfSelect = false;

            gridEX_SelectionChanged(this, new EventArgs());
        }

        private static void ClipboardThreadMain(object state)
        {
            Clipboard.SetText((string)state);
        }

        private void filterTimeRangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Keeps the action that was current before this filter, so the reset handler can
            // navigate back to it.
            oldNavigationAction = lastNavigationAction;
            doseGraph.Navigate(new GraphNavigationAction(doseManager.SelectedLog.TimeRange));
        }

        private void resetFilterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (oldNavigationAction != null)
            {
                // A reset works only once per filter, because the saved action is cleared
                // afterwards.
                doseGraph.Navigate(oldNavigationAction);
                oldNavigationAction = null;
            }
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Places the grid's raw clip string on the clipboard, without the number reformatting
            // that Ctrl+C applies.
            Clipboard.SetDataObject(gridEX.GetClipString());
        }

        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu does not open at all when the last bound log was empty. Filtering needs a
            // selection.
            e.Cancel = !hasData;

            filterTimeRangeToolStripMenuItem.Enabled = gridEX.SelectedItems.Count > 0;
        }

        public string ColorScheme
        {
            get
            {
                return gridEX.ColorScheme;
            }
            set
            {
                gridEX.ColorScheme = value;
            }
        }

        public VisualStyleManager VisualStyleManager
        {
            get
            {
                return gridEX.VisualStyleManager;
            }
            set
            {
                // A null manager is ignored. Otherwise every child control, including the grid, is
                // registered with the given manager.
                if (value == null)
                {
                    return;
                }

                foreach (Control ctrl in Controls)
                {
                    value.AddControl(ctrl, true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built setup: the grid allows multiple selection, reads from the binding source
        /// and loads its column layout from resources. The menu gets Copy, a separator and Filter
        /// Time Range, in that order.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            GridEXLayout gridEX_DesignTimeLayout = new GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DoseLogGrid));
            gridEX = new GridEX();
            contextMenuStrip = new ContextMenuStrip(components);
            copyToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            filterTimeRangeToolStripMenuItem = new ToolStripMenuItem();
            managedDoseSampleBindingSource = new BindingSource(components);
            saveFileDialog = new SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(gridEX)).BeginInit();
            contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(managedDoseSampleBindingSource)).BeginInit();
            SuspendLayout();
            // 
            // gridEX
            // 
            gridEX.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            gridEX.AlternatingColors = true;
            gridEX.ColumnAutoResize = true;
            gridEX.ContextMenuStrip = contextMenuStrip;
            gridEX.DataSource = managedDoseSampleBindingSource;
            gridEX_DesignTimeLayout.LayoutString = resources.GetString("gridEX_DesignTimeLayout.LayoutString");
            gridEX.DesignTimeLayout = gridEX_DesignTimeLayout;
            gridEX.Dock = DockStyle.Fill;
            gridEX.EnterKeyBehavior = Janus.Windows.GridEX.EnterKeyBehavior.TabToNextColumn;
            gridEX.Font = new System.Drawing.Font("Arial", 8.25F);
            gridEX.GroupByBoxVisible = false;
            gridEX.HideSelection = Janus.Windows.GridEX.HideSelection.WithoutFocus;
            gridEX.Location = new System.Drawing.Point(0, 0);
            gridEX.Name = "gridEX";
            gridEX.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            gridEX.Size = new System.Drawing.Size(838, 354);
            gridEX.TabIndex = 0;
            gridEX.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            gridEX.SelectionChanged += new EventHandler(gridEX_SelectionChanged);
            gridEX.KeyDown += new KeyEventHandler(gridEX_KeyDown);
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { copyToolStripMenuItem, toolStripSeparator1, filterTimeRangeToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new System.Drawing.Size(167, 54);
            contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(contextMenuStrip_Opening);
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("copyToolStripMenuItem.Image");
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            copyToolStripMenuItem.Text = "&Copy";
            copyToolStripMenuItem.Click += new EventHandler(copyToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(163, 6);
            // 
            // filterTimeRangeToolStripMenuItem
            // 
            filterTimeRangeToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("filterTimeRangeToolStripMenuItem.Image");
            filterTimeRangeToolStripMenuItem.Name = "filterTimeRangeToolStripMenuItem";
            filterTimeRangeToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            filterTimeRangeToolStripMenuItem.Text = "&Filter Time Range";
            filterTimeRangeToolStripMenuItem.Click += new EventHandler(filterTimeRangeToolStripMenuItem_Click);
            // 
            // managedDoseSampleBindingSource
            // 
            managedDoseSampleBindingSource.DataSource = typeof(ManagedDoseSample);
            // 
            // saveFileDialog
            // 
            saveFileDialog.Filter = "CSV files|*.csv|All files|*.*";
            // 
            // DoseLogGrid
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gridEX);
            Name = "DoseLogGrid";
            Size = new System.Drawing.Size(838, 354);
            ((System.ComponentModel.ISupportInitialize)(gridEX)).EndInit();
            contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(managedDoseSampleBindingSource)).EndInit();
            ResumeLayout(false);

        }
    }
}
