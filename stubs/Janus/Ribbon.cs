// Stand-in for the Janus WinForms suite: Janus.Windows.Ribbon (groups and commands) on standard WinForms controls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;

namespace Janus.Windows.Ribbon
{
    public enum CommandStyle { Default, Image, Text, TextImage }
    public enum CommandSizeStyle { Default, Small, Large }
    public enum BoxStyle { Default, RightDirectionLine }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(CommandBase command) { Command = command; }
        public CommandBase Command { get; private set; }
    }

    public class SuperTipSettings
    {
        public string Text { get; set; }
        public string HeaderText { get; set; }
        public object ImageListProvider { get; set; }
    }

    /// <summary>The commands of a group or box; each command's control joins the owner's controls.</summary>
    public class CommandCollection : Collection<CommandBase>
    {
        private readonly Control owner;
        public CommandCollection(Control owner) { this.owner = owner; }

        public void AddRange(CommandBase[] commands) { foreach (CommandBase command in commands) Add(command); }

        protected override void InsertItem(int index, CommandBase item)
        {
            base.InsertItem(index, item);
            owner.Controls.Add(item.View);
            owner.Controls.SetChildIndex(item.View, index);
        }
    }

    /// <summary>
    /// A ribbon command shown by a standard control (View); Text, Image, Enabled and Visible
    /// pass to that control, SuperTipSettings.Text becomes its tool tip.
    /// </summary>
    public abstract class CommandBase : Component
    {
        private static readonly ToolTip toolTip = new ToolTip();
        private string text;
        private Image image;
        private bool enabled = true, visible = true;

        protected CommandBase(Control view)
        {
            View = view;
            View.MouseEnter += (s, e) => toolTip.SetToolTip(View, SuperTipSettings.Text);
        }

        protected internal Control View { get; private set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public SuperTipSettings SuperTipSettings { get; } = new SuperTipSettings();
        public string Text { get { return text; } set { text = value; UpdateView(); } }
        public Image Image { get { return image; } set { image = value; UpdateView(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; UpdateView(); } }
        public bool Visible { get { return visible; } set { visible = value; UpdateView(); } }

        protected virtual void UpdateView()
        {
            View.Enabled = enabled;
            View.Visible = visible;
        }
    }

    /// <summary>A toggle-look button: Checked shows it pressed; a click raises Click.</summary>
    public class ButtonCommand : CommandBase
    {
        private CommandStyle style;
        private CommandSizeStyle sizeStyle;

        public ButtonCommand() : base(new CommandCheckBox { Appearance = Appearance.Button, AutoCheck = false, AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText, Margin = new Padding(1) })
        {
            View.Click += (s, e) => { if (Click != null) Click(this, new CommandEventArgs(this)); };
        }

        public event CommandEventHandler Click;
        public bool Checked { get { return ((CheckBox)View).Checked; } set { ((CheckBox)View).Checked = value; } }
        public CommandStyle Style { get { return style; } set { style = value; UpdateView(); } }
        public CommandSizeStyle SizeStyle { get { return sizeStyle; } set { sizeStyle = value; UpdateView(); } }
        public Image LargeImage { get; set; }

        protected override void UpdateView()
        {
            base.UpdateView();
            CheckBox box = (CheckBox)View;
            box.Text = style == CommandStyle.Image ? "" : Text;
            // The command's Image is shown whatever the Style or SizeStyle, and LargeImage is
            // never drawn; in Janus, Text style hides the image and a large button shows
            // LargeImage instead. Here Large only raises the minimum size to 40 by 60.
            box.Image = Image;
            box.MinimumSize = sizeStyle == CommandSizeStyle.Large ? new Size(40, 60) : new Size(24, 24);
        }
    }

    /// <summary>Like a ribbon button it takes no focus, so the edited control keeps it.</summary>
    internal class CommandCheckBox : CheckBox
    {
        public CommandCheckBox() { SetStyle(ControlStyles.Selectable, false); }
    }

    /// <summary>Commands side by side in a row.</summary>
    public class ButtonGroup : CommandBase
    {
        public ButtonGroup() : base(new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0, 0, 6, 0) })
        {
            Commands = new CommandCollection(View);
        }

        public CommandCollection Commands { get; private set; }
    }

    /// <summary>A row of commands (button groups) inside a ribbon group.</summary>
    public class CommandBox : ButtonGroup
    {
        public BoxStyle BoxStyle { get; set; }
    }

    /// <summary>Hosts any control in the ribbon, ControlWidth wide.</summary>
    public class ContainerControlCommand : CommandBase
    {
        private Control control;

        public ContainerControlCommand() : base(new Panel { Margin = new Padding(1) }) { }

        public Control Control
        {
            get { return control; }
            set
            {
                View.Controls.Clear();
                control = value;
                if (control == null) return;
                View.Height = control.Height;
                control.Dock = DockStyle.Fill;
                View.Controls.Add(control);
            }
        }

        public int ControlWidth { get { return View.Width; } set { View.Width = value; } }
    }

    public class ComboBoxCommand : CommandBase
    {
        public ComboBoxCommand() : base(new UIComboBox { Margin = new Padding(1) }) { }

        public UIComboBox ComboBox { get { return (UIComboBox)View; } }
        public int ControlWidth { get { return View.Width; } set { View.Width = value; } }
    }

    /// <summary>
    /// A group of the ribbon: its commands stacked top-down, its Text as the caption below them.
    /// </summary>
    public class RibbonGroup : FlowLayoutPanel
    {
        public RibbonGroup()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(3, 3, 3, 3 + Font.Height);
            Commands = new CommandCollection(this);
        }

        public CommandCollection Commands { get; private set; }
        public string Key { get; set; }
        public Image Image { get; set; }
        public int ItemsSpace { get; set; }
        /// <summary>
        /// DialogButtonVisible, like ItemsSpace, is only stored: this stub draws no dialog launcher
        /// button in the group's caption, while Janus shows one there when it is true.
        /// </summary>
        public bool DialogButtonVisible { get; set; }
        public SuperTipSettings SuperTipSettings { get; } = new SuperTipSettings();
        public SuperTipSettings DialogButtonSuperTipSettings { get; } = new SuperTipSettings();

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle caption = new Rectangle(0, Height - Font.Height - 3, Width, Font.Height + 2);
            TextRenderer.DrawText(e.Graphics, Text, Font, caption, SystemColors.GrayText, TextFormatFlags.HorizontalCenter);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    /// <summary>Gives a form the Office look; here the form keeps its standard frame.</summary>
    public class OfficeFormAdorner : Component, ISupportInitialize
    {
        public OfficeFormAdorner(IContainer container) { container.Add(this); }

        public Form Form { get; set; }
        public Color Office2007CustomColor { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class JanusForm : Form { }
}
