/*
 * Keeps the text box that the group's formatting commands act on, and turns all of the group's
 * commands on or off together. While a picker inside the group has focus, any request to disable
 * them is overridden.
 */
namespace VelroRia.Controls
{
	using System.Windows.Forms;
	using Janus.Windows.GridEX;
	using Janus.Windows.GridEX.EditControls;
	using Janus.Windows.Ribbon;
	using Janus.Windows.UI.CommandBars;
	using Janus.Windows.EditControls;
	using Management = System.Management;
	using Janus.Windows.UI.Dock;

	public partial class FormattedRibbonGroup : RibbonGroup, IFormattedCommonControls
	{
		private FormattedTextBox currentTextBox_;
		
		public FormattedTextBox CurrentTextBox {
			get {
				return currentTextBox_;
			}
			set {
				currentTextBox_ = value;
			}
		}
		
		private bool controlsEnabled_;
		
		public bool ControlsEnabled {
			get {
				return controlsEnabled_;
			}
			set {
				// keepCommandsEnabled_ is set when the font, size or color picker gains focus, so
				// a `false` arriving then still leaves every command enabled.
				if (keepCommandsEnabled_) {
					controlsEnabled_ = true;
					foreach (Janus.Windows.Ribbon.CommandBase c in this.Commands) {
						c.Enabled = true;					
					}
				} else {
					controlsEnabled_ = value;
					foreach (Janus.Windows.Ribbon.CommandBase c in this.Commands) {
						c.Enabled = value;					
					}
				}
			}
		}
		
	}
}
