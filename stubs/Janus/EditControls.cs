// Stand-in for the Janus WinForms suite: Janus.Windows.EditControls on standard WinForms controls.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
    public enum ButtonStyle { Normal, Borderless }
    public enum ImageHorizontalAlignment { Default, Near, Center, Far }
    public enum ImageVerticalAlignment { Default, Top, Center, Bottom }
    public enum BackgroundStyle { Default, Panel, ExplorerBarBackground, ExplorerBarGroupBackground }
    public enum FrameStyle { Default, None }
    public enum TextAlignment { Near, Center, Far }
    public enum ComboStyle { Combo, DropDownList }
    public enum HoverMode { Default, Highlight }

    /// <summary>A push button; Button already is an IButtonControl (AcceptButton, PerformClick).</summary>
    public class UIButton : Button
    {
        /// <summary>
        /// These Janus properties are only stored in this stub, and the button is drawn as a plain
        /// WinForms Button. ButtonStyle.Borderless therefore still shows a border, unlike the Janus
        /// button.
        /// </summary>
        public Janus.Windows.UI.Appearance Appearance { get; set; }
        public ButtonStyle ButtonStyle { get; set; }
        public bool HighlightActiveButton { get; set; }
        public ImageHorizontalAlignment ImageHorizontalAlignment { get; set; }
        public ImageVerticalAlignment ImageVerticalAlignment { get; set; }
        public Size ImageSize { get; set; }
        public VisualStyle VisualStyle { get; set; }
    }

    public class UIRadioButton : RadioButton { }

    public class UICheckBox : CheckBox
    {
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public bool ShowFocusRectangle { get; set; }
    }

    public class UIProgressBar : ProgressBar
    {
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public VisualStyle VisualStyle { get; set; }
    }

    /// <summary>A group box; with FrameStyle None it draws no frame and no caption.</summary>
    public class UIGroupBox : GroupBox, ISupportInitialize
    {
        public BackgroundStyle BackgroundStyle { get; set; }
        public FrameStyle FrameStyle { get; set; }
        /// <summary>
        /// Image, BackgroundStyle and Office2007ColorScheme are only stored here and affect no
        /// drawing. The Janus group box draws its image beside the caption.
        /// </summary>
        public Image Image { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Janus.Windows.UI.Dock.PanelVisualStyle VisualStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (FrameStyle != FrameStyle.None) base.OnPaint(e);
        }
    }

    public class UITrackBar : TrackBar
    {
        public UITrackBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public bool ShowFocusRectangle { get; set; }
        /// <summary>
        /// ThumbColor and ShowFocusRectangle are only stored. TrackBar draws its own thumb, so in
        /// this stub the colour changes nothing, unlike the Janus track bar.
        /// </summary>
        public Color ThumbColor { get; set; }
    }

    public class UIComboBoxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }
        public override string ToString() { return Text; }
    }

    /// <summary>The items of a UIComboBox: each shown by its Text and standing for its Value.</summary>
    public class UIComboBoxItemCollection : IEnumerable
    {
        private readonly ComboBox.ObjectCollection items;
        internal UIComboBoxItemCollection(ComboBox.ObjectCollection items) { this.items = items; }

        public int Count { get { return items.Count; } }
        public UIComboBoxItem Add(object value) { return Add(Convert.ToString(value), value); }
        public UIComboBoxItem Add(string text, object value)
        {
            UIComboBoxItem item = new UIComboBoxItem { Text = text, Value = value };
            items.Add(item);
            return item;
        }
        public void Clear() { items.Clear(); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>A combo box of UIComboBoxItems (or of a DataSource's values).</summary>
    public class UIComboBox : ComboBox
    {
        public UIComboBox()
        {
            Items = new UIComboBoxItemCollection(base.Items);
            TextBox = new UIComboBoxTextBox(this);
        }

        public new UIComboBoxItemCollection Items { get; private set; }
        public UIComboBoxTextBox TextBox { get; private set; }
        public AutoScaleMode AutoScaleMode { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public HoverMode HoverMode { get; set; }
        public bool SelectInDataSource { get; set; }
        public VisualStyle VisualStyle { get; set; }

        public ComboStyle ComboStyle
        {
            get { return DropDownStyle == ComboBoxStyle.DropDownList ? ComboStyle.DropDownList : ComboStyle.Combo; }
            set { DropDownStyle = value == ComboStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public new UIComboBoxItem SelectedItem
        {
            get { return base.SelectedItem as UIComboBoxItem; }
            set { base.SelectedItem = value; }
        }

        /// <summary>The selected item's Value; setting a value no item holds keeps the selection.</summary>
        public new object SelectedValue
        {
            get { return ValueOf(base.SelectedItem); }
            set
            {
                for (int i = 0; i < base.Items.Count; i++)
                    if (IsItemValue(ValueOf(base.Items[i]), value)) { SelectedIndex = i; return; }
                if (value == null) SelectedIndex = -1;
            }
        }

        public event EventHandler SelectedItemChanged;
        public event CancelEventHandler DroppingDown;

        protected virtual bool IsItemValue(object itemValue, object value) { return Equals(itemValue, value); }

        /// <summary>Raised by ComboBox on every selection change, as SelectedValueChanged is.</summary>
        protected override void OnSelectedItemChanged(EventArgs e)
        {
            base.OnSelectedItemChanged(e);
            if (SelectedItemChanged != null) SelectedItemChanged(this, e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            if (DroppingDown != null) DroppingDown(this, args);
            if (args.Cancel) BeginInvoke(new MethodInvoker(() => DroppedDown = false));
            else base.OnDropDown(e);
        }

        private static object ValueOf(object item)
        {
            UIComboBoxItem uiItem = item as UIComboBoxItem;
            return uiItem != null ? uiItem.Value : item;
        }
    }

    /// <summary>The text part of a UIComboBox.</summary>
    public class UIComboBoxTextBox
    {
        private readonly ComboBox box;
        internal UIComboBoxTextBox(ComboBox box) { this.box = box; }

        public int SelectionStart { get { return box.SelectionStart; } set { box.SelectionStart = Math.Min(value, box.Text.Length); } }
        public int SelectionLength { get { return box.SelectionLength; } set { box.SelectionLength = Math.Min(value, box.Text.Length - box.SelectionStart); } }
    }

    /// <summary>A combo box of the installed font families; values are FontFamily objects.</summary>
    public class UIFontPicker : UIComboBox
    {
        public UIFontPicker()
        {
            foreach (FontFamily family in FontFamily.Families) Items.Add(family.Name, family);
        }

        protected override bool IsItemValue(object itemValue, object value)
        {
            return value is FontFamily && ((FontFamily)itemValue).Name == ((FontFamily)value).Name;
        }
    }

    public class UIColorEntry
    {
        public UIColorEntry(Color color, string colorName) { Color = color; ColorName = colorName; }
        public Color Color { get; set; }
        public string ColorName { get; set; }
    }

    public class UIColorEntryCollection : Collection<UIColorEntry>
    {
        private readonly Action changed;
        internal UIColorEntryCollection(Action changed) { this.changed = changed; }
        protected override void InsertItem(int index, UIColorEntry item) { base.InsertItem(index, item); changed(); }
        protected override void ClearItems() { base.ClearItems(); changed(); }
    }

    /// <summary>
    /// A palette: an Automatic button, a swatch per colour entry and a More Colors button.
    /// </summary>
    public class UIColorPicker : UserControl
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(2) };
        private readonly Button automatic = new Button { Text = "Automatic", BackColor = SystemColors.Control };
        private readonly Button moreColors = new Button { Text = "More Colors...", BackColor = SystemColors.Control };
        private Color selectedColor;

        public UIColorPicker()
        {
            automatic.Click += (s, e) => { SelectedColor = AutomaticColor; if (AutomaticButtonClick != null) AutomaticButtonClick(this, e); };
            moreColors.Click += (s, e) => { if (MoreColorsButtonClick != null) MoreColorsButtonClick(this, e); };
            ColorEntries = new UIColorEntryCollection(Arrange);
            foreach (Color c in new[] { Color.Black, Color.White, Color.Gray, Color.Silver, Color.Maroon, Color.Red, Color.Orange, Color.Yellow,
                Color.Olive, Color.Lime, Color.Green, Color.Teal, Color.Cyan, Color.Blue, Color.Navy, Color.Purple })
                ColorEntries.Add(new UIColorEntry(c, c.Name));
            Controls.Add(panel);
        }

        public UIColorEntryCollection ColorEntries { get; private set; }
        public string AutomaticButtonText { get { return automatic.Text; } set { automatic.Text = value; } }
        public string MoreColorsButtonText { get { return moreColors.Text; } set { moreColors.Text = value; } }
        public Color AutomaticColor { get; set; }
        public new Janus.Windows.UI.BorderStyle BorderStyle { get; set; }
        public VisualStyle VisualStyle { get; set; }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value) return;
                selectedColor = value;
                if (SelectedColorChanged != null) SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedColorChanged;
        public event EventHandler MoreColorsButtonClick;
        internal event EventHandler AutomaticButtonClick;

        private void Arrange()
        {
            const int columns = 8, swatch = 20;
            panel.Controls.Clear();
            automatic.Width = moreColors.Width = columns * swatch - 2;
            panel.Controls.Add(automatic);
            panel.SetFlowBreak(automatic, true);
            foreach (UIColorEntry entry in ColorEntries)
            {
                Color color = entry.Color;
                Button button = new Button { BackColor = color, FlatStyle = FlatStyle.Flat, Size = new Size(swatch - 2, swatch - 2), Margin = new Padding(1) };
                button.Click += (s, e) => SelectedColor = color;
                panel.Controls.Add(button);
            }
            if (panel.Controls.Count > 1) panel.SetFlowBreak(panel.Controls[panel.Controls.Count - 1], true);
            panel.Controls.Add(moreColors);
            int rows = (ColorEntries.Count + columns - 1) / columns;
            Size = new Size(columns * swatch + 10, rows * swatch + 2 * (automatic.Height + 6) + 8);
        }

        /// <summary>A drop-down that shows the control under its owner.</summary>
        internal static ToolStripDropDown DropDownFor(Control control)
        {
            ToolStripDropDown dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(new ToolStripControlHost(control) { AutoSize = false, Size = control.Size, Margin = Padding.Empty, Padding = Padding.Empty });
            return dropDown;
        }
    }

    /// <summary>
    /// A button showing its colour in a bar; a click drops down its ColorPicker.
    /// </summary>
    public class UIColorButton : Button
    {
        private readonly ToolStripDropDown dropDown;
        private Color selectedColor;

        public UIColorButton()
        {
            ColorPicker = new UIColorPicker();
            dropDown = UIColorPicker.DropDownFor(ColorPicker);
            ColorPicker.SelectedColorChanged += (s, e) => { dropDown.Close(); SelectedColor = ColorPicker.SelectedColor; };
            ColorPicker.AutomaticButtonClick += (s, e) => { if (AutomaticButtonClick != null) AutomaticButtonClick(this, e); };
            ColorPicker.MoreColorsButtonClick += (s, e) => { dropDown.Close(); if (MoreColorsButtonClick != null) MoreColorsButtonClick(this, e); };
        }

        public UIColorPicker ColorPicker { get; private set; }
        /// <summary>
        /// UseColorName and EmptyColorText are only stored in this stub. The button shows its Text
        /// above the colour bar, never the colour's name or the empty-colour text that the Janus
        /// button can show.
        /// </summary>
        public bool UseColorName { get; set; }
        public string EmptyColorText { get; set; }
        public VisualStyle VisualStyle { get; set; }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value) return;
                selectedColor = ColorPicker.SelectedColor = value;
                Invalidate();
                if (SelectedColorChanged != null) SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedColorChanged;
        public event EventHandler MoreColorsButtonClick;
        public event EventHandler AutomaticButtonClick;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            dropDown.Show(this, 0, Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(selectedColor))
                e.Graphics.FillRectangle(brush, 4, Height - 8, Width - 8, 4);
        }
    }
}
