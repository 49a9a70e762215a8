// Stand-in for the Janus WinForms suite: Janus.Windows.UI.CommandBars (command manager, tool bars) on ToolStrip.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VelroRia")]

namespace Janus.Windows.UI.CommandBars
{
    public enum CommandType { Command, CheckCommand, Separator, ComboBoxControl, FontPickerComboBox, ColorPicker }
    public enum CommandStyle { Default, ImageOnly, TextOnly, TextImage }

    // Internal (seen by VelroRia only), so that a file importing this namespace and Janus.Windows.Ribbon
    // names the ribbon's CommandEventArgs without ambiguity.
    internal delegate void CommandEventHandler(object sender, CommandEventArgs e);

    internal class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(UICommand command) { Command = command; }
        public UICommand Command { get; private set; }
    }

    /// <summary>
    /// A command of the manager. A tool bar lists commands by Key; it shows the manager's command
    /// of that key as a button, a check button, a separator or a combo, font or colour control.
    /// </summary>
    public class UICommand : Component
    {
        private ToolStripButton button;
        private Control control;
        private bool isChecked;

        public UICommand(string key) { Key = key; }

        public string Key { get; set; }
        public string Name { get; set; }
        public CommandType CommandType { get; set; }
        public object ControlValue { get; set; }
        public int ControlWidth { get; set; }
        public string ImageKey { get; set; }
        public string SelectedImageKey { get; set; }
        public string ToolTipText { get; set; }
        public InheritableBoolean IsEditableControl { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; if (button != null) button.Checked = value; }
        }

        public UIComboBox GetUIComboBox() { return (UIComboBox)(control ?? (control = new UIComboBox())); }
        public UIFontPicker GetUIFontPicker() { return (UIFontPicker)(control ?? (control = new UIFontPicker())); }
        public UIColorPicker GetUIColorPicker() { return (UIColorPicker)(control ?? (control = new UIColorPicker())); }

        internal ToolStripItem CreateItem(ImageList images, CommandStyle style, Action<UICommand> click)
        {
            Image image = images != null && ImageKey != null ? images.Images[ImageKey] : null;
            switch (CommandType)
            {
                case CommandType.Separator:
                    return new ToolStripSeparator();
                case CommandType.ComboBoxControl:
                case CommandType.FontPickerComboBox:
                    UIComboBox combo = CommandType == CommandType.ComboBoxControl ? GetUIComboBox() : GetUIFontPicker();
                    combo.ComboStyle = IsEditableControl == InheritableBoolean.False ? ComboStyle.DropDownList : ComboStyle.Combo;
                    return new ToolStripControlHost(combo) { AutoSize = false, Width = ControlWidth > 0 ? ControlWidth : 150, ToolTipText = ToolTipText };
                case CommandType.ColorPicker:
                    UIColorPicker picker = GetUIColorPicker();
                    if (ControlValue is Color) picker.SelectedColor = (Color)ControlValue;
                    ToolStripDropDownButton colorButton = new ToolStripDropDownButton(null, image) { ToolTipText = ToolTipText, DropDown = UIColorPicker.DropDownFor(picker) };
                    picker.SelectedColorChanged += (s, e) => colorButton.DropDown.Close();
                    return colorButton;
                default:
                    button = new ToolStripButton(Name, image) { ToolTipText = ToolTipText, Checked = isChecked };
                    button.DisplayStyle = style == CommandStyle.ImageOnly ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
                    button.Click += (s, e) =>
                    {
                        if (CommandType == CommandType.CheckCommand) IsChecked = !IsChecked;
                        click(this);
                    };
                    return button;
            }
        }
    }

    public class UICommandCollection : Collection<UICommand>
    {
        public UICommand this[string key]
        {
            get { foreach (UICommand command in this) if (command.Key == key) return command; return null; }
        }

        public void AddRange(UICommand[] commands) { foreach (UICommand command in commands) Add(command); }
    }

    public class UICommandBarCollection : Collection<UICommandBar>
    {
        public UICommandBar this[string key]
        {
            get { foreach (UICommandBar bar in this) if (bar.Key == key) return bar; return null; }
        }

        public void AddRange(UICommandBar[] bars) { foreach (UICommandBar bar in bars) Add(bar); }
    }

    /// <summary>Holds the commands (by key), the tool bars and the images of a container.</summary>
    public class UICommandManager : Component, ISupportInitialize
    {
        public UICommandManager(IContainer container) { container.Add(this); }

        public UICommandCollection Commands { get; } = new UICommandCollection();
        public UICommandBarCollection CommandBars { get; } = new UICommandBarCollection();
        public InheritableBoolean AllowClose { get; set; }
        public bool AllowMerge { get; set; }
        public bool AlwaysShowFullMenus { get; set; }
        public UIRebar BottomRebar { get; set; }
        public UIRebar LeftRebar { get; set; }
        public UIRebar RightRebar { get; set; }
        public UIRebar TopRebar { get; set; }
        public Control ContainerControl { get; set; }
        public Guid Id { get; set; }
        public ImageList ImageList { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A tool bar; EndInit builds its items from its commands, a click raises CommandClick.</summary>
    public class UICommandBar : ToolStrip, ISupportInitialize
    {
        public UICommandBar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
        }

        public UICommandManager CommandManager { get; set; }
        public string Key { get; set; }
        public UICommandCollection Commands { get; } = new UICommandCollection();
        public InheritableBoolean AllowClose { get; set; }
        public InheritableBoolean AllowCustomize { get; set; }
        public new InheritableBoolean AllowMerge { get; set; }
        public CommandStyle CommandsStyle { get; set; }
        public bool FullRow { get; set; }
        public int RowIndex { get; set; }
        public InheritableBoolean ShowAddRemoveButton { get; set; }
        public InheritableBoolean ShowCustomizeButton { get; set; }
        public InheritableBoolean Wrappable { get; set; }

        /// <summary>
        /// In this stub, clicks reach callers only through this internal bar event; Janus raises
        /// CommandClick on the UICommandManager, which has no such event here.
        /// </summary>
        internal event CommandEventHandler CommandClick;

        public void BeginInit() { }

        public void EndInit()
        {
            Items.Clear();
            foreach (UICommand entry in Commands)
            {
                UICommand command = entry.CommandType == CommandType.Separator || CommandManager == null ? entry : CommandManager.Commands[entry.Key] ?? entry;
                Items.Add(command.CreateItem(CommandManager == null ? null : CommandManager.ImageList, CommandsStyle,
                    c => { if (CommandClick != null) CommandClick(this, new CommandEventArgs(c)); }));
            }
        }
    }

    /// <summary>A docked strip holding tool bars; it is as high as its visible bars.</summary>
    public class UIRebar : Panel, ISupportInitialize
    {
        public UICommandManager CommandManager { get; set; }
        public UICommandBarCollection CommandBars { get; } = new UICommandBarCollection();

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.VisibleChanged += (s, a) => Fit();
            e.Control.SizeChanged += (s, a) => Fit();
        }

        private void Fit()
        {
            int height = 0;
            foreach (Control bar in Controls) if (bar.Visible) height = Math.Max(height, bar.Bottom);
            if (Dock == DockStyle.Top || Dock == DockStyle.Bottom) Height = height;
        }
    }
}
