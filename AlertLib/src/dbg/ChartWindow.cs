using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace AlertLib.dbg
{
	/// <summary>
	/// Summary description for ChartWindow.
	/// </summary>
	public class ChartWindow : Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ChartWindow(uint deviceId, PDMdevices devices)
		{
			InitializeComponent();
			// The uint id is cast to int; ids above int.MaxValue become negative in an unchecked
			// context.
			var ratechart = new DeviceViews.RateChartView((int)deviceId) { BackColor = Color.White };
			ratechart.ConnectDevices(devices);
			ratechart.Dock = DockStyle.Fill;
			// Added after InitializeComponent; with Fill docking the chart fills the whole window.
			Controls.Add( ratechart );
			Text = "Live Dose Rate for PDM Id: " + deviceId;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "ChartWindow";
		}
		#endregion
	}
}
