using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DoseViewer.Properties;

using AlertLib.Commands;

namespace DoseViewer.Controls
{
	/// <summary>
	/// Image label showing a battery gauge with reference to energy meter data.
	/// </summary>
	public class BatteryStatus : PictureBox
	{
		private IContainer components;
		/// <summary>
		/// Order matters: index 0 is the error picture shown until a reading arrives, and the gauge
		/// pictures follow in the order the index formula selects them.
		/// </summary>
		private readonly Image[] statusImages =
			{
				Resources.alert_icon_battery_error_16,
				Resources.alert_icon_battery_status4_16,
				Resources.alert_icon_battery_status3_16,
				Resources.alert_icon_battery_status2_16,
				Resources.alert_icon_battery_status1_16
			};

		private EnergyCounters energyCounters = new EnergyCounters();

		/// <summary>
		/// Creates a battery gauge image.
		/// </summary>
		public BatteryStatus()
		{
			InitializeComponent();
			Image = statusImages[0];
		}

		/// <summary>
		/// Creates a battery gauge image and adds it to the given container.
		/// </summary>
		public BatteryStatus(IContainer container)
		{
			// Registering with the container lets it dispose this control along with its other
			// components.
			container.Add(this);
			InitializeComponent();
			Image = statusImages[0];
		}

		/// <summary>
		/// Cleanup.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Battery status including energy counters, used to determine gauge image.
		/// </summary>
		public EnergyCounters EnergyCounters
		{
			get { return energyCounters; }
			set
			{
				energyCounters = value;
				// The index grows as charge falls, e.g. 75% gives 25*4/100 = 1 and 0% gives 4. A
				// percent above 100 or below 0 gives an index outside the array and throws.
				Image = statusImages[(int) (100 - energyCounters.TotalPercent) * (statusImages.Length-1)  / 100];
			}
		}

		// For Designer only, creates the battery gauge image.
		// Called from the constructor.
		private void InitializeComponent()
		{
			((ISupportInitialize) (this)).BeginInit();
			SuspendLayout();
			// 
			// BatteryStatus
			// 
			SizeMode = PictureBoxSizeMode.AutoSize;
			((ISupportInitialize) (this)).EndInit();
			ResumeLayout(false);
		}
	}
}
