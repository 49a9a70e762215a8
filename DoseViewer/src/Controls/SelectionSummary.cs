/*
 * Shows the start and end time, time span, accumulated dose, and peak and mean dose rate of a
 * DoseManager's selected log as captioned labels. When that log has no samples, one no-selection
 * label replaces them all. Assigning DoseManager subscribes to its SelectionChanged event and
 * refreshes at once. Every refresh runs through UpdateDoseManager, which moves to the UI thread,
 * toggles visibility and rewrites values only when told the data changed. SummaryMode picks grid
 * or graph wording for the empty case, and a context menu copies the selection as one
 * tab-separated row, with or without a header line, for selections of more than one sample.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AlertLib;
using AlertLib.PAL;

namespace DoseViewer.Controls
{
    /// <summary>
    /// Summarises DoseManager.SelectedLog in labels and shows a single "no selection" label in
    /// their place when the selection is empty.
    /// </summary>
    public class SelectionSummary : UserControl
    {
        /// <summary>
        /// Set as the control's own ContextMenuStrip in InitializeComponent; DisableCopy detaches
        /// it from the control while components still owns it and disposes it.
        /// </summary>
        private ContextMenuStrip contextMenuStrip;

        private Label lblDose;

        private Label lblDoseTitle;

        private Label lblEndTime;

        private Label lblEndTimeTitle;

        private Label lblMeanDoseRate;

        private Label lblMeanDoseRateTitle;

        /// <summary>
        /// Sits over the same top-left area as the value labels and is visible exactly when they
        /// are hidden.
        /// </summary>
        private Label lblNoSelection;

        private Label lblPeakDoseRate;

        private Label lblPeakDoseRateTitle;

        private Label lblStartTime;

        private Label lblStartTimeTitle;

        private Label lblTimeSpan;

        private Label lblTimeSpanTitle;

        /// <summary>
        /// Null until DoseManager is set. UpdateDoseManager and the menu's Opening handler check
        /// for null, while the copy handlers rely on that Opening check having disabled them.
        /// </summary>
        private DoseManager doseManager;

        private ToolStripMenuItem copyDataToolStripMenuItem;

        private ToolStripMenuItem copyToolStripMenuItem;

        private IContainer components;

        /// <summary>
        /// Only its comparison with zero matters in this class: zero selects the grid wording, any
        /// other value the graph wording.
        /// </summary>
        private SelectionSummaryMode summaryMode;

        /// <summary>
        /// Read by NoSelectionText when summaryMode is zero.
        /// </summary>
        private string noGridSelectionText;

        /// <summary>
        /// Read by NoSelectionText for every non-zero summaryMode.
        /// </summary>
        private string noGraphSelectionText;

        private string noGraphSelectionPossibleText;

        private string noGraphSelectionValuesText;

        /// <summary>
        /// Has the same signature as UpdateDoseManager, so BeginInvoke can re-post that method
        /// together with its argument.
        /// </summary>
        private delegate void UpdateDoseManagerDelegate(bool dataChanged);

        /// <summary>
        /// Swapping managers puts the new one's selection on screen; setting null returns early, so
        /// the labels keep whatever they last showed.
        /// </summary>
        public DoseManager DoseManager
        {
            get
            {
                return doseManager;
            }
            set
            {
                // Returning on the same instance keeps SelectionChanged from being subscribed
                // twice, which would refresh twice per change.
                if (doseManager == value)
                {
                    return;
                }
                doseManager = value;
                if (doseManager == null)
                {
                    return;
                }
                // Refreshes with dataChanged true so the labels reflect the new manager's
                // selection straight away, not only after its next selection change.
                doseManager.SelectionChanged += doseManager_SelectionChanged;
                UpdateDoseManager(true);
            }
        }

        public SelectionSummaryMode SummaryMode
        {
            get
            {
                return summaryMode;
            }
            set
            {
                summaryMode = value;
                // A mode change only refreshes visibility and the no-selection text; the shown
                // values are left as they are.
                UpdateDoseManager(false);
            }
        }

        /// <summary>
        /// Gets and sets the caption label itself, not the value beside it. Being hidden from the
        /// designer, a caption set in code is not written into the hosting form's designer code.
        /// The five caption properties below follow the same pattern.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StartTimeText
        {
            get
            {
                return lblStartTimeTitle.Text;
            }
            set
            {
                lblStartTimeTitle.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EndTimeText
        {
            get
            {
                return lblEndTimeTitle.Text;
            }
            set
            {
                lblEndTimeTitle.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TimeSpanText
        {
            get
            {
                return lblTimeSpanTitle.Text;
            }
            set
            {
                lblTimeSpanTitle.Text = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string DoseText
        {
            get
            {
                return lblDoseTitle.Text;
            }
            set
            {
                lblDoseTitle.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PeakDoseRateText
        {
            get
            {
                return lblPeakDoseRateTitle.Text;
            }
            set
            {
                lblPeakDoseRateTitle.Text = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MeanDoseRateText
        {
            get
            {
                return lblMeanDoseRateTitle.Text;
            }
            set
            {
                lblMeanDoseRateTitle.Text = value;
            }
        }

        /// <summary>
        /// The setter only stores the text. The label picks it up on the next UpdateDoseManager
        /// call made while the selection is empty, such as a SummaryMode assignment.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NoGridSelectionText
        {
            get
            {
                return noGridSelectionText;
            }
            set
            {
                noGridSelectionText = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string NoGraphSelectionText
        {
            get
            {
                return noGraphSelectionText;
            }
            set
            {
                noGraphSelectionText = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string NoGraphSelectionValuesText
        {
            get
            {
                return noGraphSelectionValuesText;
            }
            set
            {
                noGraphSelectionValuesText = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string NoGraphSelectionPossibleText
        {
            get
            {
                return noGraphSelectionPossibleText;
            }
            set
            {
                noGraphSelectionPossibleText = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NoSelectionText
        {
            get
            {
                // Any non-zero mode takes the graph text; only mode 0 takes the grid text.
                if (summaryMode != 0)
                {
                    return NoGraphSelectionText;
                }
                return NoGridSelectionText;
            }
        }

        private string SelectionHeader
        {
            get
            {
                // Column order must match SelectionData, since the copy puts this header above
                // that row.
                return "Start Time\tEnd Time\tDose [µSv]\tPeak Dose Rate [µSv/h]\tMean Dose Rate [µSv/h]";
            }
        }

        private string SelectionData
        {
            get
            {
                // Needs a non-null manager and a non-empty selection; the menu guards this.
                // string.Format follows the current culture, so the date and decimal separator
                // vary, e.g. 1.234 gives "1.23" or "1,23".
                return string.Format("{0:G}\t{1:G}\t{2:0.00}\t{3:0.00}\t{4:0.00}", doseManager.SelectedLog.FirstSample.Time, doseManager.SelectedLog.LastSample.Time, doseManager.SelectedLog.DeltaDose, doseManager.SelectedLog.PeakSample.DoseRate, doseManager.SelectedLog.DoseRate);
            }
        }

        public SelectionSummary()
        {
            InitializeComponent();
            // No manager exists yet, so this only sets up the empty-selection layout.
            UpdateDoseManager(false);
        }

        /// <summary>
        /// Nothing in this class puts the menu back, so both copy commands stay unreachable for the
        /// rest of the control's life.
        /// </summary>
        public void DisableCopy()
        {
            // With no context menu neither copy item can be reached.
            ContextMenuStrip = null;
        }

        /// <summary>
        /// Keeps two kinds of refresh apart: dataChanged true rewrites the six value labels, while
        /// false only fixes visibility and the empty-selection text. For example, a three-sample
        /// selection refreshed with false shows the labels with whatever values they held before;
        /// with an empty selection the flag makes no difference.
        /// </summary>
        private void UpdateDoseManager(bool dataChanged)
        {
            // SelectionChanged may arrive off the UI thread; the call is re-queued on the UI
            // thread and returns without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateDoseManagerDelegate(UpdateDoseManager), dataChanged);
                // Returning here keeps the calling thread away from the labels; the queued call
                // repeats the whole method on the UI thread.
                return;
            }
            // A fresh log stands in when there is no manager so the checks below need no null
            // test.
            var selectedLog = doseManager != null ? doseManager.SelectedLog : new ManagedDoseLog();
            bool hasSelection = selectedLog.Count > 0;
            lblEndTimeTitle.Visible = (lblEndTime.Visible = hasSelection);
            // Every title and value label shares one flag, so they always appear and disappear
            // together.
            lblStartTimeTitle.Visible = lblDoseTitle.Visible = lblMeanDoseRateTitle.Visible = lblTimeSpanTitle.Visible = lblPeakDoseRateTitle.Visible = lblDose.Visible = lblPeakDoseRate.Visible = lblMeanDoseRate.Visible = lblTimeSpan.Visible = lblStartTime.Visible = hasSelection;
            lblNoSelection.Visible = selectedLog.Count == 0;
            // Values are rewritten only on data changes.
            if (selectedLog.Count > 0 & dataChanged)
            {
                lblStartTimeTitle.Text = StartTimeText;
                // The label shows the first sample's StartTime, while the copied text uses its
                // Time. The date and time go on separate lines.
                lblStartTime.Text = string.Format("{0:d}\r\n{0:T}", doseManager.SelectedLog.FirstSample.StartTime);
                lblEndTime.Text = string.Format("{0:d}\r\n{0:T}", doseManager.SelectedLog.LastSample.Time);
                // TimeSpan.ToString uses the constant format, e.g. 90 minutes gives "01:30:00" and
                // two days plus 90 minutes gives "2.01:30:00".
                lblTimeSpan.Text = doseManager.SelectedLog.TimeRange.TimeSpan.ToString();
                // The two rate labels are formatted through DoseValue with "r", while the dose
                // label below uses its default format.
                lblMeanDoseRate.Text = new DoseValue(selectedLog.DoseRate).ToString("r");
                // The peak comes from the single sample the log reports as PeakSample, not from a
                // rate computed over the range.
                lblPeakDoseRate.Text = new DoseValue(selectedLog.PeakSample.DoseRate).ToString("r");
                lblDose.Text = new DoseValue(selectedLog.DeltaDose).ToString();
            }
            else if (selectedLog.Count == 0)
            {
                // Refreshed on every call so switching SummaryMode swaps between grid and graph
                // wording.
                lblNoSelection.Text = NoSelectionText;
            }
        }

        private void doseManager_SelectionChanged(object sender, EventArgs e)
        {
            // Always passes true, because a new selection can change every value shown.
            UpdateDoseManager(true);
        }

        /// <summary>
        /// Runs at each opening, so the enabled state follows the selection at the moment of the
        /// right click.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Both items need more than one sample, so a single-sample selection is shown but
            // cannot be copied.
            copyToolStripMenuItem.Enabled = (copyDataToolStripMenuItem.Enabled = doseManager != null && doseManager.SelectedLog.Count > 1);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Header and data joined by CRLF paste as two tab-separated rows.
            Clipboard.SetText(SelectionHeader + "\r\n" + SelectionData);
        }

        /// <summary>
        /// Copies the same row as Copy but without the header line.
        /// </summary>
        private void copyDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(SelectionData);
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, so disposing it disposes the menu.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out two columns of caption and value pairs, with captions at x 4 and 217, values at
        /// x 78 and about 289, and caption rows at y 4, 35 and 67. Right-hand labels are anchored
        /// to the right edge and move with it on resize, while the left value labels stretch. The
        /// no-selection label spans both columns. The context menu is created with components,
        /// which is how Dispose reaches it.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectionSummary));
            lblStartTimeTitle = new Label();
            lblTimeSpanTitle = new Label();
            lblPeakDoseRateTitle = new Label();
            lblTimeSpan = new Label();
            lblStartTime = new Label();
            lblMeanDoseRateTitle = new Label();
            lblPeakDoseRate = new Label();
            lblMeanDoseRate = new Label();
            lblDoseTitle = new Label();
            lblDose = new Label();
            contextMenuStrip = new ContextMenuStrip(components);
            copyToolStripMenuItem = new ToolStripMenuItem();
            copyDataToolStripMenuItem = new ToolStripMenuItem();
            lblEndTimeTitle = new Label();
            lblEndTime = new Label();
            lblNoSelection = new Label();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();
            lblStartTimeTitle.BackColor = Color.Transparent;
            lblStartTimeTitle.Location = new Point(4, 4);
            lblStartTimeTitle.Margin = new Padding(3, 0, 3, 4);
            lblStartTimeTitle.Name = "lblStartTimeTitle";
            lblStartTimeTitle.Size = new Size(74, 27);
            lblStartTimeTitle.TabIndex = 0;
            lblStartTimeTitle.Tag = "SelectionSummaryStartTime";
            lblStartTimeTitle.Text = "Start Time";
            lblTimeSpanTitle.BackColor = Color.Transparent;
            lblTimeSpanTitle.Location = new Point(3, 35);
            lblTimeSpanTitle.Margin = new Padding(3, 0, 3, 4);
            lblTimeSpanTitle.Name = "lblTimeSpanTitle";
            lblTimeSpanTitle.Size = new Size(75, 26);
            lblTimeSpanTitle.TabIndex = 0;
            lblTimeSpanTitle.Text = "Time Span";
            lblPeakDoseRateTitle.BackColor = Color.Transparent;
            lblPeakDoseRateTitle.Location = new Point(4, 67);
            lblPeakDoseRateTitle.Margin = new Padding(3, 0, 3, 4);
            lblPeakDoseRateTitle.Name = "lblPeakDoseRateTitle";
            lblPeakDoseRateTitle.Size = new Size(74, 31);
            lblPeakDoseRateTitle.TabIndex = 0;
            lblPeakDoseRateTitle.Text = "Peak Dose Rate";
            lblTimeSpan.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            lblTimeSpan.BackColor = Color.Transparent;
            lblTimeSpan.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTimeSpan.Location = new Point(78, 49);
            lblTimeSpan.Margin = new Padding(8, 0, 3, 8);
            lblTimeSpan.Name = "lblTimeSpan";
            lblTimeSpan.RightToLeft = RightToLeft.Yes;
            lblTimeSpan.Size = new Size(114, 14);
            lblTimeSpan.TabIndex = 0;
            lblTimeSpan.Text = "[TIME SPAN]";
            lblStartTime.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            lblStartTime.BackColor = Color.Transparent;
            lblStartTime.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblStartTime.Location = new Point(78, 4);
            lblStartTime.Margin = new Padding(16, 0, 3, 16);
            lblStartTime.Name = "lblStartTime";
            lblStartTime.RightToLeft = RightToLeft.Yes;
            lblStartTime.Size = new Size(114, 34);
            lblStartTime.TabIndex = 0;
            lblStartTime.Text = "[START TIME]";
            lblMeanDoseRateTitle.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            lblMeanDoseRateTitle.BackColor = Color.Transparent;
            lblMeanDoseRateTitle.Location = new Point(217, 67);
            lblMeanDoseRateTitle.Margin = new Padding(3, 0, 3, 4);
            lblMeanDoseRateTitle.Name = "lblMeanDoseRateTitle";
            lblMeanDoseRateTitle.Size = new Size(73, 30);
            lblMeanDoseRateTitle.TabIndex = 0;
            lblMeanDoseRateTitle.Text = "Mean Dose Rate";
            lblPeakDoseRate.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            lblPeakDoseRate.BackColor = Color.Transparent;
            lblPeakDoseRate.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblPeakDoseRate.Location = new Point(78, 78);
            lblPeakDoseRate.Margin = new Padding(8, 0, 3, 16);
            lblPeakDoseRate.Name = "lblPeakDoseRate";
            lblPeakDoseRate.Size = new Size(114, 14);
            lblPeakDoseRate.TabIndex = 0;
            lblPeakDoseRate.Text = "[PEAK]";
            lblPeakDoseRate.TextAlign = ContentAlignment.MiddleRight;
            lblMeanDoseRate.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            lblMeanDoseRate.BackColor = Color.Transparent;
            lblMeanDoseRate.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblMeanDoseRate.Location = new Point(286, 76);
            lblMeanDoseRate.Margin = new Padding(8, 0, 3, 16);
            lblMeanDoseRate.Name = "lblMeanDoseRate";
            lblMeanDoseRate.Size = new Size(102, 19);
            lblMeanDoseRate.TabIndex = 0;
            lblMeanDoseRate.Text = "[MEAN]";
            lblMeanDoseRate.TextAlign = ContentAlignment.MiddleRight;
            lblDoseTitle.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            lblDoseTitle.BackColor = Color.Transparent;
            lblDoseTitle.Location = new Point(217, 35);
            lblDoseTitle.Margin = new Padding(3, 0, 3, 4);
            lblDoseTitle.Name = "lblDoseTitle";
            lblDoseTitle.Size = new Size(73, 30);
            lblDoseTitle.TabIndex = 0;
            lblDoseTitle.Text = "Acummulated Dose";
            lblDose.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            lblDose.BackColor = Color.Transparent;
            lblDose.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblDose.Location = new Point(289, 49);
            lblDose.Margin = new Padding(8, 0, 3, 8);
            lblDose.Name = "lblDose";
            lblDose.Size = new Size(99, 15);
            lblDose.TabIndex = 0;
            lblDose.Text = "[DOSE]";
            lblDose.TextAlign = ContentAlignment.MiddleRight;
            contextMenuStrip.Items.AddRange(new ToolStripItem[2] { copyToolStripMenuItem, copyDataToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new Size(162, 48);
            contextMenuStrip.Opening += contextMenuStrip_Opening;
            copyToolStripMenuItem.Image = (Image)resources.GetObject("copyToolStripMenuItem.Image");
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.Size = new Size(161, 22);
            copyToolStripMenuItem.Text = "&Copy";
            copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
            copyDataToolStripMenuItem.Image = (Image)resources.GetObject("copyDataToolStripMenuItem.Image");
            copyDataToolStripMenuItem.Name = "copyDataToolStripMenuItem";
            copyDataToolStripMenuItem.Size = new Size(161, 22);
            copyDataToolStripMenuItem.Text = "Copy Only &Data";
            copyDataToolStripMenuItem.Click += copyDataToolStripMenuItem_Click;
            lblEndTimeTitle.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            lblEndTimeTitle.BackColor = Color.Transparent;
            lblEndTimeTitle.Location = new Point(217, 4);
            lblEndTimeTitle.Margin = new Padding(3, 0, 3, 4);
            lblEndTimeTitle.Name = "lblEndTimeTitle";
            lblEndTimeTitle.Size = new Size(73, 27);
            lblEndTimeTitle.TabIndex = 0;
            lblEndTimeTitle.Tag = "SelectionSummaryEndTime";
            lblEndTimeTitle.Text = "EndTime";
            lblEndTime.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            lblEndTime.BackColor = Color.Transparent;
            lblEndTime.Font = new Font("Arial", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblEndTime.Location = new Point(289, 4);
            lblEndTime.Margin = new Padding(16, 0, 3, 16);
            lblEndTime.Name = "lblEndTime";
            lblEndTime.RightToLeft = RightToLeft.Yes;
            lblEndTime.Size = new Size(99, 38);
            lblEndTime.TabIndex = 0;
            lblEndTime.Text = "[END TIME]";
            lblNoSelection.BackColor = Color.Transparent;
            lblNoSelection.Location = new Point(4, 4);
            lblNoSelection.Margin = new Padding(3, 0, 3, 4);
            lblNoSelection.Name = "lblNoSelection";
            lblNoSelection.Size = new Size(381, 91);
            lblNoSelection.TabIndex = 1;
            lblNoSelection.Tag = "SelectionSummaryStartTime";
            lblNoSelection.Text = "* No Selection";
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ContextMenuStrip = contextMenuStrip;
            base.Controls.Add(lblTimeSpanTitle);
            base.Controls.Add(lblTimeSpan);
            base.Controls.Add(lblNoSelection);
            base.Controls.Add(lblStartTime);
            base.Controls.Add(lblEndTime);
            base.Controls.Add(lblDose);
            base.Controls.Add(lblMeanDoseRate);
            base.Controls.Add(lblMeanDoseRateTitle);
            base.Controls.Add(lblStartTimeTitle);
            base.Controls.Add(lblDoseTitle);
            base.Controls.Add(lblPeakDoseRate);
            base.Controls.Add(lblPeakDoseRateTitle);
            base.Controls.Add(lblEndTimeTitle);
            Name = "SelectionSummary";
            Size = new Size(400, 105);
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
