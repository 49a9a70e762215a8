namespace VelroRia.Controls
{
	/// <summary>
	/// The formatting toolbar that FormattedTextBox boxes share: the box that has focus becomes
	/// CurrentTextBox and the toolbar shows its state.
	/// </summary>
	public interface IFormattedCommonControls
	{
		FormattedTextBox CurrentTextBox { get; set; }
		bool ControlsEnabled { get; set; }
		void UpdateControls();
	}
}
