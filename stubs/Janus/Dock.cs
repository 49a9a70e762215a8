// Stand-in for the Janus WinForms suite: Janus.Windows.UI.Dock (dock panels) as docked containers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
    public enum PanelVisualStyle { Standard, VS2005, Office2007, Office2010 }
    public enum PanelDockStyle { Left, Right, Top, Bottom, Fill }
    public enum PanelGroupStyle { Tab, HorizontalTiles, VerticalTiles }
    public enum CaptionDoubleClickAction { Default, None }
    public enum PanelCaptionStyle { Light, Dark }
    public enum TabAlignment { Top, Bottom }
    public enum PanelsBuiltInText { AutoHideText }

    /// <summary>
    /// Keeps the dock panels of a form. The panel info given between BeginPanelInfo and
    /// EndPanelInfo docks each panel (found by Id) to its side with its size; floating info is
    /// kept out, panels are never floated.
    /// </summary>
    public class UIPanelManager : Component, ISupportInitialize
    {
        private readonly Dictionary<Guid, KeyValuePair<PanelDockStyle, Size>> dockInfo = new Dictionary<Guid, KeyValuePair<PanelDockStyle, Size>>();

        public UIPanelManager()
        {
            Panels = new UIPanelCollection(this, null);
            DefaultPanelSettings = new PanelSettings();
            BuiltInTexts = new PanelsBuiltInTexts();
        }

        public UIPanelManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public bool AllowPanelDrag { get; set; }
        public bool AllowPanelDrop { get; set; }
        public ContainerControl ContainerControl { get; set; }
        public ImageList ImageList { get; set; }
        public string SettingsKey { get; set; }
        public bool UseThemes { get; set; }
        public PanelSettings DefaultPanelSettings { get; private set; }
        public PanelsBuiltInTexts BuiltInTexts { get; private set; }
        public UIPanelCollection Panels { get; private set; }

        public void BeginPanelInfo()
        {
            dockInfo.Clear();
        }

        /// <summary>
        /// The visible argument is ignored in this stub, so a panel listed as hidden is still
        /// docked and shown, whereas Janus hides it.
        /// </summary>
        public void AddDockPanelInfo(Guid id, PanelDockStyle dockStyle, Size size, bool visible)
        {
            dockInfo[id] = new KeyValuePair<PanelDockStyle, Size>(dockStyle, size);
        }

        /// <summary>
        /// As in the other overload, visible is ignored here, and so are groupStyle and innerDock:
        /// the panel only gets its dock side and size.
        /// </summary>
        public void AddDockPanelInfo(Guid id, PanelGroupStyle groupStyle, PanelDockStyle dockStyle, bool innerDock, Size size, bool visible)
        {
            dockInfo[id] = new KeyValuePair<PanelDockStyle, Size>(dockStyle, size);
        }

        /// <summary>A panel inside a group: the group's Panels already place it.</summary>
        public void AddDockPanelInfo(Guid id, Guid groupId, int index, bool visible)
        {
        }

        public void AddFloatingPanelInfo(Guid id, Point location, Size size, bool visible)
        {
        }

        public void AddFloatingPanelInfo(Guid id, PanelGroupStyle groupStyle, bool innerFloat, Point location, Size size, bool visible)
        {
        }

        public void AddFloatingPanelInfo(Guid id, Guid groupId, int index, bool visible)
        {
        }

        public void EndPanelInfo()
        {
            foreach (UIPanelBase panel in Panels)
            {
                KeyValuePair<PanelDockStyle, Size> info;
                if (!dockInfo.TryGetValue(panel.Id, out info))
                    continue;
                panel.Size = info.Value;
                panel.Dock = (DockStyle)Enum.Parse(typeof(DockStyle), info.Key.ToString());
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class PanelSettings
    {
        public PanelFormatStyle ActiveCaptionFormatStyle { get; } = new PanelFormatStyle();
        public PanelTabStateStyles TabStateStyles { get; } = new PanelTabStateStyles();
    }

    public class PanelTabStateStyles
    {
        public PanelFormatStyle PressedFormatStyle { get; } = new PanelFormatStyle();
        public PanelFormatStyle SelectedFormatStyle { get; } = new PanelFormatStyle();
    }

    public class PanelFormatStyle
    {
        public Color BackColor { get; set; }
        public Color BackColorGradient { get; set; }
    }

    public class PanelsBuiltInTexts
    {
        private readonly Dictionary<PanelsBuiltInText, string> texts = new Dictionary<PanelsBuiltInText, string>
        {
            { PanelsBuiltInText.AutoHideText, "Auto Hide" },
        };

        public string this[PanelsBuiltInText text]
        {
            get { return texts[text]; }
            set { texts[text] = value; }
        }
    }

    /// <summary>The panels of a manager or of a group.</summary>
    public class UIPanelCollection : Collection<UIPanelBase>
    {
        private readonly UIPanelManager manager;
        private readonly UIPanelGroup group;

        internal UIPanelCollection(UIPanelManager manager, UIPanelGroup group)
        {
            this.manager = manager;
            this.group = group;
        }

        protected override void InsertItem(int index, UIPanelBase item)
        {
            base.InsertItem(index, item);
            if (manager != null)
                item.PanelManager = manager;
            group?.Arrange();
        }
    }

    /// <summary>
    /// A dock panel: a caption bar with the panel's text (unless CaptionVisible is False) above
    /// its content.
    /// </summary>
    public abstract class UIPanelBase : Control, ISupportInitialize
    {
        private InheritableBoolean captionVisible;

        protected UIPanelBase()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Guid Id { get; set; }
        /// <summary>
        /// In this stub these settings are only stored. The caption draws no close or auto-hide
        /// button, and the user cannot drag, drop or resize a panel. Janus dock panels draw those
        /// buttons and support dragging and resizing.
        /// </summary>
        public InheritableBoolean AllowPanelDrag { get; set; }
        public InheritableBoolean AllowPanelDrop { get; set; }
        public InheritableBoolean AllowResize { get; set; }
        public InheritableBoolean AutoHideButtonVisible { get; set; }
        public InheritableBoolean CloseButtonVisible { get; set; }
        public CaptionDoubleClickAction CaptionDoubleClickAction { get; set; }
        public PanelCaptionStyle CaptionStyle { get; set; }
        public Image Image { get; set; }
        internal UIPanelManager PanelManager { get; set; }

        public InheritableBoolean CaptionVisible
        {
            get { return captionVisible; }
            set { captionVisible = value; PerformLayout(); Invalidate(); }
        }

        protected int CaptionHeight
        {
            get { return captionVisible == InheritableBoolean.False ? 0 : Font.Height + 8; }
        }

        protected virtual string CaptionText
        {
            get { return Text; }
        }

        /// <summary>The area below the caption bar.</summary>
        protected Rectangle ContentBounds
        {
            get { return new Rectangle(0, CaptionHeight, ClientSize.Width, Math.Max(ClientSize.Height - CaptionHeight, 0)); }
        }

        /// <summary>Shows the panel, brings it to the front of its group and moves the focus into it.</summary>
        public void Activate()
        {
            Show();
            UIPanelGroup group = ParentGroup;
            if (group != null)
            {
                group.Show();
                group.SelectedPanel = this as UIPanel;
            }
            if (!ContainsFocus && !SelectNextControl(this, true, true, true, false))
                Focus();
        }

        internal UIPanelGroup ParentGroup
        {
            get
            {
                Control parent = Parent;
                while (parent != null && !(parent is UIPanelGroup))
                    parent = parent.Parent;
                return (UIPanelGroup)parent;
            }
        }

        /// <summary>A size given while the layout was suspended is laid out when the panel is shown.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            PerformLayout();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
            ParentGroup?.Arrange();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int height = CaptionHeight;
            if (height == 0)
                return;
            Rectangle caption = new Rectangle(0, 0, ClientSize.Width, height);
            Color back = PanelManager != null && !PanelManager.DefaultPanelSettings.ActiveCaptionFormatStyle.BackColor.IsEmpty
                ? PanelManager.DefaultPanelSettings.ActiveCaptionFormatStyle.BackColor
                : SystemColors.ActiveCaption;
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, caption);
            int x = 4;
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, new Rectangle(x, (height - 16) / 2, 16, 16));
                x += 20;
            }
            TextRenderer.DrawText(e.Graphics, CaptionText, Font, new Rectangle(x, 0, caption.Width - x, height),
                back.GetBrightness() < 0.5f ? Color.White : Color.Black,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            PerformLayout();
        }
    }

    /// <summary>A panel whose content is its inner container.</summary>
    public class UIPanel : UIPanelBase
    {
        private UIPanelInnerContainer innerContainer;

        public UIPanelInnerContainer InnerContainer
        {
            get { return innerContainer; }
            set
            {
                if (innerContainer != null)
                    Controls.Remove(innerContainer);
                innerContainer = value;
                if (value != null)
                    Controls.Add(value);
                PerformLayout();
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (innerContainer != null)
                innerContainer.Bounds = ContentBounds;
        }
    }

    /// <summary>
    /// A group of panels, shown as tabs (one tab per panel, named after the panel) or as tiles
    /// side by side (VerticalTiles) or one above the other (HorizontalTiles).
    /// </summary>
    public class UIPanelGroup : UIPanelBase
    {
        private readonly TabControl tabs = new TabControl();
        private PanelGroupStyle groupStyle;
        private TabAlignment tabAlignment;
        private bool arranging;

        public UIPanelGroup()
        {
            Panels = new UIPanelCollection(null, this);
            tabs.SelectedIndexChanged += tabs_SelectedIndexChanged;
        }

        public UIPanelCollection Panels { get; private set; }

        public PanelGroupStyle GroupStyle
        {
            get { return groupStyle; }
            set { groupStyle = value; Arrange(); }
        }

        public TabAlignment TabAlignment
        {
            get { return tabAlignment; }
            set
            {
                tabAlignment = value;
                tabs.Alignment = value == TabAlignment.Bottom ? System.Windows.Forms.TabAlignment.Bottom : System.Windows.Forms.TabAlignment.Top;
            }
        }

        /// <summary>The panel shown on the selected tab.</summary>
        public UIPanel SelectedPanel
        {
            get
            {
                if (groupStyle == PanelGroupStyle.Tab && tabs.SelectedTab != null)
                    return tabs.SelectedTab.Controls.Count > 0 ? tabs.SelectedTab.Controls[0] as UIPanel : null;
                return Panels.Count > 0 ? Panels[0] as UIPanel : null;
            }
            set
            {
                if (value != null && groupStyle == PanelGroupStyle.Tab && value.Parent is TabPage)
                    tabs.SelectedTab = (TabPage)value.Parent;
            }
        }

        protected override string CaptionText
        {
            get
            {
                UIPanel selected = SelectedPanel;
                return string.IsNullOrEmpty(Text) && selected != null ? selected.Text : Text;
            }
        }

        /// <summary>Puts the panels on tabs or tiles for the group style.</summary>
        internal void Arrange()
        {
            if (arranging)
                return;
            arranging = true;
            UIPanel selected = SelectedPanel;
            SuspendLayout();
            if (groupStyle == PanelGroupStyle.Tab)
            {
                if (tabs.Parent != this)
                    Controls.Add(tabs);
                for (int i = 0; i < Panels.Count; i++)
                {
                    UIPanelBase panel = Panels[i];
                    if (tabs.TabPages.Count <= i)
                        tabs.TabPages.Add(new TabPage());
                    TabPage page = tabs.TabPages[i];
                    page.Text = panel.Text;
                    if (panel.Parent != page)
                        page.Controls.Add(panel);
                    panel.Dock = DockStyle.Fill;
                }
                while (tabs.TabPages.Count > Panels.Count)
                    tabs.TabPages.RemoveAt(tabs.TabPages.Count - 1);
            }
            else
            {
                Controls.Remove(tabs);
                foreach (UIPanelBase panel in Panels)
                {
                    panel.Dock = DockStyle.None;
                    if (panel.Parent != this)
                        Controls.Add(panel);
                }
            }
            ResumeLayout(false);
            PerformLayout();
            arranging = false;
            SelectedPanel = selected;
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Rectangle content = ContentBounds;
            if (groupStyle == PanelGroupStyle.Tab)
            {
                tabs.Bounds = content;
                return;
            }
            int count = Panels.Count;
            for (int i = 0; i < count; i++)
            {
                if (groupStyle == PanelGroupStyle.VerticalTiles)
                    Panels[i].Bounds = new Rectangle(content.X + content.Width * i / count, content.Y, content.Width / count, content.Height);
                else
                    Panels[i].Bounds = new Rectangle(content.X, content.Y + content.Height * i / count, content.Width, content.Height / count);
            }
        }

        /// <summary>A tab picked while the group is shown moves the focus into its panel.</summary>
        private void tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            Invalidate();
            UIPanel selected = SelectedPanel;
            if (!arranging && selected != null && Created && Visible && !selected.ContainsFocus)
                selected.Activate();
        }
    }

    /// <summary>The content area of a panel.</summary>
    public class UIPanelInnerContainer : Panel
    {
    }
}
