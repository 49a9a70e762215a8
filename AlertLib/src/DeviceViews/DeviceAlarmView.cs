/*
 * Shows a device's alarm configuration as three text lines: audio, dose LED and dose-rate LED. A
 * source is assigned through DataSource, which subscribes to the source's RefreshContent event and
 * redraws at once. Each redraw reads one snapshot through Get and formats the enabled limits with
 * one decimal. The labels must exist before any text is set, so InitializeComponent runs before
 * the first redraw.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlertLib.DeviceViews;

namespace AlertLib.DeviceViews
{
    public class DeviceAlarmView : DeviceView
    {
        /// <summary>
        /// Null until DataSource is assigned, and null again if null is assigned.
        /// </summary>
        private DeviceExternalFlash.AlarmSettings datasource;
        private IContainer components;
        private Button butDoseRate;
        private Button butAudio;
        private Button butDose;
        private Label nfoAudio;
        private Label nfoDose;
        private Label nfoDoseRate;
        private Panel panelCtrls;

        public DeviceAlarmView()
        {
            InitializeComponent();
            // The source is still null here, so this replaces the designer's "label2" placeholders
            // with the off texts.
            RefreshContent();
        }

        /// <summary>
        /// The handler moves from the old source to the new one, so refreshes from a replaced
        /// source no longer reach this view.
        /// </summary>
        public DeviceExternalFlash.AlarmSettings DataSource
        {
            get { return datasource; }
            set
            {
                if (datasource != null)
                    datasource.RefreshContent -= RefreshContentHandler;
                datasource = value;
                if (datasource != null)
                    datasource.RefreshContent += RefreshContentHandler;
                // Redraws at once, so assigning null resets the labels to off without waiting for
                // an event.
                RefreshContent();
            }
        }

        /// <summary>
        /// The labels start as "off" and are overwritten only for parts that are enabled. A null
        /// source shows everything off.
        /// </summary>
        public override void RefreshContent()
        {
            nfoAudio.Text = "  audio alarm off";
            nfoDose.Text = "  dose alarm off";
            nfoDoseRate.Text = "  dose rate alarm off";

            if (datasource != null)
            {
                // One snapshot per refresh, so all three lines come from the same read.
                DeviceExternalFlash.AlarmSettings.nfo nfo = datasource.Get();

                // GM mode shows a fixed text and ignores the audio limits. Any mode other than
                // GmMode and AudioOn keeps the off text.
                if (nfo.audiomode == DeviceExternalFlash.AlarmSettings.AudioMode.GmMode)
                    nfoAudio.Text = "Audio GM mode";
                else if (nfo.audiomode == DeviceExternalFlash.AlarmSettings.AudioMode.AudioOn)
                {
                    // If audio is on but no audio limit is enabled, the label stays empty.
                    nfoAudio.Text = "";
                    // Limits are appended in the order monthly, trip, rate. With monthly 5 and
                    // rate 2.5 enabled, the text becomes "  Dose limit 5.0    DoseRate limit 2.5
                    // ".
                    if (nfo.IsAlarmEnable(DeviceExternalFlash.AlarmSettings.AlarmEnable.AudioMonthly))
                        nfoAudio.Text += string.Format("  Dose limit {0:0.0}  ", nfo.AudioMonthly);
                    if (nfo.IsAlarmEnable(DeviceExternalFlash.AlarmSettings.AlarmEnable.AudioTrip))
                        nfoAudio.Text += string.Format("  TripDose limit {0:0.0}  ", nfo.audiotrip);
                    if (nfo.IsAlarmEnable(DeviceExternalFlash.AlarmSettings.AlarmEnable.AudioRate))
                        nfoAudio.Text += string.Format("  DoseRate limit {0:0.0}  ", nfo.AudioRate);
                }

                // The LED lines depend only on their enable flags and are independent of the audio
                // mode.
                if (nfo.IsAlarmEnable(DeviceExternalFlash.AlarmSettings.AlarmEnable.LEDmonthly))
                    nfoDose.Text = string.Format("  in interval {0:0.0} to {1:0.0}  ", nfo.LedMonthlyLo, nfo.LedMonthlyHi);

                if (nfo.IsAlarmEnable(DeviceExternalFlash.AlarmSettings.AlarmEnable.LEDrate))
                    nfoDoseRate.Text = string.Format("  in interval {0:0.0} to {1:0.0}  ", nfo.LedRateLo, nfo.LedRateHi);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons form a left column at y 4, 33 and 62, each beside its label. The labels are
        /// anchored left and right, so they stretch with the view's width.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceAlarmView));
            this.butDoseRate = new System.Windows.Forms.Button();
            this.butAudio = new System.Windows.Forms.Button();
            this.butDose = new System.Windows.Forms.Button();
            this.nfoAudio = new System.Windows.Forms.Label();
            this.nfoDose = new System.Windows.Forms.Label();
            this.nfoDoseRate = new System.Windows.Forms.Label();
            this.panelCtrls = new System.Windows.Forms.Panel();
            this.panelCtrls.SuspendLayout();
            this.SuspendLayout();
            // 
            // butDoseRate
            // 
            this.butDoseRate.Image = ((System.Drawing.Image)(resources.GetObject("butDoseRate.Image")));
            this.butDoseRate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butDoseRate.Location = new System.Drawing.Point(3, 62);
            this.butDoseRate.Name = "butDoseRate";
            this.butDoseRate.Size = new System.Drawing.Size(103, 23);
            this.butDoseRate.TabIndex = 19;
            this.butDoseRate.Text = "DoseRate LED";
            this.butDoseRate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.butDoseRate.UseVisualStyleBackColor = true;
            // 
            // butAudio
            // 
            this.butAudio.Image = ((System.Drawing.Image)(resources.GetObject("butAudio.Image")));
            this.butAudio.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butAudio.Location = new System.Drawing.Point(3, 4);
            this.butAudio.Name = "butAudio";
            this.butAudio.Size = new System.Drawing.Size(103, 23);
            this.butAudio.TabIndex = 17;
            this.butAudio.Text = " Audio alarm";
            this.butAudio.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.butAudio.UseVisualStyleBackColor = true;
            // 
            // butDose
            // 
            this.butDose.Image = ((System.Drawing.Image)(resources.GetObject("butDose.Image")));
            this.butDose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butDose.Location = new System.Drawing.Point(3, 33);
            this.butDose.Name = "butDose";
            this.butDose.Size = new System.Drawing.Size(103, 23);
            this.butDose.TabIndex = 18;
            this.butDose.Text = "Dose LED";
            this.butDose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.butDose.UseVisualStyleBackColor = true;
            // 
            // nfoAudio
            // 
            this.nfoAudio.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nfoAudio.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.nfoAudio.Location = new System.Drawing.Point(119, 6);
            this.nfoAudio.Name = "nfoAudio";
            this.nfoAudio.Padding = new System.Windows.Forms.Padding(2, 2, 2, 3);
            this.nfoAudio.Size = new System.Drawing.Size(720, 22);
            this.nfoAudio.TabIndex = 21;
            this.nfoAudio.Text = "label2";
            // 
            // nfoDose
            // 
            this.nfoDose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nfoDose.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.nfoDose.Location = new System.Drawing.Point(119, 35);
            this.nfoDose.Name = "nfoDose";
            this.nfoDose.Padding = new System.Windows.Forms.Padding(2, 2, 2, 3);
            this.nfoDose.Size = new System.Drawing.Size(720, 22);
            this.nfoDose.TabIndex = 22;
            this.nfoDose.Text = "label2";
            // 
            // nfoDoseRate
            // 
            this.nfoDoseRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nfoDoseRate.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.nfoDoseRate.Location = new System.Drawing.Point(119, 64);
            this.nfoDoseRate.Name = "nfoDoseRate";
            this.nfoDoseRate.Padding = new System.Windows.Forms.Padding(2, 2, 2, 3);
            this.nfoDoseRate.Size = new System.Drawing.Size(720, 22);
            this.nfoDoseRate.TabIndex = 23;
            this.nfoDoseRate.Text = "label2";
            // 
            // panelCtrls
            // 
            this.panelCtrls.Controls.Add(this.nfoDoseRate);
            this.panelCtrls.Controls.Add(this.butDose);
            this.panelCtrls.Controls.Add(this.nfoDose);
            this.panelCtrls.Controls.Add(this.butAudio);
            this.panelCtrls.Controls.Add(this.nfoAudio);
            this.panelCtrls.Controls.Add(this.butDoseRate);
            this.panelCtrls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCtrls.Location = new System.Drawing.Point(0, 35);
            this.panelCtrls.Name = "panelCtrls";
            this.panelCtrls.Size = new System.Drawing.Size(842, 92);
            this.panelCtrls.TabIndex = 24;
            // 
            // DeviceAlarmView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panelCtrls);
            this.Name = "DeviceAlarmView";
            this.Size = new System.Drawing.Size(866, 132);
            this.Title = "Alarms";
            this.Controls.SetChildIndex(this.panelCtrls, 0);
            this.panelCtrls.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
