/*
 * A rich text box whose formatting properties (bold, italic, underline, strikeout, font family,
 * size, alignment) act on the current selection and also report the selection's formatting back.
 * Each font change copies the selected RTF into a scratch RichTextBox, rebuilds the font one
 * character at a time, writes the RTF back and reselects the same range. After each selection
 * change, the cached flags, family and size are recomputed from the per-character fonts. One
 * static IFormattedCommonControls instance is shared by all boxes: entering a box makes it the
 * current one and enables it, leaving disables it, and each recomputation asks it to refresh.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.ObjectModel;
using Janus.Windows.Common;
using Janus.Windows.EditControls;

namespace VelroRia.Controls
{
	public class FormattedTextBox : RichTextBox, ISupportVisualStyles
	{
		/// <summary>
		/// Which parts AddStamp writes; both are on by default.
		/// </summary>
		private Stamps stamps_;
		/// <summary>
		/// Static, so every FormattedTextBox reports to and is driven by the same controls object.
		/// </summary>
		private static IFormattedCommonControls commonControls_;
		/// <summary>
		/// True only when every character of the last inspected selection has the style.
		/// UpdateSelectedFontInformation writes these fields directly, so formatting is not
		/// reapplied.
		/// </summary>
		private bool bold_;
		private bool italic_;
		private bool underline_;
		private bool strikeout_;
		private HorizontalAlignment horizontalAlignment_;
		/// <summary>
		/// Null when the selected characters use different families.
		/// </summary>
		private FontFamily currentFontFamily_;
		/// <summary>
		/// Null when the selected characters use different sizes.
		/// </summary>
		private float? fontSize_;
		private System.ComponentModel.IContainer components;

		public FormattedTextBox()
		{
			InitializeComponent();
			stamps_ = Stamps.EditedBy | Stamps.DateTime;
			this.LinkClicked += new LinkClickedEventHandler(FormattedTextBox_LinkClicked);
		}

		public static IFormattedCommonControls CommonControls
		{
			get
			{
				return commonControls_;
			}
			set
			{
				commonControls_ = value;
			}
		}

		public Stamps Stamps
		{
			get
			{
				return stamps_;
			}
			set
			{
				stamps_ = value;
			}
		}

		/// <summary>
		/// Setting any of the four style properties reapplies all four flags to the whole
		/// selection, so the other flags must already describe the selection.
		/// </summary>
		public bool Bold
		{
			get
			{
				return bold_;
			}
			set
			{
				bold_ = value;
				ChangeFontStyle(this.Bold, this.Italic, this.Underline, this.Strikeout);
			}
		}

		public bool Italic
		{
			get
			{
				return italic_;
			}
			set
			{
				italic_ = value;
				ChangeFontStyle(this.Bold, this.Italic, this.Underline, this.Strikeout);
			}
		}

		public bool Underline
		{
			get
			{
				return underline_;
			}
			set
			{
				underline_ = value;
				ChangeFontStyle(this.Bold, this.Italic, this.Underline, this.Strikeout);
			}
		}

		public bool Strikeout
		{
			get
			{
				return strikeout_;
			}
			set
			{
				strikeout_ = value;
				ChangeFontStyle(this.Bold, this.Italic, this.Underline, this.Strikeout);
			}
		}

		/// <summary>
		/// The getter returns the last value set here; it is not read back from the selection.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return horizontalAlignment_;
			}
			set
			{
				horizontalAlignment_ = value;
				this.SelectionAlignment = horizontalAlignment_;
			}
		}

		/// <summary>
		/// The getter reflects the selection and is null when it is mixed. The setter ignores null,
		/// applies the family to the selection and returns focus to the box.
		/// </summary>
		public FontFamily FontFamily
		{
			get
			{
				return currentFontFamily_;
			}
			set
			{
				if (value != null)
				{
					ChangeFont(value);
					Focus();
				}
			}
		}

		/// <summary>
		/// Null is ignored. Zero or a negative size makes ChangeFontSize throw.
		/// </summary>
		public float? FontSize
		{
			get
			{
				return fontSize_;
			}
			set
			{
				if (value != null && value.HasValue)
				{
					ChangeFontSize(value.Value);
					Focus();
				}
			}
		}

		/// <summary>
		/// With both stamps set and existing text, this appends a new line, then "Edited by
		/// &lt;name&gt; on &lt;long date&gt;", then a final new line.
		/// </summary>
		public void AddStamp()
		{
			StringBuilder stamp = new StringBuilder("");
			bool includeUserName = (1 == ((int)(Stamps & Stamps.EditedBy)));
			bool includeDateTime = (2 == ((int)(Stamps & Stamps.DateTime)));

			if (this.Text.Length > 0)
				stamp.Append(Environment.NewLine);

			if (includeUserName)
			{
				stamp.Append("Edited by ");
				// The thread principal's name is used when one exists and is non-empty; otherwise
				// the Windows user name is used.
				if (System.Threading.Thread.CurrentPrincipal != null && System.Threading.Thread.CurrentPrincipal.Identity != null && System.Threading.Thread.CurrentPrincipal.Identity.Name.Length > 0)
				{
					stamp.Append(System.Threading.Thread.CurrentPrincipal.Identity.Name);
				}
				else
				{
					stamp.Append(Environment.UserName);
				}
			}
			if (includeDateTime)
			{
				if (includeUserName)
				{
					stamp.Append(" on " + DateTime.Now.ToLongDateString() + Environment.NewLine);
				}
				else
				{
					stamp.Append(DateTime.Now.ToLongDateString() + Environment.NewLine);
				}
			}

			// Collapsing the selection at the end of the text before setting color and font makes
			// the appended stamp take blue bold, based on the font found there.
			this.SelectionLength = 0;
			this.SelectionStart = this.Text.Length;
			this.SelectionColor = Color.Blue;
			this.SelectionFont = new Font(this.SelectionFont, FontStyle.Bold);

			this.AppendText(stamp.ToString());
			Focus();
		}

		/// <summary>
		/// Marks this box as the one the shared controls act on, then refreshes and enables them.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			if (commonControls_ != null)
			{
				commonControls_.CurrentTextBox = this;
				commonControls_.UpdateControls();
				commonControls_.ControlsEnabled = true;
			}
			Focus();
		}

		protected override void OnLeave(EventArgs e)
		{
			if (commonControls_ != null)
				commonControls_.ControlsEnabled = false;
			base.OnLeave(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\t') //we don't allow tabs to be entered this box.
				e.Handled = true;
			base.OnKeyPress(e);
		}

		/// <summary>
		/// Only Ctrl alone matches, so Ctrl+Shift+B does not toggle. Each toggle goes through the
		/// property setter, which restyles the selection.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Modifiers == Keys.Control)
			{
				switch (e.KeyCode)
				{
					case Keys.B:
						this.Bold = !this.Bold;
						break;
					case Keys.I:
						this.Italic = !this.Italic;
						break;
					case Keys.U:
						this.Underline = !this.Underline;
						break;
					case Keys.S:
						this.Strikeout = !this.Strikeout;
						break;
				}
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Only absolute http, https, ftp and mailto links are handed to the shell; any other text
		/// is ignored.
		/// </summary>
		private void FormattedTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			Uri uri;
			if (Uri.TryCreate(e.LinkText, UriKind.Absolute, out uri) && IsWebLink(uri))
			{
				System.Diagnostics.Process.Start(uri.AbsoluteUri);
			}
		}

		private static bool IsWebLink(Uri uri)
		{
			return uri.Scheme == Uri.UriSchemeHttp
				|| uri.Scheme == Uri.UriSchemeHttps
				|| uri.Scheme == Uri.UriSchemeFtp
				|| uri.Scheme == Uri.UriSchemeMailto;
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			base.OnSelectionChanged(e);

			UpdateSelectedFontInformation();
		}

		/// <summary>
		/// For example, if the selection holds a bold 10pt Arial character and a regular 12pt Arial
		/// character, bold becomes false, the family stays Arial and the size becomes null. An
		/// empty font list disables the shared controls and leaves the cached values unchanged.
		/// </summary>
		private void UpdateSelectedFontInformation()
		{
			Collection<Font> fonts = GetSelectionFonts();

			if (fonts.Count == 0)
			{
				if (commonControls_ != null)
					commonControls_.ControlsEnabled = false;
				return;
			}

			bool bold = true;
			bool italic = true;
			bool underline = true;
			bool strikeout = true;
			FontFamily fontFamily = fonts[0].FontFamily;
			float? fontSize = fonts[0].SizeInPoints;

			foreach (Font font in fonts)
			{
				bold &= font.Bold;
				italic &= font.Italic;
				underline &= font.Underline;
				strikeout &= font.Strikeout;

				if (font.FontFamily.Name != fonts[0].FontFamily.Name)
					fontFamily = null;
				if (font.SizeInPoints != fonts[0].SizeInPoints)
					fontSize = null;
			}


			bold_ = bold;
			italic_ = italic;
			underline_ = underline;
			strikeout_ = strikeout;
			currentFontFamily_ = fontFamily;
			fontSize_ = fontSize;

			if (commonControls_ != null)
			{
				commonControls_.UpdateControls();
			}
		}

		/// <summary>
		/// Each character keeps its own size and style and only the family changes. Reselecting
		/// start and length restores the range that replacing SelectedRtf disturbs. With no
		/// selection, the caret font is changed for text typed next.
		/// </summary>
		private void ChangeFont(FontFamily fontFamily)
		{
			if (this.SelectionLength > 0)
			{
				int start = this.SelectionStart;
				int length = this.SelectionLength;

				RichTextBox newText = new RichTextBox();
				newText.Rtf = this.SelectedRtf;

				for (int i = 0; i < length; i++)
				{
					newText.Select(i, 1);
					newText.SelectionFont = CreateFont(fontFamily, newText.SelectionFont.SizeInPoints, newText.SelectionFont.Style);
				}
				newText.Select(0, length);
				this.SelectedRtf = newText.SelectedRtf;
				newText.Dispose();
				this.Select(start, length);
			}
			else if (this.SelectionFont != null)
			{
				this.SelectionFont = CreateFont(fontFamily, this.SelectionFont.SizeInPoints, this.SelectionFont.Style);
			}
			UpdateSelectedFontInformation();
		}

		/// <summary>
		/// Each character keeps its family and style; only the point size is replaced.
		/// </summary>
		private void ChangeFontSize(float fontSize)
		{
			if (fontSize <= 0)
				throw new System.InvalidProgramException("Invalid font size parameter to ChangeFontSize");

			if (this.SelectionLength > 0)
			{
				int start = this.SelectionStart;
				int length = this.SelectionLength;

				RichTextBox newText = new RichTextBox();
				newText.Rtf = this.SelectedRtf;

				for (int i = 0; i < length; i++)
				{
					newText.Select(i, 1);
					newText.SelectionFont = CreateFont(newText.SelectionFont.FontFamily, fontSize, newText.SelectionFont.Style);
				}
				newText.Select(0, length);
				this.SelectedRtf = newText.SelectedRtf;
				newText.Dispose();
				this.Select(start, length);
			}
			else if (this.SelectionFont != null)
			{
				this.SelectionFont = CreateFont(this.SelectionFont.FontFamily, fontSize, this.SelectionFont.Style);
			}
			UpdateSelectedFontInformation();
		}


		/// <summary>
		/// The combined style replaces each character's whole style. For example, toggling Bold on
		/// a partly italic selection clears italic everywhere, because Italic was false unless
		/// every character was italic.
		/// </summary>
		private void ChangeFontStyle(bool bold, bool italic, bool underline, bool strikeout)
		{
			FontStyle fontStyle = FontStyle.Regular;
			if (bold)
				fontStyle |= FontStyle.Bold;
			if (italic)
				fontStyle |= FontStyle.Italic;
			if (underline)
				fontStyle |= FontStyle.Underline;
			if (strikeout)
				fontStyle |= FontStyle.Strikeout;


			if (this.SelectionLength > 0)
			{
				int start = this.SelectionStart;
				int length = this.SelectionLength;

				RichTextBox newText = new RichTextBox();
				newText.Rtf = this.SelectedRtf;

				for (int i = 0; i < length; i++)
				{
					newText.Select(i, 1);
					newText.SelectionFont = CreateFont(newText.SelectionFont.FontFamily, newText.SelectionFont.SizeInPoints, fontStyle);
				}
				newText.Select(0, length);
				this.SelectedRtf = newText.SelectedRtf;
				newText.Dispose();
				this.Select(start, length);
			}
			else if (this.SelectionFont != null)
			{
				this.SelectionFont = CreateFont(this.SelectionFont.FontFamily, this.SelectionFont.SizeInPoints, fontStyle);
			}
			UpdateSelectedFontInformation();
		}

		/// <summary>
		/// Returns one font per selected character, read from a scratch copy of the selected RTF.
		/// With no selection, it returns the caret font, or an empty list when that font is null.
		/// </summary>
		private Collection<Font> GetSelectionFonts()
		{
			Collection<Font> list = new Collection<Font>();

			if (this.SelectionLength > 0)
			{
				using (RichTextBox newText = new RichTextBox())
				{
					newText.Rtf = this.SelectedRtf;

					for (int i = 0; i < this.SelectionLength; i++)
					{
						newText.Select(i, 1);
						list.Add(newText.SelectionFont);
					}
				}
			}
			else if (this.SelectionFont != null)
			{
				list.Add(this.SelectionFont);
			}

			return list;
		}

		/// <summary>
		/// Styles the family does not offer are removed first. If construction still fails and the
		/// family does not offer the resulting style, the family's first style that works is added and
		/// construction is retried. Any other ArgumentException is rethrown.
		/// </summary>
		private static Font CreateFont(FontFamily fontFamily, float size, FontStyle desiredStyle)
		{
			FontStyle fontStyle = desiredStyle;
			// WORKAROUND
			// The Meiryo font can cause argument exceptions to be thrown when setting characters 
			// to Regular or to Bold (which is fishy).
			// Bold and italic seem to work fine though.
			if (!fontFamily.IsStyleAvailable(FontStyle.Regular))
				fontStyle &= ~FontStyle.Regular;
			if (!fontFamily.IsStyleAvailable(FontStyle.Bold))
				fontStyle &= ~FontStyle.Bold;
			if (!fontFamily.IsStyleAvailable(FontStyle.Italic))
				fontStyle &= ~FontStyle.Italic;
			if (!fontFamily.IsStyleAvailable(FontStyle.Underline))
				fontStyle &= ~FontStyle.Underline;

			Font font;
			try
			{
				font = new Font(fontFamily, size, fontStyle);
			}
			catch (ArgumentException)
			{
				if (!fontFamily.IsStyleAvailable(fontStyle))
				{
					// RequiredFontStyle adds the first of Bold, Italic, Strikeout or Underline
					// that the family can build. If none works, it adds Regular, so the retry uses
					// the same style.
					font = new Font(fontFamily, size, fontStyle | RequiredFontStyle(fontFamily));
				}
				else
					throw;
			}
			return font;
		}

		/// <summary>
		/// Each style is probed by building and disposing a 10pt font. Only ArgumentException is
		/// caught.
		/// </summary>
		private static FontStyle RequiredFontStyle(FontFamily fontFamily)
		{
			try
			{
				Font testFont = new Font(fontFamily, 10f, FontStyle.Bold);
				testFont.Dispose();
				return FontStyle.Bold;
			}
			catch (ArgumentException)
			{
			}

			try
			{
				Font testFont = new Font(fontFamily, 10f, FontStyle.Italic);
				testFont.Dispose();
				return FontStyle.Italic;
			}
			catch (ArgumentException)
			{
			}

			try
			{
				Font testFont = new Font(fontFamily, 10f, FontStyle.Strikeout);
				testFont.Dispose();
				return FontStyle.Strikeout;
			}
			catch (ArgumentException)
			{
			}

			try
			{
				Font testFont = new Font(fontFamily, 10f, FontStyle.Underline);
				testFont.Dispose();
				return FontStyle.Underline;
			}
			catch (ArgumentException)
			{
			}

			return FontStyle.Regular;
		}


		#region ISupportVisualStyles Members


		private string colorScheme;
		public string ColorScheme
		{
			get
			{
				return colorScheme;
			}
			set
			{
				colorScheme = value;
			}
		}

		private VisualStyleManager visualStyleManager;
		public VisualStyleManager VisualStyleManager
		{
			get
			{
				return visualStyleManager;
			}
			// Null is ignored, so the old manager stays. Each child control is registered with the
			// new manager.
			set
			{
				if (value == null)
					return;
				visualStyleManager = value;
				
				// Apply also the VisualStyleManager into the inner controls
				foreach (Control item in this.Controls)
				{
					this.visualStyleManager.AddControl(item, true);
				}

			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
