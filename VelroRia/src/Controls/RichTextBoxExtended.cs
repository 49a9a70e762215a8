/*
 * Wraps a RichTextBox in a user control with a toolbar for opening and saving files, font family,
 * size, color and style, alignment, undo and redo, clipboard commands and appending a stamp.
 * Toolbar clicks and Ctrl+B/I/U/S keystrokes both go through toolbar_CommandClick, which calls the
 * Change* helpers. Each helper formats either the insertion point directly or each character in a
 * scratch RichTextBox, whose RTF then replaces the selection. On every selection change,
 * UpdateToolbar reads the selection's font back through GetFontDetails into the toolbar, setting
 * updatingToolbar so the pickers do not write it back. While autoHideToolbar is set, the toolbar
 * shows on enter and hides on leave.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Security.Principal;

namespace VelroRia.Controls
{
	public class RichTextBoxExtended : System.Windows.Forms.UserControl, Janus.Windows.Common.ISupportVisualStyles
	{
		/// <summary>
		/// Flags consulted by PrintStampInfo to decide which parts of the stamp to write; the
		/// constructor defaults it to EditedBy | DateTime.
		/// </summary>
		private Stamps stamps;
		private bool autoHideToolbar;
		private Janus.Windows.Common.VisualStyleManager visualStyleManager;
		private string colorScheme;
		/// <summary>
		/// True only while UpdateToolbar pushes the selection's family and size into the font
		/// picker and size combo. Their change handlers return early while it is set, so reflecting
		/// the current font does not reformat the selection as a side effect.
		/// </summary>
		private bool updatingToolbar;
		
		#region Designer Generated Members

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList toolbarImages;
		private Janus.Windows.UI.CommandBars.UICommandBar uiCommandBar1;
		private Janus.Windows.UI.CommandBars.UICommandManager commandManager;
		private Janus.Windows.UI.CommandBars.UIRebar BottomRebar1;
		private Janus.Windows.UI.CommandBars.UICommandBar toolbar;
		private Janus.Windows.UI.CommandBars.UIRebar LeftRebar1;
		private Janus.Windows.UI.CommandBars.UIRebar RightRebar1;
		private Janus.Windows.UI.CommandBars.UIRebar TopRebar1;
		private Janus.Windows.UI.CommandBars.UICommand cmdSave;
		private Janus.Windows.UI.CommandBars.UICommand cmdOpen;
		private Janus.Windows.UI.CommandBars.UICommand cmdFontSelector;
		private Janus.Windows.UI.CommandBars.UICommand cmdFontSize;
		private Janus.Windows.UI.CommandBars.UICommand cmdFontColor;
		private Janus.Windows.UI.CommandBars.UICommand cmdSave1;
		private Janus.Windows.UI.CommandBars.UICommand cmdOpen1;
		private Janus.Windows.UI.CommandBars.UICommand Separator1;
		private Janus.Windows.UI.CommandBars.UICommand cmdFontSelector1;
		private Janus.Windows.UI.CommandBars.UICommand cmdFontSize1;
		private Janus.Windows.UI.CommandBars.UICommand cmdFontColor1;
		private Janus.Windows.UI.CommandBars.UICommand Separator2;
		private Janus.Windows.UI.CommandBars.UICommand cmdBold1;
		private Janus.Windows.UI.CommandBars.UICommand cmdBold;
		private Janus.Windows.UI.CommandBars.UICommand cmdItalic;
		private Janus.Windows.UI.CommandBars.UICommand cmdUnderline;
		private Janus.Windows.UI.CommandBars.UICommand cmdStrikeout;
		private Janus.Windows.UI.CommandBars.UICommand cmdItalic1;
		private Janus.Windows.UI.CommandBars.UICommand cmdUnderline1;
		private Janus.Windows.UI.CommandBars.UICommand cmdStrikeout1;
		private Janus.Windows.UI.CommandBars.UICommand Separator3;
		private Janus.Windows.UI.CommandBars.UICommand cmdAlignLeft;
		private Janus.Windows.UI.CommandBars.UICommand cmdAlignCenter;
		private Janus.Windows.UI.CommandBars.UICommand cmdAlignLeft1;
		private Janus.Windows.UI.CommandBars.UICommand cmdAlignCenter1;
		private Janus.Windows.UI.CommandBars.UICommand cmdAlignRight1;
		private Janus.Windows.UI.CommandBars.UICommand Separator4;
		private Janus.Windows.UI.CommandBars.UICommand cmdAlignRight;
		private Janus.Windows.UI.CommandBars.UICommand cmdUndo;
		private Janus.Windows.UI.CommandBars.UICommand cmdRedo;
		private Janus.Windows.UI.CommandBars.UICommand cmdCut;
		private Janus.Windows.UI.CommandBars.UICommand cmdCopy;
		private Janus.Windows.UI.CommandBars.UICommand cmdPaste;
		private Janus.Windows.UI.CommandBars.UICommand cmdStamp;
		private Janus.Windows.UI.CommandBars.UICommand Separator5;
		private Janus.Windows.UI.CommandBars.UICommand cmdUndo1;
		private Janus.Windows.UI.CommandBars.UICommand cmdRedo1;
		private Janus.Windows.UI.CommandBars.UICommand Separator6;
		private Janus.Windows.UI.CommandBars.UICommand cmdCut1;
		private Janus.Windows.UI.CommandBars.UICommand cmdCopy1;
		private Janus.Windows.UI.CommandBars.UICommand cmdPaste1;
		private Janus.Windows.UI.CommandBars.UICommand cmdStamp1;
		private System.Windows.Forms.RichTextBox richTextBox;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		#endregion

		#region Events
		
		/// <summary>
		/// Raised after the toolbar has been refreshed for the new selection, with this control
		/// rather than the inner box as sender.
		/// </summary>
		public event EventHandler SelChanged;

		#endregion

		#region Constructor

		/// <summary>
		/// Order matters here: the size list is filled and index 0 chosen before the size handler
		/// is attached, so that initial selection does not call ChangeFontSize. The toolbar is
		/// synced once, and then hidden until OnEnter shows it.
		/// </summary>
		public RichTextBoxExtended()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
			
			// Setup the toolbar combo boxes:
			Janus.Windows.EditControls.UIComboBox fontSize = commandManager.Commands["cmdFontSize"].GetUIComboBox();
			
			// Items are boxed ints; cmdFontSize_SelectedValueChanged acts only on int values, and
			// UpdateToolbar matches the selection's size against these ints.
			fontSize.Items.Add(8);
			fontSize.Items.Add(9);
			fontSize.Items.Add(10);
			fontSize.Items.Add(11);
			fontSize.Items.Add(12);
			fontSize.Items.Add(14);
			fontSize.Items.Add(16);
			fontSize.Items.Add(18);
			fontSize.Items.Add(20);
			fontSize.Items.Add(22);
			fontSize.Items.Add(24);
			fontSize.Items.Add(26);
			fontSize.Items.Add(28);
			fontSize.Items.Add(36);
			fontSize.Items.Add(48);
			fontSize.Items.Add(72);

			// Runs before the handler below is attached, so choosing 8 here does not reformat any
			// text.
			fontSize.SelectedIndex = 0;
			fontSize.SelectedValueChanged += new EventHandler(cmdFontSize_SelectedValueChanged);

			commandManager.Commands["cmdFontColor"].GetUIColorPicker().SelectedColorChanged += new EventHandler(cmdFontColor_SelectedColorChanged);
			commandManager.Commands["cmdFontSelector"].GetUIFontPicker().SelectedValueChanged += new EventHandler(cmdFontSelector_SelectedValueChanged);
			
			this.richTextBox.KeyDown +=new KeyEventHandler(richTextBox_KeyDown);
			this.richTextBox.KeyPress +=new KeyPressEventHandler(richTextBox_KeyPress);
			this.richTextBox.LinkClicked+=new LinkClickedEventHandler(richTextBox_LinkClicked);
			this.richTextBox.SelectionChanged +=new EventHandler(richTextBox_SelectionChanged);
			
			// Sets the check states and pickers from the empty box's default font before the
			// control is first shown.
			this.UpdateToolbar();
			
			// Default stamp:
			stamps = Stamps.EditedBy | Stamps.DateTime;
			// Starts hidden because autoHideToolbar is set just below; OnEnter makes it visible
			// when the control gains focus.
			commandManager.CommandBars["toolbar"].Visible = false;
			autoHideToolbar = true;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Reads and writes the inner box's full RTF, so formatting travels with the value, unlike
		/// Text.
		/// </summary>
		[Bindable(true)]
		[Browsable(true)]
		public string Rtf
		{
			get { return this.richTextBox.Rtf; }
			set { this.richTextBox.Rtf = value; }
		}

		/// <summary>
		/// Overridden so the control's Text is the inner box's plain text rather than the
		/// UserControl's own caption.
		/// </summary>
		public override string Text
		{
			get { return this.richTextBox.Text; }
			set	{ this.richTextBox.Text = value; }
		}

		/// <summary>
		/// Stamps - The "stamps" are the ones to print when the "cmdStamp" command is invoked.  You can
		/// select one or more of the stamps.  (You can also setup what the stamps look like by editing
		/// the source for the "PrintStampInfo" method.)
		/// </summary>
		public Stamps Stamps
		{
			get { return this.stamps; }
			set	{ this.stamps = value; }
		}

		/// <summary>
		/// Determines whether the toolbar is visible or not.
		/// </summary>
		public bool ToolbarVisible
		{
			// While AutoHideToolbar is true, OnEnter and OnLeave overwrite whatever is set here on
			// the next focus change.
			get { return this.commandManager.CommandBars["toolbar"].Visible; }
			set { this.commandManager.CommandBars["toolbar"].Visible = value; }
		}

		/// <summary>
		/// If true then the toolbar will hide/show based upon focus in/out.
		/// </summary>
		public bool AutoHideToolbar
		{
			get { return autoHideToolbar; }
			set { autoHideToolbar = value; }
		}
		
		#endregion

		#region Overriden Methods

		/// <summary>
		/// Besides showing the toolbar, moves focus into the inner box so keystrokes reach the text
		/// when the control itself is entered.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter (e);
			if(autoHideToolbar)
			{
				commandManager.CommandBars["toolbar"].Visible = true;
				richTextBox.Focus();
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave (e);
			if(autoHideToolbar)
			{
				commandManager.CommandBars["toolbar"].Visible = false;
			}
		}
		
		#endregion

		#region RichTextBox Event Handlers

		/// <summary>
		/// Swallows Tab characters so they are never inserted into the text.
		/// </summary>
		private void richTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == '\t')
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Matches only Control with no other modifier, so Ctrl+Shift+B is ignored. The check state
		/// is flipped first because toolbar_CommandClick reads all four style check states rather
		/// than the key pressed. For example, with bold unchecked, Ctrl+B checks it and then
		/// applies ChangeFontStyle(true, italic, underline, strikeout).
		/// </summary>
		private void richTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Modifiers == Keys.Control)
			{
				switch(e.KeyCode)
				{
					case Keys.B:
						commandManager.Commands["cmdBold"].IsChecked = !commandManager.Commands["cmdBold"].IsChecked;
						this.toolbar_CommandClick(this, new Janus.Windows.UI.CommandBars.CommandEventArgs(commandManager.Commands["cmdBold"]));
						break;
					case Keys.I:
						commandManager.Commands["cmdItalic"].IsChecked = !commandManager.Commands["cmdItalic"].IsChecked;
						this.toolbar_CommandClick(this, new Janus.Windows.UI.CommandBars.CommandEventArgs(commandManager.Commands["cmdItalic"]));
						break;
					case Keys.U:
						commandManager.Commands["cmdUnderline"].IsChecked = !commandManager.Commands["cmdUnderline"].IsChecked;
						this.toolbar_CommandClick(this, new Janus.Windows.UI.CommandBars.CommandEventArgs(commandManager.Commands["cmdUnderline"]));
						break;
					case Keys.S:
						commandManager.Commands["cmdStrikeout"].IsChecked = !commandManager.Commands["cmdStrikeout"].IsChecked;
						this.toolbar_CommandClick(this, new Janus.Windows.UI.CommandBars.CommandEventArgs(commandManager.Commands["cmdStrikeout"]));
						break;
				}
			}
		}
		
		/// <summary>
		/// The link text is first parsed as an absolute URI. If that fails, it is retried with an
		/// http scheme prefixed, so a bare host name still opens. Text that parses neither way is
		/// ignored.
		/// </summary>
		private void richTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			Uri link;
			if(!Uri.TryCreate(e.LinkText, UriKind.Absolute, out link) &&
				!Uri.TryCreate(Uri.UriSchemeHttp + Uri.SchemeDelimiter + e.LinkText, UriKind.Absolute, out link))
			{
				return;
			}

			// Only http, https, ftp and mailto links are passed to the shell; any other scheme,
			// such as file, is ignored.
			if(link.Scheme == Uri.UriSchemeHttp ||
				link.Scheme == Uri.UriSchemeHttps ||
				link.Scheme == Uri.UriSchemeFtp ||
				link.Scheme == Uri.UriSchemeMailto)
			{
				System.Diagnostics.Process.Start(link.AbsoluteUri);
			}
		}

		/// <summary>
		/// Refreshes the toolbar before notifying subscribers, so a SelChanged handler sees toolbar
		/// state that already matches the new selection.
		/// </summary>
		private void richTextBox_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateToolbar();
            if ( SelChanged != null ) // something's connected
                SelChanged( this, e );
		}

		#endregion
		
		#region Event Handlers

		/// <summary>
		/// Ignored during UpdateToolbar. A picker value that is not a FontFamily, such as null,
		/// leaves the text unchanged.
		/// </summary>
		private void cmdFontSelector_SelectedValueChanged(object sender, EventArgs e)
		{
			if(updatingToolbar)
			{
				return;
			}
			Janus.Windows.EditControls.UIFontPicker fontSelector = commandManager.Commands["cmdFontSelector"].GetUIFontPicker();
			System.Drawing.FontFamily fontFamily = fontSelector.SelectedValue as System.Drawing.FontFamily;
			if(fontFamily != null)
			{
				this.ChangeFont(fontFamily);
			}
		}

		/// <summary>
		/// Only boxed int values are applied; any other value, including null, is ignored.
		/// </summary>
		private void cmdFontSize_SelectedValueChanged(object sender, EventArgs e)
		{
			if(updatingToolbar)
			{
				return;
			}
			Janus.Windows.EditControls.UIComboBox fontSize = commandManager.Commands["cmdFontSize"].GetUIComboBox();
			if(fontSize.SelectedValue is int)
			{
				this.ChangeFontSize((int)fontSize.SelectedValue);
			}
		}
		
		/// <summary>
		/// Has no updatingToolbar guard, because UpdateToolbar never sets the picker's
		/// SelectedColor and so cannot raise this event.
		/// </summary>
		private void cmdFontColor_SelectedColorChanged(object sender, EventArgs e)
		{
			Janus.Windows.EditControls.UIColorPicker fontColor = commandManager.Commands["cmdFontColor"].GetUIColorPicker();
			this.ChangeFontColor(fontColor.SelectedColor);
		}

		/// <summary>
		/// Dispatches on the command's Key string; the same handler serves toolbar clicks and the
		/// keyboard shortcuts from richTextBox_KeyDown.
		/// </summary>
		private void toolbar_CommandClick(object sender, Janus.Windows.UI.CommandBars.CommandEventArgs e)
		{
			switch(e.Command.Key)
			{
				// The extension is lowercased before comparison, so ".RTF" also loads as rich
				// text, and every other extension loads as plain text. Only ArgumentException,
				// such as from a file that is not valid RTF, is caught and reported.
				case "cmdOpen":
					try
					{
						if(openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
						{
							if(openFileDialog.FileName.Length > 0)
							{
								if(System.IO.Path.GetExtension(openFileDialog.FileName).ToLower().Equals(".rtf"))
								{
									this.richTextBox.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.RichText);
								}
								else
								{
									this.richTextBox.LoadFile(openFileDialog.FileName, RichTextBoxStreamType.PlainText);
								}
							}
						}
					}
					catch(ArgumentException argEx)
					{
						MessageBox.Show("There was an error loading the file: " + openFileDialog.FileName + "\n" + argEx.Message);
					}
					break;
				// The single-argument SaveFile writes rich text; other extensions are written as
				// plain text, dropping formatting.
				case "cmdSave":
					if(saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						if(saveFileDialog.FileName.Length > 0)
						{
							if(System.IO.Path.GetExtension(saveFileDialog.FileName).ToLower().Equals(".rtf"))
							{
								this.richTextBox.SaveFile(saveFileDialog.FileName);
							}
							else
							{
								this.richTextBox.SaveFile(saveFileDialog.FileName, RichTextBoxStreamType.PlainText);
							}
						}
					}
					break;
				// The full style is rebuilt from all four check states, so each click replaces the
				// whole style on the selection. For example, with Bold and Italic checked,
				// clicking Underline applies Bold|Italic|Underline.
				case "cmdBold":
				case "cmdItalic":
				case "cmdUnderline":
				case "cmdStrikeout":
					this.ChangeFontStyle(commandManager.Commands["cmdBold"].IsChecked, commandManager.Commands["cmdItalic"].IsChecked, commandManager.Commands["cmdUnderline"].IsChecked, commandManager.Commands["cmdStrikeout"].IsChecked);
					break;
				// Each alignment case clears the other two check states so that at most one
				// alignment appears selected.
				case "cmdAlignLeft":
					this.richTextBox.SelectionAlignment = HorizontalAlignment.Left;
					commandManager.Commands["cmdAlignCenter"].IsChecked = false;
					commandManager.Commands["cmdAlignRight"].IsChecked = false;
					break;
				case "cmdAlignCenter":
					this.richTextBox.SelectionAlignment = HorizontalAlignment.Center;
					commandManager.Commands["cmdAlignLeft"].IsChecked = false;
					commandManager.Commands["cmdAlignRight"].IsChecked = false;
					break;
				case "cmdAlignRight":
					this.richTextBox.SelectionAlignment = HorizontalAlignment.Right;
					commandManager.Commands["cmdAlignLeft"].IsChecked = false;
					commandManager.Commands["cmdAlignCenter"].IsChecked = false;
					break;
				case "cmdUndo":
					this.richTextBox.Undo();
					break;
				case "cmdRedo":
					this.richTextBox.Redo();
					break;
				// Cut and Copy are skipped when nothing is selected, so the clipboard keeps its
				// previous contents.
				case "cmdCut":
					if(this.richTextBox.SelectedText.Length > 0)
					{
						this.richTextBox.Cut();
					}
					break;
				case "cmdCopy":
					if(this.richTextBox.SelectedText.Length > 0)
					{
						this.richTextBox.Copy();
					}
					break;
				// Any exception from Paste is reported as an unsupported format instead of
				// propagating.
				case "cmdPaste":
					try
					{
						this.richTextBox.Paste();
					}
					catch
					{
						MessageBox.Show("The data format that you attempted to paste is not supported by this control.");
					}
					break;
				case "cmdStamp":
					this.PrintStampInfo();
					break;
				default:
					break;
			}
		}

		#endregion

		#region Helper Methods
		
		/// <summary>
		/// Style and alignment check states are set outside the updatingToolbar guard, since check
		/// commands only act through CommandClick, not on state changes. SizeInPoints is truncated
		/// to int to match the combo's items, so 10.5 pt selects 10. The color picker only has its
		/// back color set to its own selected color; it is not read from the text.
		/// </summary>
		private void UpdateToolbar()
		{
			Font font = this.GetFontDetails();

			commandManager.Commands["cmdBold"].IsChecked = font.Bold;
			commandManager.Commands["cmdItalic"].IsChecked = font.Italic;
			commandManager.Commands["cmdUnderline"].IsChecked = font.Underline;
			commandManager.Commands["cmdStrikeout"].IsChecked = font.Strikeout;

			commandManager.Commands["cmdAlignLeft"].IsChecked = (this.richTextBox.SelectionAlignment == HorizontalAlignment.Left);
			commandManager.Commands["cmdAlignCenter"].IsChecked = (this.richTextBox.SelectionAlignment == HorizontalAlignment.Center);
			commandManager.Commands["cmdAlignRight"].IsChecked = (this.richTextBox.SelectionAlignment == HorizontalAlignment.Right);

			// Set in a try/finally so an exception from either picker cannot leave the guard on
			// and disable the font handlers.
			updatingToolbar = true;
			try
			{
				commandManager.Commands["cmdFontSelector"].GetUIFontPicker().SelectedValue = font.FontFamily;
				commandManager.Commands["cmdFontSize"].GetUIComboBox().SelectedValue = (int)font.SizeInPoints;
			}
			finally
			{
				updatingToolbar = false;
			}

			Janus.Windows.EditControls.UIColorPicker fontColor = commandManager.Commands["cmdFontColor"].GetUIColorPicker();
			fontColor.BackColor = fontColor.SelectedColor;
		}

		/// <summary>
		/// Changes only the family. For zero or one selected character with a single font, it sets
		/// SelectionFont directly. Otherwise, including when SelectionFont is null because the
		/// selection mixes fonts, each character is reformatted separately in a scratch box so it
		/// keeps its own size and style. For example, for "ab" with a in 10pt bold and b in 12pt
		/// regular, a becomes the new family at 10pt bold and b at 12pt regular.
		/// </summary>
		public void ChangeFont(System.Drawing.FontFamily fontFamily)
		{
			int savedSelectionStart = this.richTextBox.SelectionStart;
			int savedSelectionLength = this.richTextBox.SelectionLength; 

			// if there is no selection, then we just want to modify the insertion point font.
			// unfortunatly that behaves very strangly if there is a multi character selection, 
			// so we have to fight with the richtextbox control, and make it uniform:
			if ((savedSelectionLength <= 1) && (this.richTextBox.SelectionFont != null))
			{
				this.richTextBox.SelectionFont = new Font(fontFamily, this.richTextBox.SelectionFont.Size, this.richTextBox.SelectionFont.Style);
			}
			else
			{
				// The scratch box is never shown; it holds a copy of the selection's RTF so
				// per-character selections do not move the user's selection. It is disposed once
				// its RTF has been copied back.
				RichTextBox temporaryRichEditControl = new RichTextBox();
				temporaryRichEditControl.Rtf = this.richTextBox.SelectedRtf;
				for(int i=0; i < savedSelectionLength; i++)
				{
					temporaryRichEditControl.Select(i, 1);
					temporaryRichEditControl.SelectionFont = new Font(fontFamily,
						temporaryRichEditControl.SelectionFont.Size, temporaryRichEditControl.SelectionFont.Style);
				}
				temporaryRichEditControl.Select(0, savedSelectionLength); 
				// Assigning SelectedRtf replaces the selected range. The saved range is then
				// selected again so the user's selection stays in place after the swap.
				this.richTextBox.SelectedRtf = temporaryRichEditControl.SelectedRtf;
				temporaryRichEditControl.Dispose();
				this.richTextBox.Select(savedSelectionStart, savedSelectionLength);
			}
		}
  
		/// <summary>
		/// Sizes of zero or less throw before anything is changed; the size combo only offers
		/// positive values.
		/// </summary>
		private void ChangeFontSize(float fontSize)
		{
			if(fontSize <= 0.0)
			{
				throw new System.InvalidProgramException("Invalid font size parameter to ChangeFontSize");
			}

			int savedSelectionStart = this.richTextBox.SelectionStart;
			int savedSelectionLength = this.richTextBox.SelectionLength; 

			// if there is no selection, then we just want to modify the insertion point font.
			// unfortunatly that behaves very strangly if there is a multi character selection, 
			// so we have to fight with the richtextbox control.
			if ((savedSelectionLength <= 1) && (this.richTextBox.SelectionFont != null))
			{
				this.richTextBox.SelectionFont = new Font(this.richTextBox.SelectionFont.FontFamily, fontSize, this.richTextBox.SelectionFont.Style);
			}
			else
			{
				RichTextBox temporaryRichEditControl = new RichTextBox();
				// the trick here is to set a selection point, and then call SelectedText, or SelectedRtf
				// for all other properties that way the insertion point properties do make sense.
				temporaryRichEditControl.Rtf = this.richTextBox.SelectedRtf;
				for(int i=0; i < savedSelectionLength; i++)
				{
					temporaryRichEditControl.Select(i, 1);
					temporaryRichEditControl.SelectionFont = new Font(temporaryRichEditControl.SelectionFont.FontFamily, fontSize, temporaryRichEditControl.SelectionFont.Style);
				}
				temporaryRichEditControl.Select(0, savedSelectionLength); 
				this.richTextBox.SelectedRtf = temporaryRichEditControl.SelectedRtf;
				temporaryRichEditControl.Dispose();
				this.richTextBox.Select(savedSelectionStart, savedSelectionLength);
			}
		}

		/// <summary>
		/// Uses a non-null SelectionFont, not SelectionColor, to decide between the direct and
		/// per-character paths, matching the other Change* helpers.
		/// </summary>
		public void ChangeFontColor(System.Drawing.Color newColor)
		{
			int savedSelectionStart = this.richTextBox.SelectionStart;
			int savedSelectionLength = this.richTextBox.SelectionLength; 

			// if there is no selection, then we just want to modify the insertion point font.
			// unfortunatly that behaves very strangly if there is a multi character selection, 
			// so we have to fight with the richtextbox control.
			if ((savedSelectionLength <= 1) && (this.richTextBox.SelectionFont != null))
			{
				this.richTextBox.SelectionColor = newColor;
			}
			else
			{
				RichTextBox temporaryRichEditControl = new RichTextBox();
				// the trick here is to set a selection point, and then call SelectedText, or SelectedRtf
				// for all other properties that way the insertion point properties do make sense.
				temporaryRichEditControl.Rtf = this.richTextBox.SelectedRtf;
				for(int i=0; i < savedSelectionLength; i++)
				{
					temporaryRichEditControl.Select(i, 1);
					temporaryRichEditControl.SelectionColor = newColor;
				}
				temporaryRichEditControl.Select(0, savedSelectionLength); 
				this.richTextBox.SelectedRtf = temporaryRichEditControl.SelectedRtf;
				temporaryRichEditControl.Dispose();
				this.richTextBox.Select(savedSelectionStart, savedSelectionLength);
			}
		}

		/// <summary>
		/// FontStyle.Regular is zero, so all four flags false yields Regular and clears every
		/// style. The Font(prototype, style) constructor keeps each character's own family and
		/// size.
		/// </summary>
		private void ChangeFontStyle(bool bold, bool italic, bool underline, bool strikeout)
		{
			int savedSelectionStart = this.richTextBox.SelectionStart;
			int savedSelectionLength = this.richTextBox.SelectionLength; 
			FontStyle fontStyle = FontStyle.Regular;
			if(bold)
			{
				fontStyle = fontStyle | FontStyle.Bold;
			}
			if(italic)
			{
				fontStyle = fontStyle | FontStyle.Italic;
			}
			if(underline)
			{
				fontStyle = fontStyle | FontStyle.Underline;
			}
			if(strikeout)
			{
				fontStyle = fontStyle | FontStyle.Strikeout;
			}

			// if there is no selection, then we just want to modify the insertion point font.
			// unfortunatly that behaves very strangly if there is a multi character selection, 
			// so we have to fight with the richtextbox control.
			if ((savedSelectionLength <= 1) && (this.richTextBox.SelectionFont != null))
			{
				this.richTextBox.SelectionFont = new Font(this.richTextBox.SelectionFont, fontStyle);
			}
			else
			{
				RichTextBox temporaryRichEditControl = new RichTextBox();
				// the trick here is to set a selection point, and then call SelectedText, or SelectedRtf
				// for all other properties that way the insertion point properties do make sense.
				temporaryRichEditControl.Rtf = this.richTextBox.SelectedRtf;
				for(int i=0; i < savedSelectionLength; i++)
				{
					temporaryRichEditControl.Select(i, 1);
					temporaryRichEditControl.SelectionFont = new Font(temporaryRichEditControl.SelectionFont, fontStyle);
				}
				temporaryRichEditControl.Select(0, savedSelectionLength); 
				this.richTextBox.SelectedRtf = temporaryRichEditControl.SelectedRtf;
				temporaryRichEditControl.Dispose();
				this.richTextBox.Select(savedSelectionStart, savedSelectionLength);
			}
		}

		/// <summary>
		/// For zero or one character, it returns SelectionFont, or the control's default Font when
		/// SelectionFont is null. For longer selections, a style bit survives only if every
		/// character has it, and family and size survive only if they are uniform. Mixed family or
		/// size falls back to the scratch box's default font. For example, characters with
		/// Bold|Italic and Bold give Bold.
		/// </summary>
		private Font GetFontDetails()
		{
			int savedSelectionStart = this.richTextBox.SelectionStart;
			int savedSelectionLength = this.richTextBox.SelectionLength;
			if( savedSelectionLength <= 1)
			{
				if(this.richTextBox.SelectionFont != null)
				{
					return this.richTextBox.SelectionFont;
				}
				else
				{
					return this.richTextBox.Font;
				}
			}
			else
			{
				// check each character in the selection for matching font styles (using a scratch temporary control)
				RichTextBox temporaryRichEditControl = new RichTextBox();
				// Starts with all four bits set so the AND over characters can only remove styles.
				FontStyle oFontStyle = FontStyle.Bold|FontStyle.Italic|FontStyle.Underline|FontStyle.Strikeout;

				temporaryRichEditControl.Rtf = this.richTextBox.SelectedRtf;
				temporaryRichEditControl.Select(0,1);
				String sFontFamily = temporaryRichEditControl.SelectionFont.Name;
				float sFontSize = temporaryRichEditControl.SelectionFont.Size;
				oFontStyle = oFontStyle & temporaryRichEditControl.SelectionFont.Style;

				for(int i=1; i < savedSelectionLength; i++)
				{
					temporaryRichEditControl.Select(i, 1);
					oFontStyle = oFontStyle & temporaryRichEditControl.SelectionFont.Style;
					if(sFontFamily != temporaryRichEditControl.SelectionFont.FontFamily.Name)
					{
						// The empty string marks a mixed family; once set, every later comparison
						// also mismatches, so it stays empty.
						sFontFamily = "";
					}
					if(sFontSize != temporaryRichEditControl.SelectionFont.Size)
					{
						// Zero marks a mixed size and stays zero for the same reason; no real font
						// has size zero.
						sFontSize = (float)0.0;
					}
				}

				// fill in the gaps:
				if(sFontFamily == "")
				{
					// Falls back to the default font of the newly created scratch box, not to this
					// control's font.
					sFontFamily = temporaryRichEditControl.Font.FontFamily.Name;
				}
				if(sFontSize == 0.0)
				{
					sFontSize = temporaryRichEditControl.Font.Size;
				}

				temporaryRichEditControl.Dispose();
				// create the new font:
				return new Font(sFontFamily, sFontSize, oFontStyle);
			}
		}

		/// <summary>
		/// Builds the stamp and appends it at the end of the text in blue bold. Two line breaks are
		/// added first when the text is not empty. The name comes from the thread principal's
		/// identity, falling back to Environment.UserName when the principal or identity is null or
		/// the name is empty. With both flags set, the output is "Edited by &lt;name&gt; on
		/// &lt;long date&gt;" plus a line break. With only EditedBy set, no line break follows the
		/// name.
		/// </summary>
		private void PrintStampInfo()
		{
			StringBuilder outputText = new StringBuilder("");
			bool UserName = ((this.Stamps & Stamps.EditedBy) == Stamps.EditedBy);
			bool DateTimeStamp = ((this.Stamps & Stamps.DateTime) == Stamps.DateTime);

			if(this.richTextBox.Text.Length > 0)
			{
				outputText.Append("\r\n\r\n");
			}
			
			if(UserName)
			{
				outputText.Append("Edited by ");
				
				if(Thread.CurrentPrincipal == null ||
					Thread.CurrentPrincipal.Identity == null ||
					Thread.CurrentPrincipal.Identity.Name.Length == 0)
				{
					outputText.Append(Environment.UserName);
				}
				else
				{
					// We might have a generic principal which means the
					// identity contains the user name:
					outputText.Append(Thread.CurrentPrincipal.Identity.Name);
				}
			}

			if(DateTimeStamp)
			{
				if(UserName)
				{
					outputText.Append(" on " + DateTime.Now.ToLongDateString() + "\r\n");
				}
				else
				{
					outputText.Append(DateTime.Now.ToLongDateString() + "\r\n");
				}
			}

			// Collapses the selection and moves the caret to the end so the blue bold insertion
			// formatting set next applies to the appended text.
			this.richTextBox.SelectionLength = 0;
			this.richTextBox.SelectionStart = this.richTextBox.Text.Length;
			this.richTextBox.SelectionColor = Color.Blue;
			this.richTextBox.SelectionFont = new Font(this.richTextBox.SelectionFont, FontStyle.Bold);
			this.richTextBox.AppendText(outputText.ToString());
			this.richTextBox.Focus();
		}

		#endregion

		#region ISupportVisualStyles Members

		/// <summary>
		/// Only stored for the visual-style interface; nothing else in the class reads it.
		/// </summary>
		public string ColorScheme 
		{
			get { return this.colorScheme; }
			set { this.colorScheme = value; }
		}

		/// <summary>
		/// A null value is ignored. Otherwise, the manager is stored and each current child control
		/// (the inner text box and the top rebar) is registered with it.
		/// </summary>
		public Janus.Windows.Common.VisualStyleManager VisualStyleManager 
		{
			get { return this.visualStyleManager; }
			set 
			{
				if (value != null)
				{
					this.visualStyleManager = value;
					foreach (Control cntrl in Controls)
						this.visualStyleManager.AddControl(cntrl, true);
				}
			}
		}
		#endregion

		#region Destructor

		/// <summary>
		/// The components container owns the image list and command manager created with it, so
		/// disposing it releases them as well.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RichTextBoxExtended));
			this.toolbarImages = new System.Windows.Forms.ImageList(this.components);
			this.uiCommandBar1 = new Janus.Windows.UI.CommandBars.UICommandBar();
			this.commandManager = new Janus.Windows.UI.CommandBars.UICommandManager(this.components);
			this.BottomRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.toolbar = new Janus.Windows.UI.CommandBars.UICommandBar();
			this.cmdSave1 = new Janus.Windows.UI.CommandBars.UICommand("cmdSave");
			this.cmdOpen1 = new Janus.Windows.UI.CommandBars.UICommand("cmdOpen");
			this.Separator1 = new Janus.Windows.UI.CommandBars.UICommand("Separator");
			this.cmdFontSelector1 = new Janus.Windows.UI.CommandBars.UICommand("cmdFontSelector");
			this.cmdFontSize1 = new Janus.Windows.UI.CommandBars.UICommand("cmdFontSize");
			this.cmdFontColor1 = new Janus.Windows.UI.CommandBars.UICommand("cmdFontColor");
			this.Separator2 = new Janus.Windows.UI.CommandBars.UICommand("Separator");
			this.cmdBold1 = new Janus.Windows.UI.CommandBars.UICommand("cmdBold");
			this.cmdItalic1 = new Janus.Windows.UI.CommandBars.UICommand("cmdItalic");
			this.cmdUnderline1 = new Janus.Windows.UI.CommandBars.UICommand("cmdUnderline");
			this.cmdStrikeout1 = new Janus.Windows.UI.CommandBars.UICommand("cmdStrikeout");
			this.Separator3 = new Janus.Windows.UI.CommandBars.UICommand("Separator");
			this.cmdAlignLeft1 = new Janus.Windows.UI.CommandBars.UICommand("cmdAlignLeft");
			this.cmdAlignCenter1 = new Janus.Windows.UI.CommandBars.UICommand("cmdAlignCenter");
			this.cmdAlignRight1 = new Janus.Windows.UI.CommandBars.UICommand("cmdAlignRight");
			this.Separator4 = new Janus.Windows.UI.CommandBars.UICommand("Separator");
			this.Separator5 = new Janus.Windows.UI.CommandBars.UICommand("Separator");
			this.cmdUndo1 = new Janus.Windows.UI.CommandBars.UICommand("cmdUndo");
			this.cmdRedo1 = new Janus.Windows.UI.CommandBars.UICommand("cmdRedo");
			this.Separator6 = new Janus.Windows.UI.CommandBars.UICommand("Separator");
			this.cmdCut1 = new Janus.Windows.UI.CommandBars.UICommand("cmdCut");
			this.cmdCopy1 = new Janus.Windows.UI.CommandBars.UICommand("cmdCopy");
			this.cmdPaste1 = new Janus.Windows.UI.CommandBars.UICommand("cmdPaste");
			this.cmdStamp1 = new Janus.Windows.UI.CommandBars.UICommand("cmdStamp");
			this.cmdSave = new Janus.Windows.UI.CommandBars.UICommand("cmdSave");
			this.cmdOpen = new Janus.Windows.UI.CommandBars.UICommand("cmdOpen");
			this.cmdFontSelector = new Janus.Windows.UI.CommandBars.UICommand("cmdFontSelector");
			this.cmdFontSize = new Janus.Windows.UI.CommandBars.UICommand("cmdFontSize");
			this.cmdFontColor = new Janus.Windows.UI.CommandBars.UICommand("cmdFontColor");
			this.cmdBold = new Janus.Windows.UI.CommandBars.UICommand("cmdBold");
			this.cmdItalic = new Janus.Windows.UI.CommandBars.UICommand("cmdItalic");
			this.cmdUnderline = new Janus.Windows.UI.CommandBars.UICommand("cmdUnderline");
			this.cmdStrikeout = new Janus.Windows.UI.CommandBars.UICommand("cmdStrikeout");
			this.cmdAlignLeft = new Janus.Windows.UI.CommandBars.UICommand("cmdAlignLeft");
			this.cmdAlignCenter = new Janus.Windows.UI.CommandBars.UICommand("cmdAlignCenter");
			this.cmdAlignRight = new Janus.Windows.UI.CommandBars.UICommand("cmdAlignRight");
			this.cmdUndo = new Janus.Windows.UI.CommandBars.UICommand("cmdUndo");
			this.cmdRedo = new Janus.Windows.UI.CommandBars.UICommand("cmdRedo");
			this.cmdCut = new Janus.Windows.UI.CommandBars.UICommand("cmdCut");
			this.cmdCopy = new Janus.Windows.UI.CommandBars.UICommand("cmdCopy");
			this.cmdPaste = new Janus.Windows.UI.CommandBars.UICommand("cmdPaste");
			this.cmdStamp = new Janus.Windows.UI.CommandBars.UICommand("cmdStamp");
			this.LeftRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.RightRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.TopRebar1 = new Janus.Windows.UI.CommandBars.UIRebar();
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.uiCommandBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.commandManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BottomRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.toolbar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.LeftRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RightRebar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TopRebar1)).BeginInit();
			this.TopRebar1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbarImages
			// 
			this.toolbarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImages.ImageStream")));
			this.toolbarImages.TransparentColor = System.Drawing.Color.Transparent;
			this.toolbarImages.Images.SetKeyName(0, "Bold");
			this.toolbarImages.Images.SetKeyName(1, "Italic");
			this.toolbarImages.Images.SetKeyName(2, "Underline");
			this.toolbarImages.Images.SetKeyName(3, "Strikeout");
			this.toolbarImages.Images.SetKeyName(4, "AlignLeft");
			this.toolbarImages.Images.SetKeyName(5, "AlignCenter");
			this.toolbarImages.Images.SetKeyName(6, "AlignRight");
			this.toolbarImages.Images.SetKeyName(7, "FontColor");
			this.toolbarImages.Images.SetKeyName(8, "");
			this.toolbarImages.Images.SetKeyName(9, "");
			this.toolbarImages.Images.SetKeyName(10, "Open");
			this.toolbarImages.Images.SetKeyName(11, "Save");
			this.toolbarImages.Images.SetKeyName(12, "Undo");
			this.toolbarImages.Images.SetKeyName(13, "Redo");
			this.toolbarImages.Images.SetKeyName(14, "Font");
			this.toolbarImages.Images.SetKeyName(15, "FontSize");
			this.toolbarImages.Images.SetKeyName(16, "");
			this.toolbarImages.Images.SetKeyName(17, "Cut");
			this.toolbarImages.Images.SetKeyName(18, "Copy");
			this.toolbarImages.Images.SetKeyName(19, "Paste");
			this.toolbarImages.Images.SetKeyName(20, "Stamp");
			// 
			// uiCommandBar1
			// 
			this.uiCommandBar1.CommandManager = null;
			this.uiCommandBar1.Key = "CommandBar1";
			this.uiCommandBar1.Location = new System.Drawing.Point(0, 0);
			this.uiCommandBar1.Name = "uiCommandBar1";
			this.uiCommandBar1.Size = new System.Drawing.Size(49, 26);
			this.uiCommandBar1.Text = "CommandBar1";
			// 
			// commandManager
			// 
			this.commandManager.AllowClose = Janus.Windows.UI.InheritableBoolean.False;
			this.commandManager.AllowMerge = false;
			this.commandManager.AlwaysShowFullMenus = true;
			this.commandManager.BottomRebar = this.BottomRebar1;
			this.commandManager.CommandBars.AddRange(new Janus.Windows.UI.CommandBars.UICommandBar[] {
																										 this.toolbar});
			this.commandManager.Commands.AddRange(new Janus.Windows.UI.CommandBars.UICommand[] {
																								   this.cmdSave,
																								   this.cmdOpen,
																								   this.cmdFontSelector,
																								   this.cmdFontSize,
																								   this.cmdFontColor,
																								   this.cmdBold,
																								   this.cmdItalic,
																								   this.cmdUnderline,
																								   this.cmdStrikeout,
																								   this.cmdAlignLeft,
																								   this.cmdAlignCenter,
																								   this.cmdAlignRight,
																								   this.cmdUndo,
																								   this.cmdRedo,
																								   this.cmdCut,
																								   this.cmdCopy,
																								   this.cmdPaste,
																								   this.cmdStamp});
			this.commandManager.ContainerControl = this;
			this.commandManager.Id = new System.Guid("529192d7-9106-4833-9784-75b825915af0");
			this.commandManager.ImageList = this.toolbarImages;
			this.commandManager.LeftRebar = this.LeftRebar1;
			this.commandManager.RightRebar = this.RightRebar1;
			this.commandManager.TopRebar = this.TopRebar1;
			// 
			// BottomRebar1
			// 
			this.BottomRebar1.CommandManager = this.commandManager;
			this.BottomRebar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BottomRebar1.Location = new System.Drawing.Point(0, 445);
			this.BottomRebar1.Name = "BottomRebar1";
			this.BottomRebar1.Size = new System.Drawing.Size(549, 0);
			// 
			// toolbar
			// 
			this.toolbar.AllowClose = Janus.Windows.UI.InheritableBoolean.False;
			this.toolbar.AllowCustomize = Janus.Windows.UI.InheritableBoolean.False;
			this.toolbar.AllowMerge = Janus.Windows.UI.InheritableBoolean.False;
			this.toolbar.CommandManager = this.commandManager;
			this.toolbar.Commands.AddRange(new Janus.Windows.UI.CommandBars.UICommand[] {
																							this.cmdSave1,
																							this.cmdOpen1,
																							this.Separator1,
																							this.cmdFontSelector1,
																							this.cmdFontSize1,
																							this.cmdFontColor1,
																							this.Separator2,
																							this.cmdBold1,
																							this.cmdItalic1,
																							this.cmdUnderline1,
																							this.cmdStrikeout1,
																							this.Separator3,
																							this.cmdAlignLeft1,
																							this.cmdAlignCenter1,
																							this.cmdAlignRight1,
																							this.Separator4,
																							this.Separator5,
																							this.cmdUndo1,
																							this.cmdRedo1,
																							this.Separator6,
																							this.cmdCut1,
																							this.cmdCopy1,
																							this.cmdPaste1,
																							this.cmdStamp1});
			this.toolbar.CommandsStyle = Janus.Windows.UI.CommandBars.CommandStyle.ImageOnly;
			this.toolbar.FullRow = true;
			this.toolbar.Key = "toolbar";
			this.toolbar.Location = new System.Drawing.Point(0, 0);
			this.toolbar.Name = "toolbar";
			this.toolbar.RowIndex = 0;
			this.toolbar.ShowAddRemoveButton = Janus.Windows.UI.InheritableBoolean.False;
			this.toolbar.ShowCustomizeButton = Janus.Windows.UI.InheritableBoolean.False;
			this.toolbar.Size = new System.Drawing.Size(569, 28);
			this.toolbar.Text = "toolbar";
			this.toolbar.Wrappable = Janus.Windows.UI.InheritableBoolean.True;
			this.toolbar.CommandClick += new Janus.Windows.UI.CommandBars.CommandEventHandler(this.toolbar_CommandClick);
			// 
			// cmdSave1
			// 
			this.cmdSave1.Key = "cmdSave";
			this.cmdSave1.Name = "cmdSave1";
			// 
			// cmdOpen1
			// 
			this.cmdOpen1.Key = "cmdOpen";
			this.cmdOpen1.Name = "cmdOpen1";
			// 
			// Separator1
			// 
			this.Separator1.CommandType = Janus.Windows.UI.CommandBars.CommandType.Separator;
			this.Separator1.Key = "Separator";
			this.Separator1.Name = "Separator1";
			// 
			// cmdFontSelector1
			// 
			this.cmdFontSelector1.Key = "cmdFontSelector";
			this.cmdFontSelector1.Name = "cmdFontSelector1";
			// 
			// cmdFontSize1
			// 
			this.cmdFontSize1.Key = "cmdFontSize";
			this.cmdFontSize1.Name = "cmdFontSize1";
			// 
			// cmdFontColor1
			// 
			this.cmdFontColor1.ControlValue = System.Drawing.Color.Black;
			this.cmdFontColor1.Key = "cmdFontColor";
			this.cmdFontColor1.Name = "cmdFontColor1";
			// 
			// Separator2
			// 
			this.Separator2.CommandType = Janus.Windows.UI.CommandBars.CommandType.Separator;
			this.Separator2.Key = "Separator";
			this.Separator2.Name = "Separator2";
			// 
			// cmdBold1
			// 
			this.cmdBold1.Key = "cmdBold";
			this.cmdBold1.Name = "cmdBold1";
			// 
			// cmdItalic1
			// 
			this.cmdItalic1.Key = "cmdItalic";
			this.cmdItalic1.Name = "cmdItalic1";
			// 
			// cmdUnderline1
			// 
			this.cmdUnderline1.Key = "cmdUnderline";
			this.cmdUnderline1.Name = "cmdUnderline1";
			// 
			// cmdStrikeout1
			// 
			this.cmdStrikeout1.Key = "cmdStrikeout";
			this.cmdStrikeout1.Name = "cmdStrikeout1";
			// 
			// Separator3
			// 
			this.Separator3.CommandType = Janus.Windows.UI.CommandBars.CommandType.Separator;
			this.Separator3.Key = "Separator";
			this.Separator3.Name = "Separator3";
			// 
			// cmdAlignLeft1
			// 
			this.cmdAlignLeft1.Key = "cmdAlignLeft";
			this.cmdAlignLeft1.Name = "cmdAlignLeft1";
			// 
			// cmdAlignCenter1
			// 
			this.cmdAlignCenter1.Key = "cmdAlignCenter";
			this.cmdAlignCenter1.Name = "cmdAlignCenter1";
			// 
			// cmdAlignRight1
			// 
			this.cmdAlignRight1.Key = "cmdAlignRight";
			this.cmdAlignRight1.Name = "cmdAlignRight1";
			// 
			// Separator4
			// 
			this.Separator4.CommandType = Janus.Windows.UI.CommandBars.CommandType.Separator;
			this.Separator4.Key = "Separator";
			this.Separator4.Name = "Separator4";
			// 
			// Separator5
			// 
			this.Separator5.CommandType = Janus.Windows.UI.CommandBars.CommandType.Separator;
			this.Separator5.Key = "Separator";
			this.Separator5.Name = "Separator5";
			// 
			// cmdUndo1
			// 
			this.cmdUndo1.Key = "cmdUndo";
			this.cmdUndo1.Name = "cmdUndo1";
			// 
			// cmdRedo1
			// 
			this.cmdRedo1.Key = "cmdRedo";
			this.cmdRedo1.Name = "cmdRedo1";
			// 
			// Separator6
			// 
			this.Separator6.CommandType = Janus.Windows.UI.CommandBars.CommandType.Separator;
			this.Separator6.Key = "Separator";
			this.Separator6.Name = "Separator6";
			// 
			// cmdCut1
			// 
			this.cmdCut1.Key = "cmdCut";
			this.cmdCut1.Name = "cmdCut1";
			// 
			// cmdCopy1
			// 
			this.cmdCopy1.Key = "cmdCopy";
			this.cmdCopy1.Name = "cmdCopy1";
			// 
			// cmdPaste1
			// 
			this.cmdPaste1.Key = "cmdPaste";
			this.cmdPaste1.Name = "cmdPaste1";
			// 
			// cmdStamp1
			// 
			this.cmdStamp1.Key = "cmdStamp";
			this.cmdStamp1.Name = "cmdStamp1";
			// 
			// cmdSave
			// 
			this.cmdSave.ImageKey = "Save";
			this.cmdSave.Key = "cmdSave";
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.ToolTipText = "Save";
			// 
			// cmdOpen
			// 
			this.cmdOpen.ImageKey = "Open";
			this.cmdOpen.Key = "cmdOpen";
			this.cmdOpen.Name = "cmdOpen";
			this.cmdOpen.SelectedImageKey = "Open";
			this.cmdOpen.ToolTipText = "Open";
			// 
			// cmdFontSelector
			// 
			this.cmdFontSelector.CommandType = Janus.Windows.UI.CommandBars.CommandType.FontPickerComboBox;
			this.cmdFontSelector.IsEditableControl = Janus.Windows.UI.InheritableBoolean.True;
			this.cmdFontSelector.Key = "cmdFontSelector";
			this.cmdFontSelector.Name = "cmdFontSelector";
			this.cmdFontSelector.SelectedImageKey = "Font";
			this.cmdFontSelector.ToolTipText = "Font Family";
			// 
			// cmdFontSize
			// 
			this.cmdFontSize.CommandType = Janus.Windows.UI.CommandBars.CommandType.ComboBoxControl;
			this.cmdFontSize.ControlWidth = 40;
			this.cmdFontSize.ImageKey = "FontSize";
			this.cmdFontSize.IsEditableControl = Janus.Windows.UI.InheritableBoolean.True;
			this.cmdFontSize.Key = "cmdFontSize";
			this.cmdFontSize.Name = "cmdFontSize";
			this.cmdFontSize.ToolTipText = "Font Size";
			// 
			// cmdFontColor
			// 
			this.cmdFontColor.CommandType = Janus.Windows.UI.CommandBars.CommandType.ColorPicker;
			this.cmdFontColor.ControlValue = System.Drawing.Color.Black;
			this.cmdFontColor.ImageKey = "FontColor";
			this.cmdFontColor.IsEditableControl = Janus.Windows.UI.InheritableBoolean.False;
			this.cmdFontColor.Key = "cmdFontColor";
			this.cmdFontColor.Name = "cmdFontColor";
			this.cmdFontColor.ToolTipText = "Font Color";
			// 
			// cmdBold
			// 
			this.cmdBold.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdBold.ImageKey = "Bold";
			this.cmdBold.Key = "cmdBold";
			this.cmdBold.Name = "cmdBold";
			this.cmdBold.ToolTipText = "Bold";
			// 
			// cmdItalic
			// 
			this.cmdItalic.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdItalic.ImageKey = "Italic";
			this.cmdItalic.Key = "cmdItalic";
			this.cmdItalic.Name = "cmdItalic";
			this.cmdItalic.ToolTipText = "Italic";
			// 
			// cmdUnderline
			// 
			this.cmdUnderline.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdUnderline.ImageKey = "Underline";
			this.cmdUnderline.Key = "cmdUnderline";
			this.cmdUnderline.Name = "cmdUnderline";
			this.cmdUnderline.ToolTipText = "Underline";
			// 
			// cmdStrikeout
			// 
			this.cmdStrikeout.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdStrikeout.ImageKey = "Strikeout";
			this.cmdStrikeout.Key = "cmdStrikeout";
			this.cmdStrikeout.Name = "cmdStrikeout";
			this.cmdStrikeout.ToolTipText = "Strikeout";
			// 
			// cmdAlignLeft
			// 
			this.cmdAlignLeft.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdAlignLeft.ImageKey = "AlignLeft";
			this.cmdAlignLeft.Key = "cmdAlignLeft";
			this.cmdAlignLeft.Name = "cmdAlignLeft";
			this.cmdAlignLeft.ToolTipText = "Align Left";
			// 
			// cmdAlignCenter
			// 
			this.cmdAlignCenter.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdAlignCenter.ImageKey = "AlignCenter";
			this.cmdAlignCenter.Key = "cmdAlignCenter";
			this.cmdAlignCenter.Name = "cmdAlignCenter";
			this.cmdAlignCenter.ToolTipText = "Align Center";
			// 
			// cmdAlignRight
			// 
			this.cmdAlignRight.CommandType = Janus.Windows.UI.CommandBars.CommandType.CheckCommand;
			this.cmdAlignRight.ImageKey = "AlignRight";
			this.cmdAlignRight.Key = "cmdAlignRight";
			this.cmdAlignRight.Name = "cmdAlignRight";
			this.cmdAlignRight.ToolTipText = "Align Right";
			// 
			// cmdUndo
			// 
			this.cmdUndo.ImageKey = "Undo";
			this.cmdUndo.Key = "cmdUndo";
			this.cmdUndo.Name = "cmdUndo";
			this.cmdUndo.ToolTipText = "Undo";
			// 
			// cmdRedo
			// 
			this.cmdRedo.ImageKey = "Redo";
			this.cmdRedo.Key = "cmdRedo";
			this.cmdRedo.Name = "cmdRedo";
			this.cmdRedo.ToolTipText = "Redo";
			// 
			// cmdCut
			// 
			this.cmdCut.ImageKey = "Cut";
			this.cmdCut.Key = "cmdCut";
			this.cmdCut.Name = "cmdCut";
			this.cmdCut.SelectedImageKey = "Cut";
			this.cmdCut.ToolTipText = "Cut";
			// 
			// cmdCopy
			// 
			this.cmdCopy.ImageKey = "Copy";
			this.cmdCopy.Key = "cmdCopy";
			this.cmdCopy.Name = "cmdCopy";
			this.cmdCopy.SelectedImageKey = "Copy";
			this.cmdCopy.ToolTipText = "Copy";
			// 
			// cmdPaste
			// 
			this.cmdPaste.ImageKey = "Paste";
			this.cmdPaste.Key = "cmdPaste";
			this.cmdPaste.Name = "cmdPaste";
			this.cmdPaste.ToolTipText = "Paste";
			// 
			// cmdStamp
			// 
			this.cmdStamp.ImageKey = "Stamp";
			this.cmdStamp.Key = "cmdStamp";
			this.cmdStamp.Name = "cmdStamp";
			this.cmdStamp.ToolTipText = "Stamp";
			// 
			// LeftRebar1
			// 
			this.LeftRebar1.CommandManager = this.commandManager;
			this.LeftRebar1.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftRebar1.Location = new System.Drawing.Point(0, 26);
			this.LeftRebar1.Name = "LeftRebar1";
			this.LeftRebar1.Size = new System.Drawing.Size(0, 419);
			// 
			// RightRebar1
			// 
			this.RightRebar1.CommandManager = this.commandManager;
			this.RightRebar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.RightRebar1.Location = new System.Drawing.Point(549, 26);
			this.RightRebar1.Name = "RightRebar1";
			this.RightRebar1.Size = new System.Drawing.Size(0, 419);
			// 
			// TopRebar1
			// 
			this.TopRebar1.CommandBars.AddRange(new Janus.Windows.UI.CommandBars.UICommandBar[] {
																									this.toolbar});
			this.TopRebar1.CommandManager = this.commandManager;
			this.TopRebar1.Controls.Add(this.toolbar);
			this.TopRebar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopRebar1.Location = new System.Drawing.Point(0, 0);
			this.TopRebar1.Name = "TopRebar1";
			this.TopRebar1.Size = new System.Drawing.Size(569, 28);
			// 
			// richTextBox
			// 
			this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBox.Location = new System.Drawing.Point(0, 28);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.Size = new System.Drawing.Size(569, 304);
			this.richTextBox.TabIndex = 1;
			this.richTextBox.Text = "";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "rtf";
			this.openFileDialog.Filter = "Rich Text Files|*.rtf|Plain Text File|*.txt";
			this.openFileDialog.Title = "Open File";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "rtf";
			this.saveFileDialog.Filter = "Rich Text File|*.rtf|Plain Text File|*.txt";
			this.saveFileDialog.Title = "Save As";
			// 
			// RichTextBoxExtended
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richTextBox);
			this.Controls.Add(this.TopRebar1);
			this.Name = "RichTextBoxExtended";
			this.Size = new System.Drawing.Size(569, 332);
			((System.ComponentModel.ISupportInitialize)(this.uiCommandBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.commandManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BottomRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.toolbar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LeftRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RightRebar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TopRebar1)).EndInit();
			this.TopRebar1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}

	#region Stamp Enumeration

	/// <summary>
	/// Flags, so values combine: 1 and 2 are separate bits and 3 means both parts are stamped.
	/// </summary>
	[Flags]
	public enum Stamps
	{
		EditedBy = 1,
		DateTime = 2
	}

	#endregion
}
