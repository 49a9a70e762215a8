using System;
using System.Windows.Forms;
using AlertLib;
using AlertLib.Commands;
using AlertLib.PAL;
using AlertLib.RealPDM;
using DoseViewer.Localization;
using DoseViewer.Properties;
using VelroRia;

namespace DoseViewer.Controls
{
    /// <summary>
    /// The dosimeter panel: what the loaded dosimeter says about itself and its doses, a button
    /// that opens its settings while it is in the cradle (not ReadOnly), and the summary of the
    /// selected data with a button that clears the selection.
    /// </summary>
    public class InfoPanel : UserControl
    {
        private readonly Label lblInfo = new Label { Dock = DockStyle.Fill };
        private readonly Button btnSettings = new Button { Tag = "DosimeterSettings", AutoSize = true, Dock = DockStyle.Bottom, Enabled = false };
        private readonly Button btnClearSelection = new Button { Tag = "ClearSelection", AutoSize = true, Dock = DockStyle.Bottom };
        private readonly SelectionSummary selectionSummary = new SelectionSummary { Tag = "SelectionSummary", Dock = DockStyle.Fill };
        private DoseManager doseManager;
        private bool readOnly = true;

        public InfoPanel()
        {
            GroupBox gbInfo = new GroupBox { Tag = "DosimeterInfo", Dock = DockStyle.Fill };
            GroupBox gbSelection = new GroupBox { Tag = "SelectionSummaryGroup", Dock = DockStyle.Bottom, Height = 170 };
            gbInfo.Controls.AddRange(new Control[] { this.lblInfo, this.btnSettings });
            gbSelection.Controls.AddRange(new Control[] { this.selectionSummary, this.btnClearSelection });
            this.Controls.AddRange(new Control[] { gbInfo, gbSelection });
            this.btnSettings.Click += this.btnSettings_Click;
            this.btnClearSelection.Click += (s, e) => this.ClearSelection();
        }

        public string AnnualAllowedDoseText { get; set; }
        public string ConnectFailure { get; set; }
        public string CurrentDoseIsText { get; set; }
        public string DoseInfoText { get; set; }
        public string DosimeterInfoText { get; set; }
        public string LastResetText { get; set; }
        public string NoAnnualAllowedDoseText { get; set; }
        public string PDMConnectFailure { get; set; }
        public string TotalDoseText { get; set; }
        public string TripDoseText { get; set; }

        public string ClearSelectionText
        {
            get { return this.btnClearSelection.Text; }
            set { this.btnClearSelection.Text = value; }
        }

        public SelectionSummary SelectionSummary
        {
            get { return this.selectionSummary; }
        }

        public DoseManager DoseManager
        {
            get { return this.doseManager; }
            set
            {
                if (this.doseManager == value || value == null)
                    return;
                this.doseManager = value;
                this.doseManager.FilterChanged += (s, e) => this.UpdateInfo();
                this.selectionSummary.DoseManager = value;
                this.UpdateInfo();
            }
        }

        /// <summary>
        /// While set, the dosimeter is not in the cradle and its settings cannot be opened.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set { this.readOnly = value; this.btnSettings.Enabled = !value && this.doseManager != null; }
        }

        public void ClearSelection()
        {
            if (this.doseManager != null)
                this.doseManager.SelectionRange = new TimeRange(DateTime.MaxValue, DateTime.MinValue);
        }

        /// <summary>
        /// Fills in the dosimeter's serial number, the start of its log (its last reset), the total
        /// dose it reports, the dose rate of its last sample, trip 1, the dose index (hours a day at
        /// that rate that give the total dose) and this year's dose against the allowed annual dose.
        /// </summary>
        private void UpdateInfo()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.UpdateInfo));
                return;
            }
            RealPDM pdm = this.doseManager.PDM;
            ManagedDoseLog log = this.doseManager.SourceLog;
            if (pdm == null || log.Count == 0)
                return;
            double total = new RadioModuleConnection(pdm.Socket) { PDM = pdm }.ConnectionStatus.Hp10Dose;
            double rate = log.LastSample.DoseRate;
            PDMInfo info = ((Info)pdm.Info).Dosimeter;
            TripCounter trip = info.TripCounters[0];
            double annual = total - info.AnnualStartDose;
            DoseValue rateValue = new DoseValue(rate, true);
            object[] args =
            {
                pdm.ID, log.FirstSample.StartTime, (total / 1000).ToString("0.000"),
                string.Format(this.CurrentDoseIsText, rateValue.ToString("U"), rateValue.ToString("u")),
                string.Format(this.TripDoseText, ((total - trip.Dose) / 1000).ToString("0.000"), trip.LocalTime.ToShortDateString(), trip.LocalTime.ToShortTimeString()),
                (total / (rate * log.TimeRange.TimeSpan.TotalDays)).ToString("0.0")
            };
            this.lblInfo.Text = string.Format(this.DosimeterInfoText, args) + "\n\n" + string.Format(this.DoseInfoText, args) + "\n\n" +
                (float.IsNaN(info.AnnualAllowedDose) || info.AnnualAllowedDose <= 0 ? this.NoAnnualAllowedDoseText
                    : string.Format(this.AnnualAllowedDoseText, new DoseValue(annual), ((info.AnnualAllowedDose - annual) / rate).ToString("0")));
            this.ReadOnly = this.readOnly;
        }

        /// <summary>
        /// The settings dialog is owned by the main window, which closes it when the dosimeter
        /// leaves the cradle. It shows the program's texts and is locked by the password set in the
        /// program options.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            using (PDMSettings settings = new PDMSettings { UsePassword = true, Password = Settings.Default.Password })
            {
                new ResourceTagMapper<Strings>().MapControlTree(settings);
                settings.PDM = this.doseManager.PDM;
                settings.Owner = this.FindForm();
                settings.ShowDialog();
            }
            this.UpdateInfo();
        }
    }
}
