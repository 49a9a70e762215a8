// Stand-in for the Janus WinForms suite: Janus.Windows.Ribbon (the ribbon with its tabs and application
// menu, the status bar, and check box, drop-down, label and separator commands) on standard WinForms controls.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.EditControls;

namespace Janus.Windows.Ribbon
{
    public enum Office2007ColorScheme { Default, Blue, Black, Silver, White, Custom }

    /// <summary>Look of the tool tips; the commands show SuperTipSettings.Text as a plain tool tip.</summary>
    public class SuperTipComponent
    {
        public int AutoPopDelay { get; set; }
        public Font Font { get; set; }
        public ImageList ImageList { get; set; }
        public Janus.Windows.Common.Office2007ColorScheme Office2007ColorScheme { get; set; }
    }

    /// <summary>
    /// The ribbon, docked at the top: the application menu's commands (ControlBoxMenu) at its left,
    /// then the tabs, each showing its groups side by side.
    /// </summary>
    public class Ribbon : Control, ISupportInitialize
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public Ribbon()
        {
            Dock = DockStyle.Top;
            Tabs = new RibbonTabCollection(tabs);
            ControlBoxMenu = new ControlBoxMenu();
            Controls.Add(tabs);
            Controls.Add(ControlBoxMenu.View);
        }

        public RibbonTabCollection Tabs { get; private set; }
        public ControlBoxMenu ControlBoxMenu { get; private set; }
        public SuperTipComponent SuperTipComponent { get; } = new SuperTipComponent();
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public bool ShowCustomizeButton { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RibbonTabCollection : Collection<RibbonTab>
    {
        private readonly TabControl owner;
        internal RibbonTabCollection(TabControl owner) { this.owner = owner; }

        public void AddRange(RibbonTab[] tabs) { foreach (RibbonTab tab in tabs) Add(tab); }

        protected override void InsertItem(int index, RibbonTab item)
        {
            base.InsertItem(index, item);
            owner.TabPages.Insert(index, item);
        }
    }

    /// <summary>A tab of the ribbon: its groups side by side, each wrapping its commands into columns as high as the tab.</summary>
    public class RibbonTab : TabPage
    {
        private readonly FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };

        public RibbonTab()
        {
            Controls.Add(groups);
            Groups = new RibbonGroupCollection(groups);
            groups.Layout += (s, e) => { foreach (RibbonGroup group in Groups) group.MaximumSize = new Size(0, groups.ClientSize.Height - 6); };
        }

        public RibbonGroupCollection Groups { get; private set; }
        public string Key { get; set; }
    }

    public class RibbonGroupCollection : Collection<RibbonGroup>
    {
        private readonly Control owner;
        internal RibbonGroupCollection(Control owner) { this.owner = owner; }

        public void AddRange(RibbonGroup[] groups) { foreach (RibbonGroup group in groups) Add(group); }

        protected override void InsertItem(int index, RibbonGroup item)
        {
            base.InsertItem(index, item);
            item.WrapContents = true;
            owner.Controls.Add(item);
            owner.Controls.SetChildIndex(item, index);
        }
    }

    /// <summary>The application menu: its right commands, then its bottom commands, one below the other.</summary>
    public class ControlBoxMenu
    {
        internal ControlBoxMenu()
        {
            FlowLayoutPanel right = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
            FlowLayoutPanel bottom = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
            View = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false, Dock = DockStyle.Left };
            View.Controls.Add(right);
            View.Controls.Add(bottom);
            RightCommands = new CommandCollection(right);
            BottomCommands = new CommandCollection(bottom);
        }

        internal FlowLayoutPanel View { get; private set; }
        public CommandCollection BottomCommands { get; private set; }
        public CommandCollection RightCommands { get; private set; }
        public SuperTipSettings SuperTipSettings { get; } = new SuperTipSettings();
    }

    /// <summary>The status bar, docked at the bottom: the left commands from the left, the right commands at the right.</summary>
    public class RibbonStatusBar : Control
    {
        public RibbonStatusBar()
        {
            FlowLayoutPanel left = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            FlowLayoutPanel right = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false };
            Dock = DockStyle.Bottom;
            Controls.Add(left);
            Controls.Add(right);
            LeftPanelCommands = new CommandCollection(left);
            RightPanelCommands = new CommandCollection(right);
        }

        public CommandCollection LeftPanelCommands { get; private set; }
        public CommandCollection RightPanelCommands { get; private set; }
        public ImageList ImageList { get; set; }
        public Size ImageSize { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
        public bool ShowToolTips { get; set; }
        public bool UseCompatibleTextRendering { get; set; }
        public SuperTipComponent SuperTipComponent { get; } = new SuperTipComponent();
    }

    /// <summary>A button that raises Click; its drop-down holds no commands here.</summary>
    public class DropDownCommand : ButtonCommand { }

    /// <summary>A line between commands.</summary>
    public class SeparatorCommand : CommandBase
    {
        public SeparatorCommand() : base(new Label { AutoSize = false, Size = new Size(2, 22), BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(3) }) { }
    }

    /// <summary>A text with an image: Image, or the one ImageKey names in the status bar's image list.</summary>
    public class LabelCommand : CommandBase
    {
        private readonly PictureBox picture = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize };
        private readonly Label label = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
        private string imageKey;

        public LabelCommand() : base(new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(3, 1, 3, 0) })
        {
            View.Controls.Add(picture);
            View.Controls.Add(label);
        }

        public string ImageKey { get { return imageKey; } set { imageKey = value; UpdateView(); } }

        protected override void UpdateView()
        {
            base.UpdateView();
            Control bar = View.Parent;
            while (bar != null && !(bar is RibbonStatusBar)) bar = bar.Parent;
            ImageList images = bar == null ? null : ((RibbonStatusBar)bar).ImageList;
            picture.Image = images != null && imageKey != null && images.Images.ContainsKey(imageKey) ? images.Images[imageKey] : Image;
            picture.Visible = picture.Image != null;
            label.Text = Text;
        }
    }

    /// <summary>
    /// A check box (CheckBox, ControlWidth wide) followed by the command's image and text. A press on
    /// the check box raises the check box's MouseDown, a press on the image or text the command's
    /// MouseDown; every change of Checked raises CheckedChanged.
    /// </summary>
    public class CheckBoxCommand : CommandBase
    {
        private readonly PictureBox picture = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize };
        private readonly Label label = new Label { AutoSize = true, Anchor = AnchorStyles.Left };

        public CheckBoxCommand() : base(new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(1) })
        {
            CheckBox = new UICheckBox();
            View.Controls.Add(CheckBox);
            View.Controls.Add(picture);
            View.Controls.Add(label);
            picture.MouseDown += (s, e) => { if (MouseDown != null) MouseDown(this, e); };
            label.MouseDown += (s, e) => { if (MouseDown != null) MouseDown(this, e); };
            CheckBox.CheckedChanged += (s, e) => { if (CheckedChanged != null) CheckedChanged(this, new CommandEventArgs(this)); };
        }

        public event MouseEventHandler MouseDown;
        public event CommandEventHandler CheckedChanged;
        public UICheckBox CheckBox { get; private set; }
        public bool Checked { get { return CheckBox.Checked; } set { CheckBox.Checked = value; } }
        public int ControlWidth { get { return CheckBox.Width; } set { CheckBox.Width = value; } }

        protected override void UpdateView()
        {
            base.UpdateView();
            label.Text = Text;
            picture.Image = Image;
            picture.Visible = Image != null;
        }
    }
}
