/*
 * Shows a dialog for choosing a color with hue, saturation and luminance sliders plus eight custom
 * color slots. Each slider is paired with a masked number box. A change on either side writes the
 * other and calls GenerateImages, which redraws the strips and preview swatch, fills the disabled
 * RGB boxes and caches the bytes SelectedColor returns. Assigning SelectedColor moves the sliders,
 * so the same chain refreshes that cache. Clicking a slot borders it and loads its color, the add
 * button writes the current color into the bordered slot, and CustomColors reads or writes the
 * slots as ARGB integers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.Ribbon;

namespace VelroRia.Controls
{
	
	public class ColorPicker : JanusForm
	{
		/// <summary>
		/// Holds the adorner created in InitializeComponent; Dispose releases it through this
		/// container.
		/// </summary>
		private IContainer                components = null as IContainer;
		private OfficeFormAdorner         officeFormAdorner1;
		private UIGroupBox                uiGroupBox1;
		private UIButton                  btnOK;
		private UIButton                  btnCancel;
		private UITrackBar                uiHueTrackBar;
		private Janus.Windows.GridEX.EditControls.MaskedEditBox  txtHueText;
		private Janus.Windows.GridEX.EditControls.MaskedEditBox  txtSaturationText;
		private Janus.Windows.GridEX.EditControls.MaskedEditBox  txtLuminanceText;
		private UITrackBar                uiSaturationTrackBar;
		private UITrackBar                uiLuminanceTrackBar;
		private Label                     lblHue;
		/// <summary>
		/// The three strip bitmaps are 360 rows tall, one row per step of the drawing loops.
		/// GenerateImages draws over the same bitmaps on every redraw instead of creating new ones.
		/// </summary>
		private Bitmap                    hue;
		private Bitmap                    saturation;
		private Bitmap                    luminance;
		private Bitmap                    RGB;
		private PictureBox                huePicBox;
		private PictureBox                picBoxSaturation;
		private Label                     lblSaturation;
		private PictureBox                picBoxLuminance;
		private Label                     lblLuminance;
		private Label                     lblSelectedColor;
		private Label                     lblRed;
		private Label                     lblGreen;
		private Label                     lblBlue;
		/// <summary>
		/// GenerateImages fills these cached bytes. The constructor's redraws set them before the
		/// form can be shown, so SelectedColor does not report their starting zeros after
		/// construction.
		/// </summary>
		private byte                      red   = 0;
		private byte                      green = 0;
		private byte                      blue  = 0;
		private PictureBox picBoxRGB;
		private PictureBox picBoxCustomColor0;
		private Panel pnlCustomColor0;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel pnlCustomColor1;
		private PictureBox picBoxCustomColor1;
		private UIButton btnAddCustomColors;
		private Panel pnlCustomColor2;
		private PictureBox picBoxCustomColor2;
		private Panel pnlCustomColor3;
		private PictureBox picBoxCustomColor3;
		private Panel pnlCustomColor4;
		private PictureBox picBoxCustomColor4;
		private Panel pnlCustomColor5;
		private PictureBox picBoxCustomColor5;
		private TableLayoutPanel tableLayoutPanel2;
		private Janus.Windows.GridEX.EditControls.EditBox txtBlue;
		private Janus.Windows.GridEX.EditControls.EditBox txtGreen;
		private Janus.Windows.GridEX.EditControls.EditBox txtRed;
		private Label lblCustomColors;
		private Panel pnlCustomColor6;
		private PictureBox picBoxCustomColor6;
		private Panel pnlCustomColor7;
		private PictureBox picBoxCustomColor7;
		/// <summary>
		/// Order here, not grid position, sets each slot's index in CustomColors; slots 6 and 7 sit
		/// in the last grid column yet come last.
		/// </summary>
		private Collection<Panel> pnlCustomColorS = new System.Collections.ObjectModel.Collection<Panel>();
		/// <summary>
		/// Starting slider positions, so the dialog opens at hue 180, saturation 50 and luminance
		/// 50 unless SelectedColor is assigned afterward.
		/// </summary>
		private int     initialHue = 180;
		private int     initialSat = 50;
		private int     initialLum = 50;

		public ColorPicker()
		{
			InitializeComponent();
			pnlCustomColorS.Add(pnlCustomColor0);
			pnlCustomColorS.Add(pnlCustomColor1);
			pnlCustomColorS.Add(pnlCustomColor2);
			pnlCustomColorS.Add(pnlCustomColor3);
			pnlCustomColorS.Add(pnlCustomColor4);
			pnlCustomColorS.Add(pnlCustomColor5);
			pnlCustomColorS.Add(pnlCustomColor6);
			pnlCustomColorS.Add(pnlCustomColor7);
			// Each strip is 360 pixels tall, matching the 360-pixel height of its picture box in
			// InitializeComponent.
			hue                        = new Bitmap(huePicBox.Height, 360, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			saturation                 = new Bitmap(picBoxSaturation.Width, 360, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			luminance                  = new Bitmap(picBoxLuminance.Width, 360, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			RGB                        = new Bitmap(picBoxRGB.Width, picBoxRGB.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			// The bitmaps above must exist before these assignments, since each one raises
			// ValueChanged, which rewrites a number box and calls GenerateImages.
			uiHueTrackBar.Value        = initialHue;
			uiSaturationTrackBar.Value = initialSat;
			uiLuminanceTrackBar.Value  = initialLum;
			Graphics _huGraph          = Graphics.FromImage(hue);

			for (int i = 0; i < 360; i++) {
				// Saturation stays at 1 and luminance at 0.5, so only the hue changes from row to
				// row.
				HSL _hsl = new HSL(i, 1, 0.5f);
				// Hue grows upward, from degree 0 at the bottom edge to 359 at the top.
				_huGraph.DrawLine(new Pen(_hsl.RGB), 0, 360 - i, huePicBox.Height, 360 - i);
			}

			huePicBox.Image = hue;
			// Draws the strips and swatch for the seeded slider values. It also covers the case
			// where an assignment above leaves a value unchanged and so raises no event.
			GenerateImages();
		}

		/// <summary>
		/// Redraws the saturation and luminance strips for the current hue, then the preview swatch
		/// and the RGB fields. The hue strip depends on no slider, so only the constructor draws
		/// it.
		/// </summary>
		private void GenerateImages()
		{
			Graphics _satGraph = Graphics.FromImage(saturation);
			// The hue slider runs from 0 to 360, so its value goes to HSL unscaled as degrees.
			float    _hue      = (float) uiHueTrackBar.Value;

			for (int i = 0; i < 360; i++) {
				// Saturation runs from 1 at the top row down to 1/360 at the bottom; row 180 gives
				// (360 - 180) / 360 = 0.5. The luminance strip below uses the same layout.
				HSL _hsl = new HSL(_hue, (360 - i) / 360.0f, 0.5f);
				_satGraph.DrawLine(new Pen(_hsl.RGB), 0, i, picBoxSaturation.Width, i);
			}

			picBoxSaturation.Image = saturation;
			Graphics _lumGraph     = Graphics.FromImage(luminance);
			// The slider range 0..100 maps to 0..1, e.g. 50 becomes 0.5.
			float    _sat          = uiSaturationTrackBar.Value / 100.0f;

			for (int i = 0; i < 360; i++) {
				// Uses the current hue and saturation sliders, so this strip has to be redrawn
				// whenever either of them moves.
				HSL _hsl = new HSL(_hue, _sat, (360 - i) / 360.0f);
				_lumGraph.DrawLine(new Pen(_hsl.RGB), 0, i, picBoxLuminance.Width, i);
			}

			picBoxLuminance.Image   = luminance;
			Graphics _selColGraph   = Graphics.FromImage(RGB);
			float    _lum           = uiLuminanceTrackBar.Value / 100.0f;
			// The swatch color combines all three sliders. For example, sliders at 180, 50 and 50
			// pass HSL(180, 0.5, 0.5).
			Color    _selCol        = new HSL(_hue, _sat, _lum).RGB;
			_selColGraph.FillRectangle(new SolidBrush(_selCol), 0, 0, picBoxRGB.Width, picBoxRGB.Height);
			picBoxRGB.Image = RGB;

			//Updating Values
			txtRed.Text      = (_selCol.R).ToString();
			txtGreen.Text    = (_selCol.G).ToString();
			txtBlue.Text     = (_selCol.B).ToString();
			// These cached bytes back the SelectedColor getter, so it matches the last preview
			// drawn.
			red              = _selCol.R;
			green            = _selCol.G;
			blue             = _selCol.B;
		}

		//Detecting changes in label Hue value and relating it to the slider
		private void txtHueText_TextChanged(object sender, EventArgs e)
		{
			// TextChange clamps to 360, the hue slider's Maximum, so this assignment always
			// receives a legal position.
			uiHueTrackBar.Value = TextChange(sender, 360);
			GenerateImages();
		}

		//Detecting changes in label Saturation value and relating it to the slider
		private void txtSaturationText_TextChanged(object sender, EventArgs e)
		{
			// The limit of 100 matches the Maximum set for this slider in InitializeComponent.
			uiSaturationTrackBar.Value = TextChange(sender, 100);
			GenerateImages();
		}

		//Detecting changes in label Luminance value and relating it to the slider
		private void txtLuminanceText_TextChanged(object sender, EventArgs e)
		{
			uiLuminanceTrackBar.Value = TextChange(sender, 100);
			GenerateImages();
		}

		/// <summary>
		/// Clamps the box's number to 0..maxValue; a sender that is not a MaskedEditBox yields 0.
		/// </summary>
		private int TextChange(object sender, int maxValue)
		{
			Janus.Windows.GridEX.EditControls.MaskedEditBox txt = sender as Janus.Windows.GridEX.EditControls.MaskedEditBox;

			if (txt == null) return 0;
			// PromptChar is a space, so unfilled mask positions show up as spaces. For example, "4
			// " is reduced to "4" before parsing.
			string _strValue = txt.Text.Replace(" ", "");

			if (_strValue.Length == 0)
				_strValue = "0";
			// The "###" mask also lets sign characters through; text that does not parse counts as
			// 0, as does an empty box.
			int _value;
			if (!int.TryParse(_strValue, out _value))
				_value = 0;

			// Writing the clamped text raises TextChanged again with an in-range value; typing 500
			// in the hue box ends as 360.
			if (_value < 0) {
				txt.Text = "0";
				_value   = 0;
			} else if (_value > maxValue) {
				txt.Text = maxValue.ToString();
				_value   = maxValue;
			}
			return _value;
		}

		public Color SelectedColor
		{
			get
			{
				// This overload sets alpha to 255, so the result is always opaque.
				return Color.FromArgb(red, green, blue);
			}

			set
			{
				// Each of the three slider writes below can trigger a redraw, and the last one
				// leaves red, green and blue matching the truncated slider values.
				HSL _hsl = HSL.FromRGB(value);
				// Values are truncated, e.g. saturation 0.456 becomes 45, so the getter returns
				// the color rebuilt from the sliders, which can differ from the one assigned.
				uiHueTrackBar.Value        = (int)_hsl.Hue;
				uiSaturationTrackBar.Value = (int)(_hsl.Saturation * 100.0f);
				uiLuminanceTrackBar.Value  = (int)(_hsl.Luminance * 100.0f);
			}
		}

		#region Trackbar scrolling change the number text

		/// <summary>
		/// A slider move redraws at least twice: once through the number box's TextChanged handler,
		/// which writes the same value back to the slider, and once here.
		/// </summary>
		private void uiHueTrackBar_ValueChanged(object sender, EventArgs e)
		{
			txtHueText.Text = uiHueTrackBar.Value.ToString();
			GenerateImages();
		}

		private void uiSatTrackBar_ValueChanged(object sender, EventArgs e)
		{
			txtSaturationText.Text = uiSaturationTrackBar.Value.ToString();
			GenerateImages();
		}

		private void uiLumTrackBar_ValueChanged(object sender, EventArgs e)
		{
			txtLuminanceText.Text = uiLuminanceTrackBar.Value.ToString();
			GenerateImages();
		}
		#endregion

		/// <summary>
		/// Marks the clicked slot's panel with a border, enables the add button and loads that
		/// slot's color into the sliders.
		/// </summary>
		private void picBoxCustomColor_Click(object sender, EventArgs e)
		{
			// Clears every slot's border first, so at most one slot is marked when this handler
			// ends.
			ResetPnlBorderStyles();
			PictureBox _img = sender as PictureBox;

			if (_img != null) {
				// Each picture box fills its own panel, so its Parent is the slot. IndexOf gives
				// -1 for a parent that is not in the slot list.
				int _selectedIndex = pnlCustomColorS.IndexOf((Panel) _img.Parent);
				if (_selectedIndex > -1) {
					Panel _pnl = pnlCustomColorS[_selectedIndex];
					_pnl.BorderStyle = BorderStyle.FixedSingle;
					foreach (Control _ctrl in _pnl.Controls) {
						// The check compares exact types, so a control derived from PictureBox
						// would not be treated as the swatch.
						if (_ctrl.GetType() == typeof(PictureBox)) {
							// Loading goes through the HSL setter, so the loaded color can come
							// back slightly different from the slot's color.
							SelectedColor = _ctrl.BackColor;
							break;
						}
					}
				}
			}
		}

		private void ResetPnlBorderStyles()
		{
			// InitializeComponent starts this button disabled, and this is the only line that
			// enables it. A slot must therefore be clicked before the button can be used.
			btnAddCustomColors.Enabled = true;
			foreach (Panel panel in pnlCustomColorS) {
				panel.BorderStyle = BorderStyle.None;
			}
		}

		/// <summary>
		/// Overwrites the first bordered slot with the current color; with no slot selected nothing
		/// changes.
		/// </summary>
		private void btnAddCustomColors_Click(object sender, EventArgs e)
		{
			// The FixedSingle border set by the click handler is the only record of which slot is
			// selected.
			foreach (Panel _pnl in pnlCustomColorS) {
				if (_pnl.BorderStyle == BorderStyle.FixedSingle) {
					foreach (Control _ctrl in _pnl.Controls) {
						if (_ctrl.GetType() == typeof(PictureBox)) {
							// Stores the slider-derived cached color, which may differ from a
							// color that was assigned through SelectedColor.
							_ctrl.BackColor = SelectedColor;
							return;
						}
					}
				}
			}
		}

		public int[] CustomColors
		{
			get
			{
				// Always one ARGB entry per slot, eight in all, in slot order.
				int[] _customColorArray = new int[pnlCustomColorS.Count];
				for (int i = 0; i < pnlCustomColorS.Count; i++) {
					foreach (Control _ctrl in pnlCustomColorS[i].Controls) {
						if (_ctrl.GetType() == typeof(PictureBox)) {
							// ToArgb includes alpha. The designer starts every slot white.
							_customColorArray[i] = _ctrl.BackColor.ToArgb();
							break;
						}
					}
				}
				return _customColorArray;
			}
			set
			{
				// Null is ignored, entries past the eighth are dropped, and a shorter array leaves
				// the remaining slots unchanged.
				if (value != null) {
					for (int i = 0; i < value.Length; i++) {
						if (i >= pnlCustomColorS.Count) break;
						foreach (Control _ctrl in pnlCustomColorS[i].Controls) {
							if (_ctrl.GetType() == typeof(PictureBox)) {
								// FromArgb(int) takes alpha from the top byte, so an entry whose
								// top byte is zero makes a transparent slot.
								_ctrl.BackColor = Color.FromArgb(value[i]);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Releases the designer container, which holds the adorner, then lets the base form
		/// dispose its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{ if (disposing && (components != null)) components.Dispose(); base.Dispose(disposing); }

		#region Proper CS formatting
		/// <summary>
		/// Builds the layout and connects the TextChanged, ValueChanged and Click handlers the rest
		/// of the class depends on. It sets the slider Maximums to 360, 100 and 100, which
		/// TextChange's limits match, and gives each number box a "###" mask. It places custom
		/// slots 6 and 7 in the fourth grid column. OK and Cancel close the dialog with their
		/// DialogResult and double as the Accept and Cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			components             = new System.ComponentModel.Container();
			lblHue                 = new System.Windows.Forms.Label();
			txtHueText             = new Janus.Windows.GridEX.EditControls.MaskedEditBox();
			huePicBox              = new System.Windows.Forms.PictureBox();
			picBoxSaturation       = new System.Windows.Forms.PictureBox();
			txtSaturationText      = new Janus.Windows.GridEX.EditControls.MaskedEditBox();
			lblSaturation          = new System.Windows.Forms.Label();
			picBoxLuminance        = new System.Windows.Forms.PictureBox();
			txtLuminanceText       = new Janus.Windows.GridEX.EditControls.MaskedEditBox();
			lblLuminance           = new System.Windows.Forms.Label();
			picBoxRGB              = new System.Windows.Forms.PictureBox();
			lblSelectedColor       = new System.Windows.Forms.Label();
			lblRed                 = new System.Windows.Forms.Label();
			lblGreen               = new System.Windows.Forms.Label();
			lblBlue                = new System.Windows.Forms.Label();
			btnOK                  = new Janus.Windows.EditControls.UIButton();
			btnCancel              = new Janus.Windows.EditControls.UIButton();
			officeFormAdorner1     = new Janus.Windows.Ribbon.OfficeFormAdorner(this.components);
			uiGroupBox1            = new Janus.Windows.EditControls.UIGroupBox();
			lblCustomColors        = new System.Windows.Forms.Label();
			tableLayoutPanel2      = new System.Windows.Forms.TableLayoutPanel();
			txtBlue                = new Janus.Windows.GridEX.EditControls.EditBox();
			txtRed                 = new Janus.Windows.GridEX.EditControls.EditBox();
			txtGreen               = new Janus.Windows.GridEX.EditControls.EditBox();
			btnAddCustomColors     = new Janus.Windows.EditControls.UIButton();
			tableLayoutPanel1      = new System.Windows.Forms.TableLayoutPanel();
			pnlCustomColor0        = new System.Windows.Forms.Panel();
			picBoxCustomColor0     = new System.Windows.Forms.PictureBox();
			pnlCustomColor1        = new System.Windows.Forms.Panel();
			picBoxCustomColor1     = new System.Windows.Forms.PictureBox();
			pnlCustomColor2        = new System.Windows.Forms.Panel();
			picBoxCustomColor2     = new System.Windows.Forms.PictureBox();
			pnlCustomColor3        = new System.Windows.Forms.Panel();
			picBoxCustomColor3     = new System.Windows.Forms.PictureBox();
			pnlCustomColor4        = new System.Windows.Forms.Panel();
			picBoxCustomColor4     = new System.Windows.Forms.PictureBox();
			pnlCustomColor5        = new System.Windows.Forms.Panel();
			picBoxCustomColor5     = new System.Windows.Forms.PictureBox();
			pnlCustomColor6        = new System.Windows.Forms.Panel();
			picBoxCustomColor6     = new System.Windows.Forms.PictureBox();
			pnlCustomColor7        = new System.Windows.Forms.Panel();
			picBoxCustomColor7     = new System.Windows.Forms.PictureBox();
			uiLuminanceTrackBar    = new Janus.Windows.EditControls.UITrackBar();
			uiSaturationTrackBar   = new Janus.Windows.EditControls.UITrackBar();
			uiHueTrackBar          = new Janus.Windows.EditControls.UITrackBar();
			((System.ComponentModel.ISupportInitialize)(this.huePicBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBoxSaturation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBoxLuminance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picBoxRGB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.officeFormAdorner1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).BeginInit();
			this.uiGroupBox1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.pnlCustomColor0.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor0)).BeginInit();
			this.pnlCustomColor1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor1)).BeginInit();
			this.pnlCustomColor2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor2)).BeginInit();
			this.pnlCustomColor3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor3)).BeginInit();
			this.pnlCustomColor4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor4)).BeginInit();
			this.pnlCustomColor5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor5)).BeginInit();
			this.pnlCustomColor6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor6)).BeginInit();
			this.pnlCustomColor7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor7)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHue
			// 
			this.lblHue.BackColor = System.Drawing.Color.Transparent;
			this.lblHue.Location = new System.Drawing.Point(221, 386);
			this.lblHue.Name = "lblHue";
			this.lblHue.Size = new System.Drawing.Size(32, 23);
			this.lblHue.TabIndex = 2;
			this.lblHue.Text = "Hue: ";
			this.lblHue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtHueText
			// 
			this.txtHueText.IncludeLiterals = false;
			this.txtHueText.Location = new System.Drawing.Point(254, 389);
			this.txtHueText.Mask = "###";
			this.txtHueText.Name = "txtHueText";
			this.txtHueText.PromptChar = ' ';
			this.txtHueText.Size = new System.Drawing.Size(25, 20);
			this.txtHueText.TabIndex = 3;
			this.txtHueText.Text = "0";
			this.txtHueText.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.txtHueText.TextChanged += new System.EventHandler(this.txtHueText_TextChanged);
			// 
			// huePicBox
			// 
			this.huePicBox.BackColor = System.Drawing.SystemColors.Control;
			this.huePicBox.Location = new System.Drawing.Point(248, 9);
			this.huePicBox.Name = "huePicBox";
			this.huePicBox.Size = new System.Drawing.Size(56, 360);
			this.huePicBox.TabIndex = 4;
			this.huePicBox.TabStop = false;
			// 
			// picBoxSaturation
			// 
			this.picBoxSaturation.Location = new System.Drawing.Point(381, 9);
			this.picBoxSaturation.Name = "picBoxSaturation";
			this.picBoxSaturation.Size = new System.Drawing.Size(56, 360);
			this.picBoxSaturation.TabIndex = 8;
			this.picBoxSaturation.TabStop = false;
			// 
			// txtSaturationText
			// 
			this.txtSaturationText.IncludeLiterals = false;
			this.txtSaturationText.Location = new System.Drawing.Point(404, 389);
			this.txtSaturationText.Mask = "###";
			this.txtSaturationText.Name = "txtSaturationText";
			this.txtSaturationText.PromptChar = ' ';
			this.txtSaturationText.Size = new System.Drawing.Size(25, 20);
			this.txtSaturationText.TabIndex = 5;
			this.txtSaturationText.Text = "0";
			this.txtSaturationText.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.txtSaturationText.TextChanged += new System.EventHandler(this.txtSaturationText_TextChanged);
			// 
			// lblSaturation
			// 
			this.lblSaturation.BackColor = System.Drawing.Color.Transparent;
			this.lblSaturation.Location = new System.Drawing.Point(345, 386);
			this.lblSaturation.Margin = new System.Windows.Forms.Padding(0);
			this.lblSaturation.Name = "lblSaturation";
			this.lblSaturation.Size = new System.Drawing.Size(58, 23);
			this.lblSaturation.TabIndex = 4;
			this.lblSaturation.Text = "Saturation: ";
			this.lblSaturation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picBoxLuminance
			// 
			this.picBoxLuminance.Location = new System.Drawing.Point(510, 9);
			this.picBoxLuminance.Name = "picBoxLuminance";
			this.picBoxLuminance.Size = new System.Drawing.Size(56, 360);
			this.picBoxLuminance.TabIndex = 12;
			this.picBoxLuminance.TabStop = false;
			// 
			// txtLuminanceText
			// 
			this.txtLuminanceText.IncludeLiterals = false;
			this.txtLuminanceText.Location = new System.Drawing.Point(535, 389);
			this.txtLuminanceText.Mask = "###";
			this.txtLuminanceText.Name = "txtLuminanceText";
			this.txtLuminanceText.PromptChar = ' ';
			this.txtLuminanceText.Size = new System.Drawing.Size(25, 20);
			this.txtLuminanceText.TabIndex = 7;
			this.txtLuminanceText.Text = "0";
			this.txtLuminanceText.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			this.txtLuminanceText.TextChanged += new System.EventHandler(this.txtLuminanceText_TextChanged);
			// 
			// lblLuminance
			// 
			this.lblLuminance.BackColor = System.Drawing.Color.Transparent;
			this.lblLuminance.Location = new System.Drawing.Point(471, 386);
			this.lblLuminance.Name = "lblLuminance";
			this.lblLuminance.Size = new System.Drawing.Size(64, 23);
			this.lblLuminance.TabIndex = 6;
			this.lblLuminance.Text = "Luminance: ";
			this.lblLuminance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// picBoxRGB
			// 
			this.picBoxRGB.Location = new System.Drawing.Point(9, 31);
			this.picBoxRGB.Name = "picBoxRGB";
			this.picBoxRGB.Size = new System.Drawing.Size(104, 112);
			this.picBoxRGB.TabIndex = 13;
			this.picBoxRGB.TabStop = false;
			// 
			// lblSelectedColor
			// 
			this.lblSelectedColor.BackColor = System.Drawing.Color.Transparent;
			this.lblSelectedColor.Location = new System.Drawing.Point(9, 5);
			this.lblSelectedColor.Name = "lblSelectedColor";
			this.lblSelectedColor.Size = new System.Drawing.Size(79, 23);
			this.lblSelectedColor.TabIndex = 14;
			this.lblSelectedColor.Text = "Selected Color";
			this.lblSelectedColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblRed
			// 
			this.lblRed.BackColor = System.Drawing.Color.Transparent;
			this.lblRed.Location = new System.Drawing.Point(3, 0);
			this.lblRed.Name = "lblRed";
			this.lblRed.Size = new System.Drawing.Size(32, 23);
			this.lblRed.TabIndex = 15;
			this.lblRed.Text = "Red: ";
			this.lblRed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblGreen
			// 
			this.lblGreen.BackColor = System.Drawing.Color.Transparent;
			this.lblGreen.Location = new System.Drawing.Point(3, 26);
			this.lblGreen.Name = "lblGreen";
			this.lblGreen.Size = new System.Drawing.Size(39, 23);
			this.lblGreen.TabIndex = 16;
			this.lblGreen.Text = "Green: ";
			this.lblGreen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblBlue
			// 
			this.lblBlue.BackColor = System.Drawing.Color.Transparent;
			this.lblBlue.Location = new System.Drawing.Point(3, 52);
			this.lblBlue.Name = "lblBlue";
			this.lblBlue.Size = new System.Drawing.Size(32, 23);
			this.lblBlue.TabIndex = 17;
			this.lblBlue.Text = "Blue:";
			this.lblBlue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(424, 431);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(505, 431);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
			// 
			// officeFormAdorner1
			// 
			this.officeFormAdorner1.Form = this;
			this.officeFormAdorner1.Office2007CustomColor = System.Drawing.Color.Empty;
			// 
			// uiGroupBox1
			// 
			this.uiGroupBox1.BackgroundStyle = Janus.Windows.EditControls.BackgroundStyle.Panel;
			this.uiGroupBox1.Controls.Add(this.lblCustomColors);
			this.uiGroupBox1.Controls.Add(this.tableLayoutPanel2);
			this.uiGroupBox1.Controls.Add(this.btnAddCustomColors);
			this.uiGroupBox1.Controls.Add(this.tableLayoutPanel1);
			this.uiGroupBox1.Controls.Add(this.uiLuminanceTrackBar);
			this.uiGroupBox1.Controls.Add(this.uiSaturationTrackBar);
			this.uiGroupBox1.Controls.Add(this.uiHueTrackBar);
			this.uiGroupBox1.Controls.Add(this.lblHue);
			this.uiGroupBox1.Controls.Add(this.txtHueText);
			this.uiGroupBox1.Controls.Add(this.huePicBox);
			this.uiGroupBox1.Controls.Add(this.lblSaturation);
			this.uiGroupBox1.Controls.Add(this.txtSaturationText);
			this.uiGroupBox1.Controls.Add(this.picBoxSaturation);
			this.uiGroupBox1.Controls.Add(this.lblLuminance);
			this.uiGroupBox1.Controls.Add(this.txtLuminanceText);
			this.uiGroupBox1.Controls.Add(this.picBoxLuminance);
			this.uiGroupBox1.Controls.Add(this.picBoxRGB);
			this.uiGroupBox1.Controls.Add(this.lblSelectedColor);
			this.uiGroupBox1.Controls.Add(this.btnOK);
			this.uiGroupBox1.Controls.Add(this.btnCancel);
			this.uiGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiGroupBox1.FrameStyle = Janus.Windows.EditControls.FrameStyle.None;
			this.uiGroupBox1.Location = new System.Drawing.Point(0, 0);
			this.uiGroupBox1.Name = "uiGroupBox1";
			this.uiGroupBox1.Size = new System.Drawing.Size(592, 466);
			this.uiGroupBox1.TabIndex = 20;
			this.uiGroupBox1.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.VS2005;
			// 
			// lblCustomColors
			// 
			this.lblCustomColors.AutoSize = true;
			this.lblCustomColors.BackColor = System.Drawing.Color.Transparent;
			this.lblCustomColors.Location = new System.Drawing.Point(8, 264);
			this.lblCustomColors.Name = "lblCustomColors";
			this.lblCustomColors.Size = new System.Drawing.Size(74, 13);
			this.lblCustomColors.TabIndex = 29;
			this.lblCustomColors.Text = "Custom Colors";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.Controls.Add(this.lblRed, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.txtBlue, 1, 2);
			this.tableLayoutPanel2.Controls.Add(this.txtRed, 1, 0);
			this.tableLayoutPanel2.Controls.Add(this.txtGreen, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.lblGreen, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.lblBlue, 0, 2);
			this.tableLayoutPanel2.Location = new System.Drawing.Point(9, 149);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 3;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(89, 82);
			this.tableLayoutPanel2.TabIndex = 28;
			// 
			// txtBlue
			// 
			this.txtBlue.ButtonEnabled = false;
			this.txtBlue.Enabled = false;
			this.txtBlue.Location = new System.Drawing.Point(48, 55);
			this.txtBlue.Name = "txtBlue";
			this.txtBlue.Size = new System.Drawing.Size(25, 20);
			this.txtBlue.TabIndex = 27;
			this.txtBlue.TabStop = false;
			this.txtBlue.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			// 
			// txtRed
			// 
			this.txtRed.Enabled = false;
			this.txtRed.Location = new System.Drawing.Point(48, 3);
			this.txtRed.Name = "txtRed";
			this.txtRed.Size = new System.Drawing.Size(25, 20);
			this.txtRed.TabIndex = 27;
			this.txtRed.TabStop = false;
			this.txtRed.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			// 
			// txtGreen
			// 
			this.txtGreen.ButtonEnabled = false;
			this.txtGreen.Enabled = false;
			this.txtGreen.Location = new System.Drawing.Point(48, 29);
			this.txtGreen.Name = "txtGreen";
			this.txtGreen.Size = new System.Drawing.Size(25, 20);
			this.txtGreen.TabIndex = 27;
			this.txtGreen.TabStop = false;
			this.txtGreen.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
			// 
			// btnAddCustomColors
			// 
			this.btnAddCustomColors.Enabled = false;
			this.btnAddCustomColors.Location = new System.Drawing.Point(9, 353);
			this.btnAddCustomColors.Name = "btnAddCustomColors";
			this.btnAddCustomColors.Size = new System.Drawing.Size(103, 23);
			this.btnAddCustomColors.TabIndex = 26;
			this.btnAddCustomColors.Text = "Add Custom Colors";
			this.btnAddCustomColors.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
			this.btnAddCustomColors.Click += new System.EventHandler(this.btnAddCustomColors_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel1.ColumnCount = 4;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor0, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor2, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor3, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor4, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor5, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor6, 3, 0);
			this.tableLayoutPanel1.Controls.Add(this.pnlCustomColor7, 3, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(9, 284);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(112, 58);
			this.tableLayoutPanel1.TabIndex = 25;
			// 
			// pnlCustomColor0
			// 
			this.pnlCustomColor0.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor0.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor0.Controls.Add(this.picBoxCustomColor0);
			this.pnlCustomColor0.Location = new System.Drawing.Point(3, 3);
			this.pnlCustomColor0.Name = "pnlCustomColor0";
			this.pnlCustomColor0.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor0.TabIndex = 24;
			// 
			// picBoxCustomColor0
			// 
			this.picBoxCustomColor0.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor0.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor0.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor0.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor0.Name = "picBoxCustomColor0";
			this.picBoxCustomColor0.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor0.TabIndex = 23;
			this.picBoxCustomColor0.TabStop = false;
			this.picBoxCustomColor0.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor1
			// 
			this.pnlCustomColor1.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor1.Controls.Add(this.picBoxCustomColor1);
			this.pnlCustomColor1.Location = new System.Drawing.Point(29, 3);
			this.pnlCustomColor1.Name = "pnlCustomColor1";
			this.pnlCustomColor1.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor1.TabIndex = 26;
			// 
			// picBoxCustomColor1
			// 
			this.picBoxCustomColor1.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor1.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor1.Name = "picBoxCustomColor1";
			this.picBoxCustomColor1.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor1.TabIndex = 23;
			this.picBoxCustomColor1.TabStop = false;
			this.picBoxCustomColor1.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor2
			// 
			this.pnlCustomColor2.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor2.Controls.Add(this.picBoxCustomColor2);
			this.pnlCustomColor2.Location = new System.Drawing.Point(55, 3);
			this.pnlCustomColor2.Name = "pnlCustomColor2";
			this.pnlCustomColor2.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor2.TabIndex = 27;
			// 
			// picBoxCustomColor2
			// 
			this.picBoxCustomColor2.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor2.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor2.Name = "picBoxCustomColor2";
			this.picBoxCustomColor2.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor2.TabIndex = 23;
			this.picBoxCustomColor2.TabStop = false;
			this.picBoxCustomColor2.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor3
			// 
			this.pnlCustomColor3.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor3.Controls.Add(this.picBoxCustomColor3);
			this.pnlCustomColor3.Location = new System.Drawing.Point(3, 29);
			this.pnlCustomColor3.Name = "pnlCustomColor3";
			this.pnlCustomColor3.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor3.TabIndex = 27;
			// 
			// picBoxCustomColor3
			// 
			this.picBoxCustomColor3.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor3.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor3.Name = "picBoxCustomColor3";
			this.picBoxCustomColor3.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor3.TabIndex = 23;
			this.picBoxCustomColor3.TabStop = false;
			this.picBoxCustomColor3.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor4
			// 
			this.pnlCustomColor4.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor4.Controls.Add(this.picBoxCustomColor4);
			this.pnlCustomColor4.Location = new System.Drawing.Point(29, 29);
			this.pnlCustomColor4.Name = "pnlCustomColor4";
			this.pnlCustomColor4.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor4.TabIndex = 27;
			// 
			// picBoxCustomColor4
			// 
			this.picBoxCustomColor4.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor4.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor4.Name = "picBoxCustomColor4";
			this.picBoxCustomColor4.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor4.TabIndex = 23;
			this.picBoxCustomColor4.TabStop = false;
			this.picBoxCustomColor4.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor5
			// 
			this.pnlCustomColor5.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor5.Controls.Add(this.picBoxCustomColor5);
			this.pnlCustomColor5.Location = new System.Drawing.Point(55, 29);
			this.pnlCustomColor5.Name = "pnlCustomColor5";
			this.pnlCustomColor5.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor5.TabIndex = 27;
			// 
			// picBoxCustomColor5
			// 
			this.picBoxCustomColor5.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor5.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor5.Name = "picBoxCustomColor5";
			this.picBoxCustomColor5.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor5.TabIndex = 23;
			this.picBoxCustomColor5.TabStop = false;
			this.picBoxCustomColor5.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor6
			// 
			this.pnlCustomColor6.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor6.Controls.Add(this.picBoxCustomColor6);
			this.pnlCustomColor6.Location = new System.Drawing.Point(81, 3);
			this.pnlCustomColor6.Name = "pnlCustomColor6";
			this.pnlCustomColor6.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor6.TabIndex = 27;
			// 
			// picBoxCustomColor6
			// 
			this.picBoxCustomColor6.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor6.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor6.Name = "picBoxCustomColor6";
			this.picBoxCustomColor6.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor6.TabIndex = 23;
			this.picBoxCustomColor6.TabStop = false;
			this.picBoxCustomColor6.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// pnlCustomColor7
			// 
			this.pnlCustomColor7.BackColor = System.Drawing.Color.Transparent;
			this.pnlCustomColor7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlCustomColor7.Controls.Add(this.picBoxCustomColor7);
			this.pnlCustomColor7.Location = new System.Drawing.Point(81, 29);
			this.pnlCustomColor7.Name = "pnlCustomColor7";
			this.pnlCustomColor7.Size = new System.Drawing.Size(20, 20);
			this.pnlCustomColor7.TabIndex = 27;
			// 
			// picBoxCustomColor7
			// 
			this.picBoxCustomColor7.BackColor = System.Drawing.Color.White;
			this.picBoxCustomColor7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.picBoxCustomColor7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.picBoxCustomColor7.Location = new System.Drawing.Point(0, 0);
			this.picBoxCustomColor7.Name = "picBoxCustomColor7";
			this.picBoxCustomColor7.Size = new System.Drawing.Size(20, 20);
			this.picBoxCustomColor7.TabIndex = 23;
			this.picBoxCustomColor7.TabStop = false;
			this.picBoxCustomColor7.Click += new System.EventHandler(this.picBoxCustomColor_Click);
			// 
			// uiLuminanceTrackBar
			// 
			this.uiLuminanceTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.uiLuminanceTrackBar.Location = new System.Drawing.Point(461, 1);
			this.uiLuminanceTrackBar.Maximum = 100;
			this.uiLuminanceTrackBar.Name = "uiLuminanceTrackBar";
			this.uiLuminanceTrackBar.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.uiLuminanceTrackBar.ShowFocusRectangle = false;
			this.uiLuminanceTrackBar.Size = new System.Drawing.Size(29, 376);
			this.uiLuminanceTrackBar.TabIndex = 22;
			this.uiLuminanceTrackBar.TabStop = false;
			this.uiLuminanceTrackBar.ThumbColor = System.Drawing.SystemColors.Control;
			this.uiLuminanceTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.uiLuminanceTrackBar.ValueChanged += new System.EventHandler(this.uiLumTrackBar_ValueChanged);
			// 
			// uiSaturationTrackBar
			// 
			this.uiSaturationTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.uiSaturationTrackBar.Location = new System.Drawing.Point(334, 1);
			this.uiSaturationTrackBar.Maximum = 100;
			this.uiSaturationTrackBar.Name = "uiSaturationTrackBar";
			this.uiSaturationTrackBar.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.uiSaturationTrackBar.ShowFocusRectangle = false;
			this.uiSaturationTrackBar.Size = new System.Drawing.Size(29, 376);
			this.uiSaturationTrackBar.TabIndex = 21;
			this.uiSaturationTrackBar.TabStop = false;
			this.uiSaturationTrackBar.ThumbColor = System.Drawing.SystemColors.Control;
			this.uiSaturationTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.uiSaturationTrackBar.ValueChanged += new System.EventHandler(this.uiSatTrackBar_ValueChanged);
			// 
			// uiHueTrackBar
			// 
			this.uiHueTrackBar.BackColor = System.Drawing.Color.Transparent;
			this.uiHueTrackBar.Location = new System.Drawing.Point(209, 1);
			this.uiHueTrackBar.Margin = new System.Windows.Forms.Padding(0);
			this.uiHueTrackBar.Maximum = 360;
			this.uiHueTrackBar.Name = "uiHueTrackBar";
			this.uiHueTrackBar.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.uiHueTrackBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.uiHueTrackBar.ShowFocusRectangle = false;
			this.uiHueTrackBar.Size = new System.Drawing.Size(29, 376);
			this.uiHueTrackBar.TabIndex = 20;
			this.uiHueTrackBar.TabStop = false;
			this.uiHueTrackBar.ThumbColor = System.Drawing.SystemColors.Control;
			this.uiHueTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.uiHueTrackBar.ValueChanged += new System.EventHandler(this.uiHueTrackBar_ValueChanged);
			// 
			// ColorPicker
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(592, 466);
			this.Controls.Add(this.uiGroupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(600, 500);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(600, 480);
			this.Name = "ColorPicker";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ColorPicker";
			((System.ComponentModel.ISupportInitialize)(this.huePicBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBoxSaturation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBoxLuminance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picBoxRGB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.officeFormAdorner1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.uiGroupBox1)).EndInit();
			this.uiGroupBox1.ResumeLayout(false);
			this.uiGroupBox1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.pnlCustomColor0.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor0)).EndInit();
			this.pnlCustomColor1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor1)).EndInit();
			this.pnlCustomColor2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor2)).EndInit();
			this.pnlCustomColor3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor3)).EndInit();
			this.pnlCustomColor4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor4)).EndInit();
			this.pnlCustomColor5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor5)).EndInit();
			this.pnlCustomColor6.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor6)).EndInit();
			this.pnlCustomColor7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picBoxCustomColor7)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
