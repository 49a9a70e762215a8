namespace VelroRia.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;
	using Janus.Windows.Ribbon;
	using Janus.Windows.EditControls;
	using Management = System.Management;
	
	public partial class FormattedRibbonGroup : RibbonGroup
	{
		private System.ComponentModel.IContainer components;
		private Janus.Windows.Ribbon.ButtonGroup btnGroupFont = new Janus.Windows.Ribbon.ButtonGroup();
		private Janus.Windows.Ribbon.ContainerControlCommand cmdFontSelectorContainer = new Janus.Windows.Ribbon.ContainerControlCommand();
		private FontSelector cboFontSelector = new FontSelector();
		private Janus.Windows.Ribbon.ComboBoxCommand cmdFontSize = new Janus.Windows.Ribbon.ComboBoxCommand();
		private Janus.Windows.Ribbon.ContainerControlCommand cmdFontColorContainer = new Janus.Windows.Ribbon.ContainerControlCommand();
		private Janus.Windows.EditControls.UIColorButton btnColorPicker = new Janus.Windows.EditControls.UIColorButton();
		private Janus.Windows.Ribbon.ButtonGroup btnGroupFontStyle = new Janus.Windows.Ribbon.ButtonGroup();
		private Janus.Windows.Ribbon.ButtonCommand cmdBold = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdItalic = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdUnderline = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdStrikeout = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonGroup btnGroupTextAlign = new Janus.Windows.Ribbon.ButtonGroup();
		private Janus.Windows.Ribbon.ButtonCommand cmdAlignLeft = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdAlignCenter = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdAlignRight = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonGroup btnGroupBoxEdit = new Janus.Windows.Ribbon.ButtonGroup();
		private Janus.Windows.Ribbon.ButtonCommand cmdUndo = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdRedo = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdCut = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdCopy = new Janus.Windows.Ribbon.ButtonCommand();
		private Janus.Windows.Ribbon.ButtonCommand cmdPaste = new Janus.Windows.Ribbon.ButtonCommand();
		
		
		public FormattedRibbonGroup()
		{
			// This call is required by the designer.
			InitializeComponent();
			SetupControls();
			ControlsEnabled = false;
		}
		#region File Buttons
		private void cmdOpen_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			try {
				if (openFileDialog.ShowDialog() == DialogResult.OK 
				    && openFileDialog.FileName.Length > 0) {
					
					if (Path.GetExtension(openFileDialog.FileName).ToUpper(CultureInfo.InvariantCulture).Equals(".RTF")) {
						this.currentTextBox_.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.RichText);
					} else {
						this.currentTextBox_.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.PlainText);
					}
				}
			} catch (System.ArgumentException ae ) {
				System.Windows.Forms.MessageBox.Show( "There was an error loading the file: " + openFileDialog.FileName + System.Environment.NewLine + ae.Message );
			}
		}
		
		private void cmdSave_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			if (saveFileDialog.ShowDialog() == DialogResult.OK 
			    && saveFileDialog.FileName.Length > 0) {
				if (Path.GetExtension(saveFileDialog.FileName).ToUpper(CultureInfo.InvariantCulture).Equals(".RTF")) {
					this.currentTextBox_.SaveFile(saveFileDialog.FileName);
				} else {
					this.currentTextBox_.SaveFile(saveFileDialog.FileName, RichTextBoxStreamType.PlainText);
				}
			}
		}
		#endregion
		#region Font Buttons
		private void cboFontSelector_SelectedFontFamilyChanged(object sender, EventArgs e)
		{
			if (updatingControls_)
				return;
			this.currentTextBox_.FontFamily = cboFontSelector.SelectedFontFamily;
			this.currentTextBox_.Focus();
		}
		
		private void cmdFontSize_ComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			if (updatingControls_)
				return;
			this.currentTextBox_.FontSize = cmdFontSize.ComboBox.SelectedValue as float?;
			this.currentTextBox_.Focus();
		}
		
		private void cboColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			if (updatingControls_)
				return;
			this.currentTextBox_.SelectionColor = btnColorPicker.SelectedColor;
			this.currentTextBox_.Focus();
		}
		#endregion
		#region FontStyle Buttons
		private void cmdBold_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Bold = !this.currentTextBox_.Bold;
		}
		
		private void cmdItalic_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Italic = !this.currentTextBox_.Italic;
		}
		
		private void cmdUnderline_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Underline = !this.currentTextBox_.Underline;
		}
		
		private void cmdStrikeout_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Strikeout = !this.currentTextBox_.Strikeout;
		}
		#endregion
		#region TextAlign Buttons
		private void cmdAlignLeft_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.SelectionAlignment = HorizontalAlignment.Left;
		}
		
		private void cmdAlignCenter_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.SelectionAlignment = HorizontalAlignment.Center;
		}
		
		private void cmdAlignRight_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.SelectionAlignment = HorizontalAlignment.Right;
		}
		#endregion
		#region Edit Buttons
		private void cmdUndo_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Undo();
		}
		private void cmdRedo_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Redo();
		}
		private void cmdCut_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Cut();
		}
		private void cmdCopy_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Copy();
		}
		private void cmdPaste_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.Paste();
		}
		#endregion
		#region Other Buttons
		private void cmdStamp_Click(object sender, Janus.Windows.Ribbon.CommandEventArgs e)
		{
			this.currentTextBox_.AddStamp();
		}
		#endregion
		
		private bool keepCommandsEnabled_;
		private bool updatingControls_;
		
		private void SubControl_Enter(object sender, EventArgs e)
		{
			keepCommandsEnabled_ = true;
			ControlsEnabled = true;
		}
		
		private void SubControl_Leave(object sender, EventArgs e)
		{
			keepCommandsEnabled_ = false;
			ControlsEnabled = false;
		}
		
		public void UpdateControls()
		{
			// No Text selected, disable form
			if (this.currentTextBox_ == null) {
				ControlsEnabled = false;
				return;
			}
			
			// The pickers show the selection; their change handlers must not write it back.
			updatingControls_ = true;
			try {
				cboFontSelector.SelectedFontFamily = this.currentTextBox_.FontFamily;
				cmdFontSize.ComboBox.SelectedValue = this.currentTextBox_.FontSize;
				btnColorPicker.SelectedColor = this.currentTextBox_.SelectionColor;
			} finally {
				updatingControls_ = false;
			}
			cmdBold.Checked = this.currentTextBox_.Bold;
			cmdItalic.Checked = this.currentTextBox_.Italic;
			cmdUnderline.Checked = this.currentTextBox_.Underline;
			cmdStrikeout.Checked = this.currentTextBox_.Strikeout;
			
			cmdAlignLeft.Checked = this.currentTextBox_.SelectionAlignment == HorizontalAlignment.Left;
			cmdAlignCenter.Checked = this.currentTextBox_.SelectionAlignment == HorizontalAlignment.Center;
			cmdAlignRight.Checked = this.currentTextBox_.SelectionAlignment == HorizontalAlignment.Right;
			
		}
		
		private void btnColorPicker_MoreColorsButtonClick(object sender, EventArgs e)
		{
			ColorPicker cp = new ColorPicker();
			MoreColors mc = new MoreColors();
			
			mc.Reload();
			cp.CustomColors = mc.Colors;
			cp.SelectedColor = btnColorPicker.SelectedColor;
			
			if (cp.ShowDialog() == DialogResult.OK) {
				btnColorPicker.SelectedColor = cp.SelectedColor;
				mc.Colors = cp.CustomColors;
				mc.Save();
			}
		}

		private void SetupButtonCommand(Janus.Windows.Ribbon.ButtonCommand btnCommand, string name, string toolTip)
		{
			btnCommand.Key = name;
			btnCommand.Name = name;
			btnCommand.Style = CommandStyle.Image;
			btnCommand.SizeStyle = CommandSizeStyle.Small;
			btnCommand.SuperTipSettings.Text = toolTip;			
		}
		
		private void SetupControls()
		{
			#region Ribbon Buttons
			SetupButtonCommand(cmdBold, "cmdBold", "Bold");
			cmdBold.Image = Properties.Resources.TextBold16;
			                   
			SetupButtonCommand(cmdItalic, "cmdItalic ", "Italic");
			cmdItalic.Image = Properties.Resources.TextItalic16;
			                   
			SetupButtonCommand(cmdUnderline, "cmdUnderline", "Underline");
			cmdUnderline.Image = Properties.Resources.TextUnderline16;

			SetupButtonCommand(cmdStrikeout, "cmdStrikeout", "Strikeout");
			cmdStrikeout.Image = Properties.Resources.TextStrikethrough16;

			SetupButtonCommand(cmdAlignLeft, "cmdAlignLeft", "Align Left");
			cmdAlignLeft.Image = Properties.Resources.TextAlignLeft16;

			SetupButtonCommand(cmdAlignCenter, "cmdAlignCenter", "Align Center");
			cmdAlignCenter.Image = Properties.Resources.TextAlignCenter16;
			
			SetupButtonCommand(cmdAlignRight, "cmdAlignRight", "Align Right");
			cmdAlignRight.Image = Properties.Resources.TextAlignRight16;
			
			SetupButtonCommand(cmdUndo, "cmdUndo", "Undo");
			cmdUndo.Image = Properties.Resources.Undo16;

			SetupButtonCommand(cmdRedo, "cmdRedo", "Redo");
			cmdRedo.Image = Properties.Resources.Redo16;

			SetupButtonCommand(cmdCut, "cmdCut", "Cut");
			cmdCut.Image = Properties.Resources.Cut16;

			SetupButtonCommand(cmdCopy, "cmdCopy", "Copy");
			cmdCopy.Image = Properties.Resources.Copy16;

			SetupButtonCommand(cmdPaste, "cmdPaste", "Paste");
			cmdPaste.Image = Properties.Resources.Paste16;
			#endregion
			#region FontSelector
			cmdFontSelectorContainer.Control = cboFontSelector;
			cmdFontSelectorContainer.ControlWidth = 200;
			#endregion
			#region Font Size
			cmdFontSize.ComboBox.Items.Add(8f);
			cmdFontSize.ComboBox.Items.Add(9f);
			cmdFontSize.ComboBox.Items.Add(10f);
			cmdFontSize.ComboBox.Items.Add(11f);
			cmdFontSize.ComboBox.Items.Add(12f);
			cmdFontSize.ComboBox.Items.Add(14f);
			cmdFontSize.ComboBox.Items.Add(16f);
			cmdFontSize.ComboBox.Items.Add(18f);
			cmdFontSize.ComboBox.Items.Add(20f);
			cmdFontSize.ComboBox.Items.Add(22f);
			cmdFontSize.ComboBox.Items.Add(24f);
			cmdFontSize.ComboBox.Items.Add(26f);
			cmdFontSize.ComboBox.Items.Add(28f);
			cmdFontSize.ComboBox.Items.Add(36f);
			cmdFontSize.ComboBox.Items.Add(48f);
			cmdFontSize.ComboBox.Items.Add(72f);
			cmdFontSize.ComboBox.SelectedIndex = 0;
			cmdFontSize.ControlWidth = 45;
			cmdFontSize.ComboBox.TextAlignment = TextAlignment.Center;
			#endregion
			#region FontColor
			btnColorPicker.UseColorName = false;
			cmdFontColorContainer.Control = btnColorPicker;
			cmdFontColorContainer.ControlWidth = 40;
			#endregion
			#region Command Groups
			btnGroupFont.Commands.Add(cmdFontSelectorContainer);
			btnGroupFont.Commands.Add(cmdFontSize);
			btnGroupFont.Commands.Add(cmdFontColorContainer);
					
			btnGroupFontStyle.Commands.Add(cmdBold);
			btnGroupFontStyle.Commands.Add(cmdItalic);
			btnGroupFontStyle.Commands.Add(cmdUnderline);
			btnGroupFontStyle.Commands.Add(cmdStrikeout);

			btnGroupTextAlign.Commands.Add(cmdAlignLeft);
			btnGroupTextAlign.Commands.Add(cmdAlignCenter);
			btnGroupTextAlign.Commands.Add(cmdAlignRight);

			btnGroupBoxEdit.Commands.Add(cmdUndo);
			btnGroupBoxEdit.Commands.Add(cmdRedo);
			btnGroupBoxEdit.Commands.Add(cmdCut);
			btnGroupBoxEdit.Commands.Add(cmdCopy);
			btnGroupBoxEdit.Commands.Add(cmdPaste);
			#endregion
			#region CommandBoxes
			CommandBox cmdBoxFont;			
			cmdBoxFont = new CommandBox();
			cmdBoxFont.BoxStyle = BoxStyle.RightDirectionLine;
			cmdBoxFont.Commands.Add(btnGroupFont);
			
			CommandBox cmdBoxFontStyleBoxEdit = new CommandBox();
			cmdBoxFontStyleBoxEdit.BoxStyle = BoxStyle.RightDirectionLine;
			cmdBoxFontStyleBoxEdit.Commands.Add(btnGroupFontStyle);
			cmdBoxFontStyleBoxEdit.Commands.Add(btnGroupTextAlign);
			cmdBoxFontStyleBoxEdit.Commands.Add(btnGroupBoxEdit);

			// RibbonGroup
			this.ItemsSpace = 6;
			this.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[]{cmdBoxFont, cmdBoxFontStyleBoxEdit });
		
			this.DialogButtonVisible = false;
			this.Key = "ribGroupFormatted";
			this.Name = "ribGroupFormatted";
			this.SuperTipSettings.ImageListProvider = this;
			this.Text = "Formatted";
			#endregion
			#region Event Handlers
			cboFontSelector.SelectedFontFamilyChanged +=  new EventHandler<EventArgs>(this.cboFontSelector_SelectedFontFamilyChanged);
			cmdFontSize.ComboBox.SelectedValueChanged += new EventHandler(this.cmdFontSize_ComboBox_SelectedValueChanged);
			btnColorPicker.SelectedColorChanged += new EventHandler(this.cboColorPicker_SelectedColorChanged);
			
			cmdBold.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdBold_Click);
			cmdItalic.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdItalic_Click);
			cmdUnderline.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdUnderline_Click);
			cmdStrikeout.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdStrikeout_Click);

			cmdAlignLeft.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdAlignLeft_Click);
			cmdAlignCenter.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdAlignCenter_Click);
			cmdAlignRight.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdAlignRight_Click);
			
			cmdUndo.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdUndo_Click);
			cmdRedo.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdRedo_Click);
			cmdCut.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdCut_Click);
			cmdCopy.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdCopy_Click);
			cmdPaste.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdPaste_Click);
			#endregion
			#region Focus for Keys
			this.cboFontSelector.Enter +=new EventHandler(this.SubControl_Enter);
			this.cmdFontSize.ComboBox.Enter += new EventHandler(this.SubControl_Enter);
			this.btnColorPicker.Enter += new EventHandler(this.SubControl_Enter);

			this.cboFontSelector.Leave +=new EventHandler(this.SubControl_Leave);
			this.cmdFontSize.ComboBox.Leave +=new EventHandler(this.SubControl_Leave);
			this.btnColorPicker.Leave +=new EventHandler(this.SubControl_Leave);
			#endregion
			
			#region MoreColors in ColorPicker
			this.btnColorPicker.MoreColorsButtonClick += new EventHandler(this.btnColorPicker_MoreColorsButtonClick);
			#endregion
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (this.components != null) {
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormattedRibbonGroup));
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			//
			// saveFileDialog
			//
			this.saveFileDialog.DefaultExt = "rtf";
			this.saveFileDialog.Filter = "Rich Text File|*.rtf|Plain Text File|*.txt";
			this.saveFileDialog.Title = "Save Textbox content";
			//
			// openFileDialog
			//
			this.openFileDialog.DefaultExt = "rtf";
			this.openFileDialog.Filter = "Rich Text Files|*.rtf|Plain Text File|*.txt";
			this.openFileDialog.Title = "Open File for Textbox";
			//
			// DialogButtonSuperTip
			//
			this.DialogButtonSuperTipSettings.ImageListProvider = this;
			//
			// SuperTipSettings
			//
			this.SuperTipSettings.ImageListProvider = this;

		}
		// Declare the saveFileDialog
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		
		// Declare the MoreColors ConfigurationStore
		private class MoreColors : System.Configuration.ApplicationSettingsBase
		{
			[System.Configuration.UserScopedSetting()]
			public int[] Colors {
				get {
					return ((int[])(this["Colors"]));
				}
				set {
					this["Colors"] = value;
				}
			}
		}
	}
}
