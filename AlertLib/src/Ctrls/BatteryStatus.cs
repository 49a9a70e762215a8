namespace AlertLib.Ctrls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using AlertLib.Commands;
    using Resources = AlertLib.Properties.Resources;

    /// <summary>
    ///     State of Charge displayed as 5 different icons
    /// </summary>
    public class BatteryStatus : PictureBox
    {
        private Image[] statusImages = {
            Resources.Battery_1, Resources.Battery_2, Resources.Battery_3, Resources.Battery_4,
            Resources.Battery_5
        };

        private bool lowBattWarning;
        private bool smallImages;
        private EnergyCounters energyCounters = new EnergyCounters();
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryStatus" /> class.
        /// </summary>
        public BatteryStatus()
        {
            this.InitializeComponent();
            // The first icon is shown until counters are assigned, even though a default counters
            // object already exists.
            this.Image = this.statusImages[0];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryStatus" /> class.
        /// </summary>
        /// <param name="container"></param>
        public BatteryStatus(IContainer container)
        {
            // The container takes over disposal of this control along with its other components.
            container.Add(this);
            this.InitializeComponent();
            this.Image = this.statusImages[0];
        }

        /// <summary>
        /// Energy counters that determine the displayed image.
        /// </summary>
        /// <value>The energy counters.</value>
        public EnergyCounters EnergyCounters
        {
            get
            {
                return this.energyCounters;
            }

            set
            {
                this.energyCounters = value;
                // Assigning null keeps whatever image is already shown.
                if (this.energyCounters == null)
                {
                    return;
                }

                // TotalPercent is read as the share already used, so the remaining charge is its
                // complement. For example, a TotalPercent of 75 leaves 25 remaining, which shows
                // the second icon.
                var socRemaining = 100.0 - this.energyCounters.TotalPercent;
                // The bounds are inclusive: exactly 10 shows the first icon and exactly 70 the
                // fourth. The low-battery flag forces the first icon whatever the charge is.
                if ((socRemaining <= 10.0) || this.LowBattWarning)
                {
                    this.Image = this.statusImages[0];
                }
                else if (socRemaining <= 30.0)
                {
                    this.Image = this.statusImages[1];
                }
                else if (socRemaining <= 50.0)
                {
                    this.Image = this.statusImages[2];
                }
                else if (socRemaining <= 70.0)
                {
                    this.Image = this.statusImages[3];
                }
                else
                {
                    this.Image = this.statusImages[4];
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether low batt warning.
        /// </summary>
        /// <value>
        /// <c>true</c> if low batt warning; otherwise, <c>false</c>.
        /// </value>
        public bool LowBattWarning
        {
            get
            {
                return this.lowBattWarning;
            }

            set
            {
                this.lowBattWarning = value;
                // Reassigning the same counters reruns the setter, so the icon is recomputed with
                // the new flag.
                this.EnergyCounters = this.EnergyCounters; // update display
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [small images].
        /// </summary>
        /// <value><c>true</c> if [small images]; otherwise, <c>false</c>.</value>
        public bool SmallImages
        {
            get
            {
                return this.smallImages;
            }

            set
            {
                // Setting the same size again does nothing, so the image array is only rebuilt on
                // an actual change.
                if (this.smallImages == value)
                {
                    return;
                }

                this.smallImages = value;

                // Only the icon set is swapped here. The shown image switches to the new size on
                // the next EnergyCounters or LowBattWarning assignment.
                if (this.smallImages)
                {
                    this.statusImages = new[]
                    {
                        Resources.Battery_0_16,
                        Resources.Battery_1_16, Resources.Battery_2_16,
                        Resources.Battery_3_16, Resources.Battery_4_16
                    };
                }
                else
                {
                    this.statusImages = new[]
                    {
                        Resources.Battery_1, Resources.Battery_2, Resources.Battery_3,
                        Resources.Battery_4, Resources.Battery_5
                    };
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.PictureBox" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            this.SuspendLayout();

            //
            // BatteryStatus
            //
            this.SizeMode = PictureBoxSizeMode.AutoSize;
            ((ISupportInitialize)this).EndInit();
            this.ResumeLayout(false);
        }
    }
}
