namespace DoseViewer
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.pDMBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ilIcons = new System.Windows.Forms.ImageList(this.components);
            this.uiPanelManager = new Janus.Windows.UI.Dock.UIPanelManager(this.components);
            this.UiPanelLeft = new Janus.Windows.UI.Dock.UIPanel();
            this.UiPanelLeftContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this.uiGroupBoxRoot = new Janus.Windows.EditControls.UIGroupBox();
            this.infoPanel = new DoseViewer.Controls.InfoPanel();
            this.uiPanelGroup1 = new Janus.Windows.UI.Dock.UIPanelGroup();
            this.uiPanelDoseGraph = new Janus.Windows.UI.Dock.UIPanel();
            this.uiPanelDoseGraphContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this.doseGraph = new DoseViewer.Controls.DoseGraph();
            this.uiPanelDoseGrid = new Janus.Windows.UI.Dock.UIPanel();
            this.UiPanelMainContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this.doseLogGrid = new DoseViewer.Controls.DoseLogGrid();
            this.uiPanelYear = new Janus.Windows.UI.Dock.UIPanel();
            this.uiPanelMonthsContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this.uiPanelMonth = new Janus.Windows.UI.Dock.UIPanel();
            this.uiPanelMonthContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this.uiPanelWeek = new Janus.Windows.UI.Dock.UIPanel();
            this.uiPanelWeekContainer = new Janus.Windows.UI.Dock.UIPanelInnerContainer();
            this.timeLine1 = new Janus.Windows.TimeLine.TimeLine();
            this.iDoseLogBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.ribbon = new Janus.Windows.Ribbon.Ribbon();
            this.cmdExit = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdProgramOptions = new Janus.Windows.Ribbon.DropDownCommand();
            this.separatorCommand3 = new Janus.Windows.Ribbon.SeparatorCommand();
            this.ccStartDate = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.ccEndDate = new Janus.Windows.CalendarCombo.CalendarCombo();
            this.ribbonTab1 = new Janus.Windows.Ribbon.RibbonTab();
            this.ribbonGroupNavigation = new Janus.Windows.Ribbon.RibbonGroup();
            this.cmdZoomBack = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdZoomForward = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdHome = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdLeft = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdRight = new Janus.Windows.Ribbon.ButtonCommand();
            this.separatorCommand2 = new Janus.Windows.Ribbon.SeparatorCommand();
            this.cbQuickNav = new Janus.Windows.Ribbon.CommandBox();
            this.cmdDay = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdWeek = new Janus.Windows.Ribbon.ButtonCommand();
            this.cbQuickNav2 = new Janus.Windows.Ribbon.CommandBox();
            this.cmdMonth = new Janus.Windows.Ribbon.ButtonCommand();
            this.cmdYear = new Janus.Windows.Ribbon.ButtonCommand();
            this.ribbonGroupNavigationAdvanced = new Janus.Windows.Ribbon.RibbonGroup();
            this.cmdStartDate = new Janus.Windows.Ribbon.ContainerControlCommand();
            this.cmdEndDate = new Janus.Windows.Ribbon.ContainerControlCommand();
            this.ribbonGroupDataFilter = new Janus.Windows.Ribbon.RibbonGroup();
            this.cbcAccumulatedDose = new Janus.Windows.Ribbon.CheckBoxCommand();
            this.cbcAccumulatedHistory = new Janus.Windows.Ribbon.CheckBoxCommand();
            this.ribbonGroupExport = new Janus.Windows.Ribbon.RibbonGroup();
            this.cmdExportCsv = new Janus.Windows.Ribbon.ButtonCommand();
            this.ribbonGroupHelp = new Janus.Windows.Ribbon.RibbonGroup();
            this.btnHelpPDF = new Janus.Windows.Ribbon.ButtonCommand();
            this.ribbonStatusBar = new Janus.Windows.Ribbon.RibbonStatusBar();
            this.cmdStatusText = new Janus.Windows.Ribbon.LabelCommand();
            this.cmdProgressBar = new Janus.Windows.Ribbon.ContainerControlCommand();
            this.uiProgressBar = new Janus.Windows.EditControls.UIProgressBar();
            this.containerControlCommand1 = new Janus.Windows.Ribbon.ContainerControlCommand();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbLogoTop = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pDMBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UiPanelLeft)).BeginInit();
            this.UiPanelLeft.SuspendLayout();
            this.UiPanelLeftContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBoxRoot)).BeginInit();
            this.uiGroupBoxRoot.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelGroup1)).BeginInit();
            this.uiPanelGroup1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelDoseGraph)).BeginInit();
            this.uiPanelDoseGraph.SuspendLayout();
            this.uiPanelDoseGraphContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelDoseGrid)).BeginInit();
            this.uiPanelDoseGrid.SuspendLayout();
            this.UiPanelMainContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelYear)).BeginInit();
            this.uiPanelYear.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelMonth)).BeginInit();
            this.uiPanelMonth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelWeek)).BeginInit();
            this.uiPanelWeek.SuspendLayout();
            this.uiPanelWeekContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeLine1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iDoseLogBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            this.ribbon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogoTop)).BeginInit();
            this.SuspendLayout();
            // 
            // pDMBindingSource
            // 
            this.pDMBindingSource.DataSource = typeof(AlertLib.PAL.PDM);
            // 
            // ilIcons
            // 
            this.ilIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilIcons.ImageStream")));
            this.ilIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ilIcons.Images.SetKeyName(0, "Wrench");
            this.ilIcons.Images.SetKeyName(1, "Hourglass");
            this.ilIcons.Images.SetKeyName(2, "CradleConnected");
            this.ilIcons.Images.SetKeyName(3, "CradleDisconnected");
            this.ilIcons.Images.SetKeyName(4, "Exclamation");
            this.ilIcons.Images.SetKeyName(5, "DosimeterConnected");
            // 
            // uiPanelManager
            // 
            this.uiPanelManager.AllowPanelDrag = false;
            this.uiPanelManager.AllowPanelDrop = false;
            this.uiPanelManager.ContainerControl = this;
            this.uiPanelManager.DefaultPanelSettings.ActiveCaptionFormatStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(216)))), ((int)(((byte)(222)))));
            this.uiPanelManager.DefaultPanelSettings.ActiveCaptionFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(205)))), ((int)(((byte)(211)))));
            this.uiPanelManager.DefaultPanelSettings.TabStateStyles.PressedFormatStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(216)))), ((int)(((byte)(222)))));
            this.uiPanelManager.DefaultPanelSettings.TabStateStyles.PressedFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(205)))), ((int)(((byte)(211)))));
            this.uiPanelManager.DefaultPanelSettings.TabStateStyles.SelectedFormatStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(216)))), ((int)(((byte)(222)))));
            this.uiPanelManager.DefaultPanelSettings.TabStateStyles.SelectedFormatStyle.BackColorGradient = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(205)))), ((int)(((byte)(211)))));
            this.uiPanelManager.ImageList = this.ilIcons;
            this.uiPanelManager.SettingsKey = "uiPanelManager";
            this.uiPanelManager.UseThemes = false;
            this.UiPanelLeft.Id = new System.Guid("80fe9e1b-e0f6-4211-bd90-4d2616c9ead6");
            this.uiPanelManager.Panels.Add(this.UiPanelLeft);
            this.uiPanelGroup1.Id = new System.Guid("2aae3fb3-5a08-4671-a814-b0105213da46");
            this.uiPanelDoseGraph.Id = new System.Guid("86b44ae3-6e63-4d2f-b266-8557d214c61d");
            this.uiPanelGroup1.Panels.Add(this.uiPanelDoseGraph);
            this.uiPanelDoseGrid.Id = new System.Guid("314e4eb8-de5a-415a-a882-26cb4ebfc3b4");
            this.uiPanelGroup1.Panels.Add(this.uiPanelDoseGrid);
            this.uiPanelManager.Panels.Add(this.uiPanelGroup1);
            // 
            // Design Time Panel Info:
            // 
            this.uiPanelManager.BeginPanelInfo();
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("80fe9e1b-e0f6-4211-bd90-4d2616c9ead6"), Janus.Windows.UI.Dock.PanelDockStyle.Left, new System.Drawing.Size(438, 600), true);
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("2aae3fb3-5a08-4671-a814-b0105213da46"), Janus.Windows.UI.Dock.PanelGroupStyle.Tab, Janus.Windows.UI.Dock.PanelDockStyle.Fill, false, new System.Drawing.Size(931, 600), true);
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("86b44ae3-6e63-4d2f-b266-8557d214c61d"), new System.Guid("2aae3fb3-5a08-4671-a814-b0105213da46"), -1, true);
            this.uiPanelManager.AddDockPanelInfo(new System.Guid("314e4eb8-de5a-415a-a882-26cb4ebfc3b4"), new System.Guid("2aae3fb3-5a08-4671-a814-b0105213da46"), -1, true);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("80fe9e1b-e0f6-4211-bd90-4d2616c9ead6"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("f0204d7c-8853-4d74-b0be-524d60e9c396"), Janus.Windows.UI.Dock.PanelGroupStyle.HorizontalTiles, true, new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("04e5b030-b305-4d57-9e8a-a96efc157185"), Janus.Windows.UI.Dock.PanelGroupStyle.VerticalTiles, true, new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("25434405-0d3d-4d25-88da-65813fa9392d"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("8e679801-8b3e-4760-b540-885d0aa06943"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("c91f2aba-4ade-43b2-a060-23f1c0d41967"), new System.Drawing.Point(-1, -1), new System.Drawing.Size(-1, -1), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("217b3c6b-2bc1-4539-b3bb-d2e384a92f21"), Janus.Windows.UI.Dock.PanelGroupStyle.Tab, true, new System.Drawing.Point(543, 536), new System.Drawing.Size(200, 200), false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("314e4eb8-de5a-415a-a882-26cb4ebfc3b4"), new System.Guid("217b3c6b-2bc1-4539-b3bb-d2e384a92f21"), -1, false);
            this.uiPanelManager.AddFloatingPanelInfo(new System.Guid("86b44ae3-6e63-4d2f-b266-8557d214c61d"), new System.Guid("217b3c6b-2bc1-4539-b3bb-d2e384a92f21"), -1, false);
            this.uiPanelManager.EndPanelInfo();
            // 
            // UiPanelLeft
            // 
            this.UiPanelLeft.AllowPanelDrag = Janus.Windows.UI.InheritableBoolean.False;
            this.UiPanelLeft.AllowPanelDrop = Janus.Windows.UI.InheritableBoolean.False;
            this.UiPanelLeft.AllowResize = Janus.Windows.UI.InheritableBoolean.False;
            this.UiPanelLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.UiPanelLeft.CaptionDoubleClickAction = Janus.Windows.UI.Dock.CaptionDoubleClickAction.None;
            this.UiPanelLeft.CaptionStyle = Janus.Windows.UI.Dock.PanelCaptionStyle.Dark;
            this.UiPanelLeft.CloseButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.UiPanelLeft.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UiPanelLeft.Image = ((System.Drawing.Image)(resources.GetObject("UiPanelLeft.Image")));
            this.UiPanelLeft.InnerContainer = this.UiPanelLeftContainer;
            this.UiPanelLeft.Location = new System.Drawing.Point(3, 149);
            this.UiPanelLeft.MaximumSize = new System.Drawing.Size(434, 624);
            this.UiPanelLeft.MinimumSize = new System.Drawing.Size(434, 624);
            this.UiPanelLeft.Name = "UiPanelLeft";
            this.UiPanelLeft.Size = new System.Drawing.Size(438, 600);
            this.UiPanelLeft.TabIndex = 1;
            this.UiPanelLeft.Tag = "DosimeterPanel";
            this.UiPanelLeft.Text = "Dosimeter";
            // 
            // UiPanelLeftContainer
            // 
            this.UiPanelLeftContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UiPanelLeftContainer.Controls.Add(this.uiGroupBoxRoot);
            this.UiPanelLeftContainer.Location = new System.Drawing.Point(1, 23);
            this.UiPanelLeftContainer.Name = "UiPanelLeftContainer";
            this.UiPanelLeftContainer.Size = new System.Drawing.Size(432, 576);
            this.UiPanelLeftContainer.TabIndex = 0;
            // 
            // uiGroupBoxRoot
            // 
            this.uiGroupBoxRoot.BackColor = System.Drawing.SystemColors.Control;
            this.uiGroupBoxRoot.BackgroundStyle = Janus.Windows.EditControls.BackgroundStyle.ExplorerBarGroupBackground;
            this.uiGroupBoxRoot.Controls.Add(this.infoPanel);
            this.uiGroupBoxRoot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiGroupBoxRoot.FrameStyle = Janus.Windows.EditControls.FrameStyle.None;
            this.uiGroupBoxRoot.Location = new System.Drawing.Point(0, 0);
            this.uiGroupBoxRoot.Margin = new System.Windows.Forms.Padding(0);
            this.uiGroupBoxRoot.Name = "uiGroupBoxRoot";
            this.uiGroupBoxRoot.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiGroupBoxRoot.Size = new System.Drawing.Size(432, 576);
            this.uiGroupBoxRoot.TabIndex = 0;
            this.uiGroupBoxRoot.VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
            // 
            // infoPanel
            // 
            this.infoPanel.AnnualAllowedDoseText = null;
            this.infoPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.infoPanel.BackColor = System.Drawing.Color.Transparent;
            this.infoPanel.ClearSelectionText = "Clear Selection";
            this.infoPanel.ConnectFailure = null;
            this.infoPanel.CurrentDoseIsText = null;
            this.infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoPanel.DoseInfoText = "Dose Info";
            this.infoPanel.DoseManager = null;
            this.infoPanel.DosimeterInfoText = null;
            this.infoPanel.LastResetText = null;
            this.infoPanel.Location = new System.Drawing.Point(0, 0);
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.NoAnnualAllowedDoseText = null;
            this.infoPanel.PDMConnectFailure = null;
            this.infoPanel.ReadOnly = true;
            this.infoPanel.Size = new System.Drawing.Size(432, 576);
            this.infoPanel.TabIndex = 0;
            this.infoPanel.Tag = "InfoPanel";
            this.infoPanel.TotalDoseText = null;
            this.infoPanel.TripDoseText = null;
            // 
            // uiPanelGroup1
            // 
            this.uiPanelGroup1.AllowPanelDrag = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelGroup1.AllowPanelDrop = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelGroup1.AutoHideButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelGroup1.CaptionDoubleClickAction = Janus.Windows.UI.Dock.CaptionDoubleClickAction.None;
            this.uiPanelGroup1.CloseButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelGroup1.GroupStyle = Janus.Windows.UI.Dock.PanelGroupStyle.Tab;
            this.uiPanelGroup1.Location = new System.Drawing.Point(441, 149);
            this.uiPanelGroup1.Name = "uiPanelGroup1";
            this.uiPanelGroup1.SelectedPanel = this.uiPanelDoseGraph;
            this.uiPanelGroup1.Size = new System.Drawing.Size(931, 600);
            this.uiPanelGroup1.TabAlignment = Janus.Windows.UI.Dock.TabAlignment.Bottom;
            this.uiPanelGroup1.TabIndex = 2;
            // 
            // uiPanelDoseGraph
            // 
            this.uiPanelDoseGraph.AllowPanelDrag = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGraph.AllowPanelDrop = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGraph.AutoHideButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGraph.CaptionDoubleClickAction = Janus.Windows.UI.Dock.CaptionDoubleClickAction.None;
            this.uiPanelDoseGraph.CaptionVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGraph.CloseButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGraph.Image = ((System.Drawing.Image)(resources.GetObject("uiPanelDoseGraph.Image")));
            this.uiPanelDoseGraph.InnerContainer = this.uiPanelDoseGraphContainer;
            this.uiPanelDoseGraph.Location = new System.Drawing.Point(0, 21);
            this.uiPanelDoseGraph.Name = "uiPanelDoseGraph";
            this.uiPanelDoseGraph.Size = new System.Drawing.Size(931, 579);
            this.uiPanelDoseGraph.TabIndex = 0;
            this.uiPanelDoseGraph.Tag = "DoseGraphPanel";
            this.uiPanelDoseGraph.Text = "Dose Graph";
            this.uiPanelDoseGraph.Enter += new System.EventHandler(this.uiPanelDoseGraph_Enter);
            // 
            // uiPanelDoseGraphContainer
            // 
            this.uiPanelDoseGraphContainer.Controls.Add(this.doseGraph);
            this.uiPanelDoseGraphContainer.Location = new System.Drawing.Point(1, 1);
            this.uiPanelDoseGraphContainer.Name = "uiPanelDoseGraphContainer";
            this.uiPanelDoseGraphContainer.Size = new System.Drawing.Size(929, 577);
            this.uiPanelDoseGraphContainer.TabIndex = 0;
            // 
            // doseGraph
            // 
            this.doseGraph.AccumulatedDoseOverlayText = null;
            this.doseGraph.Back = null;
            this.doseGraph.ColorScheme = null;
            this.doseGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doseGraph.DoseLabelInterval = null;
            this.doseGraph.DoseManager = null;
            this.doseGraph.DoseRateText = "Dose Rate [µSv/h]";
            this.doseGraph.DoseText = "Dose [µSv]";
            this.doseGraph.Forward = null;
            this.doseGraph.Location = new System.Drawing.Point(0, 0);
            this.doseGraph.Name = "doseGraph";
            this.doseGraph.PanSpan = System.TimeSpan.Parse("00:00:00");
            this.doseGraph.Size = new System.Drawing.Size(929, 577);
            this.doseGraph.TabIndex = 0;
            this.doseGraph.Tag = "DoseGraph";
            this.doseGraph.TimeText = null;
            this.doseGraph.VisualStyleManager = null;
            this.doseGraph.WeekText = null;
            this.doseGraph.NavigationStarted += new System.EventHandler<DoseViewer.Controls.GraphNavigationEventArgs>(this.doseGraph_NavigationStarted);
            this.doseGraph.NavigationFinished += new System.EventHandler<DoseViewer.Controls.GraphNavigationEventArgs>(this.doseGraph_NavigationFinished);
            // 
            // uiPanelDoseGrid
            // 
            this.uiPanelDoseGrid.AllowPanelDrag = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGrid.AllowPanelDrop = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGrid.AutoHideButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGrid.CaptionDoubleClickAction = Janus.Windows.UI.Dock.CaptionDoubleClickAction.None;
            this.uiPanelDoseGrid.CaptionVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGrid.CloseButtonVisible = Janus.Windows.UI.InheritableBoolean.False;
            this.uiPanelDoseGrid.Image = ((System.Drawing.Image)(resources.GetObject("uiPanelDoseGrid.Image")));
            this.uiPanelDoseGrid.InnerContainer = this.UiPanelMainContainer;
            this.uiPanelDoseGrid.Location = new System.Drawing.Point(0, 21);
            this.uiPanelDoseGrid.Name = "uiPanelDoseGrid";
            this.uiPanelDoseGrid.Size = new System.Drawing.Size(931, 579);
            this.uiPanelDoseGrid.TabIndex = 0;
            this.uiPanelDoseGrid.Tag = "DoseHistoryPanel";
            this.uiPanelDoseGrid.Text = "Dose History";
            this.uiPanelDoseGrid.Enter += new System.EventHandler(this.uiPanelDoseGrid_Enter);
            // 
            // UiPanelMainContainer
            // 
            this.UiPanelMainContainer.Controls.Add(this.doseLogGrid);
            this.UiPanelMainContainer.Location = new System.Drawing.Point(1, 1);
            this.UiPanelMainContainer.Name = "UiPanelMainContainer";
            this.UiPanelMainContainer.Size = new System.Drawing.Size(929, 577);
            this.UiPanelMainContainer.TabIndex = 0;
            // 
            // doseLogGrid
            // 
            this.doseLogGrid.AccumulatedDoseOverlayText = null;
            this.doseLogGrid.ColorScheme = null;
            this.doseLogGrid.CopyText = "&Copy";
            this.doseLogGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doseLogGrid.DoseGraph = this.doseGraph;
            this.doseLogGrid.DoseManager = null;
            this.doseLogGrid.DoseRateText = "Dose Rate [µSv/h]";
            this.doseLogGrid.DoseText = "Dose [µSv]";
            this.doseLogGrid.EndTimeText = "End Time";
            this.doseLogGrid.FilterTimeRangeText = "&Filter Time Range";
            this.doseLogGrid.FirstVisibleRow = 0;
            this.doseLogGrid.Location = new System.Drawing.Point(0, 0);
            this.doseLogGrid.Name = "doseLogGrid";
            this.doseLogGrid.Size = new System.Drawing.Size(929, 577);
            this.doseLogGrid.StartTimeText = "Start Time";
            this.doseLogGrid.TabIndex = 0;
            this.doseLogGrid.Tag = "DoseGraph, DoseGrid";
            this.doseLogGrid.TimeText = null;
            this.doseLogGrid.VisualStyleManager = null;
            this.doseLogGrid.WeekText = null;
            // 
            // uiPanelYear
            // 
            this.uiPanelYear.InnerContainer = this.uiPanelMonthsContainer;
            this.uiPanelYear.Location = new System.Drawing.Point(0, 0);
            this.uiPanelYear.Name = "uiPanelYear";
            this.uiPanelYear.Size = new System.Drawing.Size(253, 170);
            this.uiPanelYear.TabIndex = 4;
            this.uiPanelYear.Text = "Year";
            // 
            // uiPanelMonthsContainer
            // 
            this.uiPanelMonthsContainer.Location = new System.Drawing.Point(0, 0);
            this.uiPanelMonthsContainer.Name = "uiPanelMonthsContainer";
            this.uiPanelMonthsContainer.Size = new System.Drawing.Size(253, 170);
            this.uiPanelMonthsContainer.TabIndex = 0;
            // 
            // uiPanelMonth
            // 
            this.uiPanelMonth.InnerContainer = this.uiPanelMonthContainer;
            this.uiPanelMonth.Location = new System.Drawing.Point(0, 174);
            this.uiPanelMonth.Name = "uiPanelMonth";
            this.uiPanelMonth.Size = new System.Drawing.Size(253, 169);
            this.uiPanelMonth.TabIndex = 4;
            this.uiPanelMonth.Text = "Month";
            // 
            // uiPanelMonthContainer
            // 
            this.uiPanelMonthContainer.Location = new System.Drawing.Point(0, 0);
            this.uiPanelMonthContainer.Name = "uiPanelMonthContainer";
            this.uiPanelMonthContainer.Size = new System.Drawing.Size(253, 169);
            this.uiPanelMonthContainer.TabIndex = 0;
            // 
            // uiPanelWeek
            // 
            this.uiPanelWeek.InnerContainer = this.uiPanelWeekContainer;
            this.uiPanelWeek.Location = new System.Drawing.Point(0, 347);
            this.uiPanelWeek.Name = "uiPanelWeek";
            this.uiPanelWeek.Size = new System.Drawing.Size(253, 169);
            this.uiPanelWeek.TabIndex = 4;
            this.uiPanelWeek.Text = "Week";
            // 
            // uiPanelWeekContainer
            // 
            this.uiPanelWeekContainer.Controls.Add(this.timeLine1);
            this.uiPanelWeekContainer.Location = new System.Drawing.Point(0, 0);
            this.uiPanelWeekContainer.Name = "uiPanelWeekContainer";
            this.uiPanelWeekContainer.Size = new System.Drawing.Size(253, 169);
            this.uiPanelWeekContainer.TabIndex = 0;
            // 
            // timeLine1
            // 
            this.timeLine1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // 
            // 
            this.timeLine1.DropDownCalendar.Name = "timeLine1DropDownCalendar";
            this.timeLine1.FirstDate = new System.DateTime(2008, 8, 29, 0, 0, 0, 0);
            this.timeLine1.Location = new System.Drawing.Point(0, 0);
            this.timeLine1.Name = "timeLine1";
            this.timeLine1.Size = new System.Drawing.Size(253, 169);
            this.timeLine1.TabIndex = 0;
            this.timeLine1.Text = "timeLine1";
            this.timeLine1.TooltipFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // iDoseLogBindingSource
            // 
            this.iDoseLogBindingSource.DataSource = typeof(AlertLib.PAL.IDoseLog);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "alertx";
            this.saveFileDialog.Filter = "PDM Files|*.pdm|CSV Files|*.csv|All Files|*.*";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Dosimeter Files|*.pdm|All Files|*.*";
            // 
            // colorDialog
            // 
            this.colorDialog.FullOpen = true;
            // 
            // ribbon
            // 
            this.ribbon.ControlBoxMenu.BottomCommands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdExit,
            this.cmdProgramOptions});
            this.ribbon.ControlBoxMenu.RightCommands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.separatorCommand3});
            this.ribbon.ControlBoxMenu.SuperTipSettings.ImageListProvider = this.ribbon.ControlBoxMenu;
            this.ribbon.Controls.Add(this.ccStartDate);
            this.ribbon.Controls.Add(this.ccEndDate);
            this.ribbon.Location = new System.Drawing.Point(0, 0);
            this.ribbon.Name = "ribbon";
            this.ribbon.Office2007ColorScheme = Janus.Windows.Ribbon.Office2007ColorScheme.White;
            this.ribbon.ShowCustomizeButton = false;
            this.ribbon.Size = new System.Drawing.Size(1375, 146);
            // 
            // 
            // 
            this.ribbon.SuperTipComponent.AutoPopDelay = 9000;
            this.ribbon.SuperTipComponent.Font = new System.Drawing.Font("Arial", 8.25F);
            this.ribbon.SuperTipComponent.ImageList = null;
            this.ribbon.SuperTipComponent.Office2007ColorScheme = Janus.Windows.Common.Office2007ColorScheme.White;
            this.ribbon.TabIndex = 0;
            this.ribbon.Tabs.AddRange(new Janus.Windows.Ribbon.RibbonTab[] {
            this.ribbonTab1});
            this.ribbon.ClientSizeChanged += new System.EventHandler(this.Ribbon_ClientSizeChanged);
            // 
            // cmdExit
            // 
            this.cmdExit.Image = ((System.Drawing.Image)(resources.GetObject("cmdExit.Image")));
            this.cmdExit.Key = "Exit";
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.SuperTipSettings.ImageListProvider = this.cmdExit;
            this.cmdExit.Text = "Exit";
            this.cmdExit.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdExit_Click);
            // 
            // cmdProgramOptions
            // 
            this.cmdProgramOptions.Image = ((System.Drawing.Image)(resources.GetObject("cmdProgramOptions.Image")));
            this.cmdProgramOptions.Key = "dropDownCommand1";
            this.cmdProgramOptions.Name = "cmdProgramOptions";
            this.cmdProgramOptions.SuperTipSettings.ImageListProvider = this.cmdProgramOptions;
            this.cmdProgramOptions.Text = "Program Options";
            this.cmdProgramOptions.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdProgramOptions_Click);
            // 
            // separatorCommand3
            // 
            this.separatorCommand3.Key = "separatorCommand3";
            this.separatorCommand3.Name = "separatorCommand3";
            // 
            // ccStartDate
            // 
            // 
            // 
            // 
            this.ccStartDate.DropDownCalendar.Office2007ColorScheme = Janus.Windows.CalendarCombo.Office2007ColorScheme.Default;
            this.ccStartDate.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.ccStartDate.Location = new System.Drawing.Point(314, 60);
            this.ccStartDate.Name = "ccStartDate";
            this.ccStartDate.Office2007ColorScheme = Janus.Windows.CalendarCombo.Office2007ColorScheme.Default;
            this.ccStartDate.Size = new System.Drawing.Size(100, 20);
            this.ccStartDate.TabIndex = 1;
            this.ccStartDate.Tag = "AdvancedNavigationStart";
            this.ccStartDate.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.ccStartDate.ValueChanged += new System.EventHandler(this.advancedNavigation_ValueChanged);
            // 
            // ccEndDate
            // 
            // 
            // 
            // 
            this.ccEndDate.DropDownCalendar.Office2007ColorScheme = Janus.Windows.CalendarCombo.Office2007ColorScheme.Default;
            this.ccEndDate.DropDownCalendar.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.ccEndDate.Location = new System.Drawing.Point(314, 82);
            this.ccEndDate.Name = "ccEndDate";
            this.ccEndDate.Office2007ColorScheme = Janus.Windows.CalendarCombo.Office2007ColorScheme.Default;
            this.ccEndDate.Size = new System.Drawing.Size(100, 20);
            this.ccEndDate.TabIndex = 2;
            this.ccEndDate.Tag = "AdvancedNavigationEnd";
            this.ccEndDate.VisualStyle = Janus.Windows.CalendarCombo.VisualStyle.Office2007;
            this.ccEndDate.ValueChanged += new System.EventHandler(this.advancedNavigation_ValueChanged);
            // 
            // ribbonTab1
            // 
            this.ribbonTab1.Groups.AddRange(new Janus.Windows.Ribbon.RibbonGroup[] {
            this.ribbonGroupNavigation,
            this.ribbonGroupNavigationAdvanced,
            this.ribbonGroupDataFilter,
            this.ribbonGroupExport,
            this.ribbonGroupHelp});
            this.ribbonTab1.Key = "ribbonTab1";
            this.ribbonTab1.Name = "ribbonTab1";
            this.ribbonTab1.Text = "";
            // 
            // ribbonGroupNavigation
            // 
            this.ribbonGroupNavigation.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdZoomBack,
            this.cmdZoomForward,
            this.cmdHome,
            this.cmdLeft,
            this.cmdRight,
            this.separatorCommand2,
            this.cbQuickNav,
            this.cbQuickNav2});
            this.ribbonGroupNavigation.DialogButtonSuperTipSettings.ImageListProvider = this.ribbonGroupNavigation;
            this.ribbonGroupNavigation.Image = ((System.Drawing.Image)(resources.GetObject("ribbonGroupNavigation.Image")));
            this.ribbonGroupNavigation.Key = "ribbonGroup3";
            this.ribbonGroupNavigation.Name = "ribbonGroupNavigation";
            this.ribbonGroupNavigation.SuperTipSettings.ImageListProvider = this.ribbonGroupNavigation;
            this.ribbonGroupNavigation.Text = "Navigation";
            // 
            // cmdZoomBack
            // 
            this.cmdZoomBack.Image = ((System.Drawing.Image)(resources.GetObject("cmdZoomBack.Image")));
            this.cmdZoomBack.Key = "ZoomBackCommand";
            this.cmdZoomBack.Name = "cmdZoomBack";
            this.cmdZoomBack.SuperTipSettings.HeaderText = "Zoom Back";
            this.cmdZoomBack.SuperTipSettings.ImageListProvider = this.cmdZoomBack;
            this.cmdZoomBack.SuperTipSettings.Text = "Zooms back to where you were before you last zoomed in the graph.";
            this.cmdZoomBack.Text = "Undo Zoom";
            this.cmdZoomBack.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdZoomBack_Click);
            // 
            // cmdZoomForward
            // 
            this.cmdZoomForward.Image = ((System.Drawing.Image)(resources.GetObject("cmdZoomForward.Image")));
            this.cmdZoomForward.Key = "ZoomForwardCommand";
            this.cmdZoomForward.Name = "cmdZoomForward";
            this.cmdZoomForward.SuperTipSettings.HeaderText = "Zoom Forward";
            this.cmdZoomForward.SuperTipSettings.ImageListProvider = this.cmdZoomForward;
            this.cmdZoomForward.SuperTipSettings.Text = "Zooms back to where you were after you last pressed the Zoom Back button.";
            this.cmdZoomForward.Text = "Redo Zoom";
            this.cmdZoomForward.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.ZoomForward_Click);
            // 
            // cmdHome
            // 
            this.cmdHome.Image = ((System.Drawing.Image)(resources.GetObject("cmdHome.Image")));
            this.cmdHome.Key = "HomeCommand";
            this.cmdHome.Name = "cmdHome";
            this.cmdHome.SuperTipSettings.HeaderText = "Zoom All";
            this.cmdHome.SuperTipSettings.ImageListProvider = this.cmdHome;
            this.cmdHome.SuperTipSettings.Text = "Zooms out so you can see all the dose in the dosimeter's dose log during the dosimeter's life time.";
            this.cmdHome.Text = "Zoom All";
            this.cmdHome.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.Home_Click);
            // 
            // cmdLeft
            // 
            this.cmdLeft.Image = ((System.Drawing.Image)(resources.GetObject("cmdLeft.Image")));
            this.cmdLeft.Key = "LeftCommand";
            this.cmdLeft.Name = "cmdLeft";
            this.cmdLeft.SuperTipSettings.HeaderText = "Left";
            this.cmdLeft.SuperTipSettings.ImageListProvider = this.cmdLeft;
            this.cmdLeft.SuperTipSettings.Text = "Pans the graph backwards in time.";
            this.cmdLeft.Text = "Left";
            this.cmdLeft.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.Left_Click);
            // 
            // cmdRight
            // 
            this.cmdRight.Image = ((System.Drawing.Image)(resources.GetObject("cmdRight.Image")));
            this.cmdRight.Key = "CommandRight";
            this.cmdRight.Name = "cmdRight";
            this.cmdRight.SuperTipSettings.HeaderText = "Right";
            this.cmdRight.SuperTipSettings.ImageListProvider = this.cmdRight;
            this.cmdRight.SuperTipSettings.Text = "Pans the graph forward in time.";
            this.cmdRight.Text = "Right";
            this.cmdRight.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.Right_Click);
            // 
            // separatorCommand2
            // 
            this.separatorCommand2.Key = "separatorCommand2";
            this.separatorCommand2.Name = "separatorCommand2";
            // 
            // cbQuickNav
            // 
            this.cbQuickNav.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdDay,
            this.cmdWeek});
            this.cbQuickNav.Key = "commandBox1";
            this.cbQuickNav.Name = "cbQuickNav";
            // 
            // cmdDay
            // 
            this.cmdDay.Key = "DayCommand";
            this.cmdDay.Name = "cmdDay";
            this.cmdDay.SizeStyle = Janus.Windows.Ribbon.CommandSizeStyle.Small;
            this.cmdDay.SuperTipSettings.ImageListProvider = this.cmdDay;
            this.cmdDay.Text = "Day";
            this.cmdDay.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdDay_Click);
            // 
            // cmdWeek
            // 
            this.cmdWeek.Key = "WeekCommand";
            this.cmdWeek.Name = "cmdWeek";
            this.cmdWeek.SizeStyle = Janus.Windows.Ribbon.CommandSizeStyle.Small;
            this.cmdWeek.SuperTipSettings.ImageListProvider = this.cmdWeek;
            this.cmdWeek.Text = "Week";
            this.cmdWeek.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdWeek_Click);
            // 
            // cbQuickNav2
            // 
            this.cbQuickNav2.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdMonth,
            this.cmdYear});
            this.cbQuickNav2.Key = "cbQuickNav2";
            this.cbQuickNav2.Name = "cbQuickNav2";
            // 
            // cmdMonth
            // 
            this.cmdMonth.Key = "MonthCommand";
            this.cmdMonth.Name = "cmdMonth";
            this.cmdMonth.SizeStyle = Janus.Windows.Ribbon.CommandSizeStyle.Small;
            this.cmdMonth.SuperTipSettings.ImageListProvider = this.cmdMonth;
            this.cmdMonth.Text = "Month";
            this.cmdMonth.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdMonth_Click);
            // 
            // cmdYear
            // 
            this.cmdYear.Key = "cmdYear";
            this.cmdYear.Name = "cmdYear";
            this.cmdYear.SizeStyle = Janus.Windows.Ribbon.CommandSizeStyle.Small;
            this.cmdYear.SuperTipSettings.ImageListProvider = this.cmdYear;
            this.cmdYear.Text = "Year";
            this.cmdYear.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdYear_Click);
            // 
            // ribbonGroupNavigationAdvanced
            // 
            this.ribbonGroupNavigationAdvanced.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdStartDate,
            this.cmdEndDate});
            this.ribbonGroupNavigationAdvanced.DialogButtonSuperTipSettings.ImageListProvider = this.ribbonGroupNavigationAdvanced;
            this.ribbonGroupNavigationAdvanced.Image = ((System.Drawing.Image)(resources.GetObject("ribbonGroupNavigationAdvanced.Image")));
            this.ribbonGroupNavigationAdvanced.Key = "ribbonGroup1";
            this.ribbonGroupNavigationAdvanced.Name = "ribbonGroupNavigationAdvanced";
            this.ribbonGroupNavigationAdvanced.SuperTipSettings.ImageListProvider = this.ribbonGroupNavigationAdvanced;
            this.ribbonGroupNavigationAdvanced.Text = "Advanced Navigation";
            // 
            // cmdStartDate
            // 
            this.cmdStartDate.Control = this.ccStartDate;
            this.cmdStartDate.Key = "containerControlCommand1";
            this.cmdStartDate.Name = "cmdStartDate";
            this.cmdStartDate.SuperTipSettings.ImageListProvider = this.cmdStartDate;
            this.cmdStartDate.Text = "";
            // 
            // cmdEndDate
            // 
            this.cmdEndDate.Control = this.ccEndDate;
            this.cmdEndDate.Key = "containerControlCommand2";
            this.cmdEndDate.Name = "cmdEndDate";
            this.cmdEndDate.SuperTipSettings.ImageListProvider = this.cmdEndDate;
            this.cmdEndDate.Text = "";
            // 
            // ribbonGroupDataFilter
            // 
            this.ribbonGroupDataFilter.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cbcAccumulatedDose,
            this.cbcAccumulatedHistory});
            this.ribbonGroupDataFilter.DialogButtonSuperTipSettings.ImageListProvider = this.ribbonGroupDataFilter;
            this.ribbonGroupDataFilter.Image = ((System.Drawing.Image)(resources.GetObject("ribbonGroupDataFilter.Image")));
            this.ribbonGroupDataFilter.Key = "ribbonGroupDataFilter";
            this.ribbonGroupDataFilter.Name = "ribbonGroupDataFilter";
            this.ribbonGroupDataFilter.SuperTipSettings.ImageListProvider = this.ribbonGroupDataFilter;
            this.ribbonGroupDataFilter.Text = "Data Filter";
            // 
            // cbcAccumulatedDose
            // 
            // 
            // 
            // 
            this.cbcAccumulatedDose.CheckBox.AutoCheck = false;
            this.cbcAccumulatedDose.CheckBox.BackColor = System.Drawing.Color.Transparent;
            this.cbcAccumulatedDose.CheckBox.Checked = true;
            this.cbcAccumulatedDose.CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbcAccumulatedDose.CheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            this.cbcAccumulatedDose.CheckBox.Location = new System.Drawing.Point(541, 59);
            this.cbcAccumulatedDose.CheckBox.Name = "cbcAccumulatedDoseCheckBox";
            this.cbcAccumulatedDose.CheckBox.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.White;
            this.cbcAccumulatedDose.CheckBox.ShowFocusRectangle = false;
            this.cbcAccumulatedDose.CheckBox.Size = new System.Drawing.Size(40, 22);
            this.cbcAccumulatedDose.CheckBox.TabIndex = 9;
            this.cbcAccumulatedDose.CheckBox.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cbcAccumulatedDose.CheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cbcAccumulatedDose_MouseDown);
            this.cbcAccumulatedDose.Checked = true;
            this.cbcAccumulatedDose.ControlWidth = 40;
            this.cbcAccumulatedDose.Key = "cbcAccumulatedDose";
            this.cbcAccumulatedDose.Name = "cbcAccumulatedDose";
            this.cbcAccumulatedDose.SuperTipSettings.ImageListProvider = this.cbcAccumulatedDose;
            this.cbcAccumulatedDose.Text = "Accumulated Dose";
            this.cbcAccumulatedDose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cbcAccumulatedDose_MouseDown);
            this.cbcAccumulatedDose.CheckedChanged += new Janus.Windows.Ribbon.CommandEventHandler(this.cbcAccumulatedDose_CheckedChanged);
            // 
            // cbcAccumulatedHistory
            // 
            // 
            // 
            // 
            this.cbcAccumulatedHistory.CheckBox.AutoCheck = false;
            this.cbcAccumulatedHistory.CheckBox.BackColor = System.Drawing.Color.Transparent;
            this.cbcAccumulatedHistory.CheckBox.Checked = true;
            this.cbcAccumulatedHistory.CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbcAccumulatedHistory.CheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            this.cbcAccumulatedHistory.CheckBox.Location = new System.Drawing.Point(541, 81);
            this.cbcAccumulatedHistory.CheckBox.Name = "cbcAccumulatedHistoryCheckBox";
            this.cbcAccumulatedHistory.CheckBox.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.White;
            this.cbcAccumulatedHistory.CheckBox.ShowFocusRectangle = false;
            this.cbcAccumulatedHistory.CheckBox.Size = new System.Drawing.Size(40, 22);
            this.cbcAccumulatedHistory.CheckBox.TabIndex = 10;
            this.cbcAccumulatedHistory.CheckBox.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cbcAccumulatedHistory.CheckBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cbcAccumulatedHistory_MouseDown);
            this.cbcAccumulatedHistory.Checked = true;
            this.cbcAccumulatedHistory.ControlWidth = 40;
            this.cbcAccumulatedHistory.Key = "cbcAccumulatedHistory";
            this.cbcAccumulatedHistory.Name = "cbcAccumulatedHistory";
            this.cbcAccumulatedHistory.SuperTipSettings.ImageListProvider = this.cbcAccumulatedHistory;
            this.cbcAccumulatedHistory.Text = "Accumulated History";
            this.cbcAccumulatedHistory.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cbcAccumulatedHistory_MouseDown);
            this.cbcAccumulatedHistory.CheckedChanged += new Janus.Windows.Ribbon.CommandEventHandler(this.cbcAccumulatedHistory_CheckedChanged);
            // 
            // ribbonGroupExport
            // 
            this.ribbonGroupExport.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdExportCsv});
            this.ribbonGroupExport.DialogButtonSuperTipSettings.ImageListProvider = this.ribbonGroupExport;
            this.ribbonGroupExport.Key = "ribbonGroupExport";
            this.ribbonGroupExport.Name = "ribbonGroupExport";
            this.ribbonGroupExport.SuperTipSettings.ImageListProvider = this.ribbonGroupExport;
            this.ribbonGroupExport.Text = "Export";
            // 
            // cmdExportCsv
            // 
            this.cmdExportCsv.Image = ((System.Drawing.Image)(resources.GetObject("cmdExportCsv.Image")));
            this.cmdExportCsv.Key = "ExportCsvCommand";
            this.cmdExportCsv.LargeImage = ((System.Drawing.Image)(resources.GetObject("cmdExportCsv.LargeImage")));
            this.cmdExportCsv.Name = "cmdExportCsv";
            this.cmdExportCsv.SuperTipSettings.ImageListProvider = this.cmdExportCsv;
            this.cmdExportCsv.Text = "Export to CSV";
            this.cmdExportCsv.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdExportCsv_Click);
            // 
            // ribbonGroupHelp
            // 
            this.ribbonGroupHelp.Commands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.btnHelpPDF});
            this.ribbonGroupHelp.DialogButtonSuperTipSettings.ImageListProvider = this.ribbonGroupHelp;
            this.ribbonGroupHelp.Image = ((System.Drawing.Image)(resources.GetObject("ribbonGroupHelp.Image")));
            this.ribbonGroupHelp.Key = "ribbonGroup1";
            this.ribbonGroupHelp.Name = "ribbonGroupHelp";
            this.ribbonGroupHelp.SuperTipSettings.ImageListProvider = this.ribbonGroupHelp;
            this.ribbonGroupHelp.Text = "Help";
            // 
            // btnHelpPDF
            // 
            this.btnHelpPDF.Image = ((System.Drawing.Image)(resources.GetObject("btnHelpPDF.Image")));
            this.btnHelpPDF.Key = "btnHelpPDF";
            this.btnHelpPDF.Name = "btnHelpPDF";
            this.btnHelpPDF.SizeStyle = Janus.Windows.Ribbon.CommandSizeStyle.Large;
            this.btnHelpPDF.SuperTipSettings.ImageListProvider = this.btnHelpPDF;
            this.btnHelpPDF.Text = "";
            this.btnHelpPDF.Click += new Janus.Windows.Ribbon.CommandEventHandler(this.cmdHelp_Click);
            // 
            // ribbonStatusBar
            // 
            this.ribbonStatusBar.ImageList = this.ilIcons;
            this.ribbonStatusBar.ImageSize = new System.Drawing.Size(16, 16);
            this.ribbonStatusBar.LeftPanelCommands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdStatusText});
            this.ribbonStatusBar.Location = new System.Drawing.Point(0, 752);
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Office2007ColorScheme = Janus.Windows.Ribbon.Office2007ColorScheme.White;
            this.ribbonStatusBar.Office2007CustomColor = System.Drawing.Color.Empty;
            this.ribbonStatusBar.RightPanelCommands.AddRange(new Janus.Windows.Ribbon.CommandBase[] {
            this.cmdProgressBar});
            this.ribbonStatusBar.ShowToolTips = false;
            this.ribbonStatusBar.Size = new System.Drawing.Size(1375, 25);
            // 
            // 
            // 
            this.ribbonStatusBar.SuperTipComponent.AutoPopDelay = 2000;
            this.ribbonStatusBar.SuperTipComponent.ImageList = null;
            this.ribbonStatusBar.TabIndex = 7;
            this.ribbonStatusBar.TabStop = false;
            this.ribbonStatusBar.Text = "ribbonStatusBar";
            this.ribbonStatusBar.UseCompatibleTextRendering = false;
            // 
            // cmdStatusText
            // 
            this.cmdStatusText.Key = "StatusText";
            this.cmdStatusText.Name = "cmdStatusText";
            this.cmdStatusText.SuperTipSettings.ImageListProvider = this.cmdStatusText;
            this.cmdStatusText.Text = "Ready";
            // 
            // cmdProgressBar
            // 
            this.cmdProgressBar.Control = this.uiProgressBar;
            this.cmdProgressBar.ControlWidth = 150;
            this.cmdProgressBar.Key = "ContainerControlCommand1";
            this.cmdProgressBar.Name = "cmdProgressBar";
            this.cmdProgressBar.SuperTipSettings.ImageListProvider = this.cmdProgressBar;
            this.cmdProgressBar.Text = " ";
            this.cmdProgressBar.Visible = false;
            // 
            // uiProgressBar
            // 
            this.uiProgressBar.Location = new System.Drawing.Point(834, 3);
            this.uiProgressBar.MaximumSize = new System.Drawing.Size(150, 19);
            this.uiProgressBar.MinimumSize = new System.Drawing.Size(150, 19);
            this.uiProgressBar.Name = "uiProgressBar";
            this.uiProgressBar.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Default;
            this.uiProgressBar.Size = new System.Drawing.Size(150, 19);
            this.uiProgressBar.TabIndex = 8;
            this.uiProgressBar.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            // 
            // containerControlCommand1
            // 
            this.containerControlCommand1.Key = "containerControlCommand1";
            this.containerControlCommand1.Name = "cmdStartDate";
            this.containerControlCommand1.SuperTipSettings.ImageListProvider = this.containerControlCommand1;
            this.containerControlCommand1.Text = "containerControlCommand1";
            // 
            // pbLogoTop
            // 
            this.pbLogoTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbLogoTop.BackColor = System.Drawing.Color.Transparent;
            this.pbLogoTop.Image = ((System.Drawing.Image)(resources.GetObject("pbLogoTop.Image")));
            this.pbLogoTop.Location = new System.Drawing.Point(798, 54);
            this.pbLogoTop.Name = "pbLogoTop";
            this.pbLogoTop.Size = new System.Drawing.Size(273, 89);
            this.pbLogoTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbLogoTop.TabIndex = 8;
            this.pbLogoTop.TabStop = false;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1375, 777);
            this.Controls.Add(this.pbLogoTop);
            this.Controls.Add(this.uiPanelGroup1);
            this.Controls.Add(this.UiPanelLeft);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.Font = new System.Drawing.Font("Arial", 8.25F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "MainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.Resize += new System.EventHandler(this.FrmMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pDMBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UiPanelLeft)).EndInit();
            this.UiPanelLeft.ResumeLayout(false);
            this.UiPanelLeftContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiGroupBoxRoot)).EndInit();
            this.uiGroupBoxRoot.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelGroup1)).EndInit();
            this.uiPanelGroup1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelDoseGraph)).EndInit();
            this.uiPanelDoseGraph.ResumeLayout(false);
            this.uiPanelDoseGraphContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelDoseGrid)).EndInit();
            this.uiPanelDoseGrid.ResumeLayout(false);
            this.UiPanelMainContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelYear)).EndInit();
            this.uiPanelYear.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelMonth)).EndInit();
            this.uiPanelMonth.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uiPanelWeek)).EndInit();
            this.uiPanelWeek.ResumeLayout(false);
            this.uiPanelWeekContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeLine1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iDoseLogBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            this.ribbon.ResumeLayout(false);
            this.ribbon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogoTop)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Janus.Windows.UI.Dock.UIPanelManager uiPanelManager;
        private Janus.Windows.UI.Dock.UIPanel uiPanelDoseGrid;
        private Janus.Windows.UI.Dock.UIPanelInnerContainer UiPanelMainContainer;
        private Janus.Windows.UI.Dock.UIPanel UiPanelLeft;
        private Janus.Windows.UI.Dock.UIPanelInnerContainer UiPanelLeftContainer;
        private System.Windows.Forms.ImageList ilIcons;
        private System.Windows.Forms.BindingSource pDMBindingSource;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.BindingSource iDoseLogBindingSource;
        private DoseViewer.Controls.DoseGraph doseGraph;
        private Janus.Windows.UI.Dock.UIPanel uiPanelYear;
        private Janus.Windows.UI.Dock.UIPanelInnerContainer uiPanelMonthsContainer;
        private Janus.Windows.UI.Dock.UIPanel uiPanelMonth;
        private Janus.Windows.UI.Dock.UIPanelInnerContainer uiPanelMonthContainer;
        private Janus.Windows.UI.Dock.UIPanel uiPanelWeek;
        private Janus.Windows.UI.Dock.UIPanelInnerContainer uiPanelWeekContainer;
        private Janus.Windows.TimeLine.TimeLine timeLine1;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private Janus.Windows.UI.Dock.UIPanel uiPanelDoseGraph;
        private Janus.Windows.UI.Dock.UIPanelInnerContainer uiPanelDoseGraphContainer;
        private DoseViewer.Controls.DoseLogGrid doseLogGrid;
        private Janus.Windows.UI.Dock.UIPanelGroup uiPanelGroup1;
        private System.Windows.Forms.ColorDialog colorDialog;
        private Janus.Windows.Ribbon.Ribbon ribbon;
        private Janus.Windows.Ribbon.RibbonTab ribbonTab1;
        private Janus.Windows.Ribbon.RibbonGroup ribbonGroupNavigation;
        private Janus.Windows.Ribbon.ButtonCommand cmdZoomBack;
        private Janus.Windows.Ribbon.ButtonCommand cmdZoomForward;
        private Janus.Windows.Ribbon.ButtonCommand cmdHome;
        private Janus.Windows.Ribbon.ButtonCommand cmdLeft;
        private Janus.Windows.Ribbon.ButtonCommand cmdRight;
        private Janus.Windows.Ribbon.CommandBox cbQuickNav;
        private Janus.Windows.Ribbon.ButtonCommand cmdDay;
        private Janus.Windows.Ribbon.ButtonCommand cmdWeek;
        private Janus.Windows.Ribbon.ButtonCommand cmdMonth;
        private Janus.Windows.Ribbon.RibbonGroup ribbonGroupNavigationAdvanced;
        private Janus.Windows.Ribbon.RibbonStatusBar ribbonStatusBar;
        private Janus.Windows.Ribbon.LabelCommand cmdStatusText;
        private Janus.Windows.EditControls.UIProgressBar uiProgressBar;
        private Janus.Windows.Ribbon.ContainerControlCommand cmdProgressBar;
        private Janus.Windows.Ribbon.SeparatorCommand separatorCommand2;
        private Janus.Windows.Ribbon.ContainerControlCommand cmdStartDate;
        private Janus.Windows.Ribbon.ContainerControlCommand cmdEndDate;
        private Janus.Windows.Ribbon.ContainerControlCommand containerControlCommand1;
        private Janus.Windows.CalendarCombo.CalendarCombo ccStartDate;
        private Janus.Windows.CalendarCombo.CalendarCombo ccEndDate;
        private DoseViewer.Controls.InfoPanel infoPanel;
        private Janus.Windows.EditControls.UIGroupBox uiGroupBoxRoot;
        private Janus.Windows.Ribbon.ButtonCommand cmdExit;
        private Janus.Windows.Ribbon.SeparatorCommand separatorCommand3;
        private Janus.Windows.Ribbon.DropDownCommand cmdProgramOptions;
        private Janus.Windows.Ribbon.RibbonGroup ribbonGroupDataFilter;
        private Janus.Windows.Ribbon.CheckBoxCommand cbcAccumulatedDose;
        private Janus.Windows.Ribbon.CheckBoxCommand cbcAccumulatedHistory;
        private Janus.Windows.Ribbon.CommandBox cbQuickNav2;
        private Janus.Windows.Ribbon.ButtonCommand cmdYear;
        private System.Windows.Forms.ToolTip toolTip;
        private Janus.Windows.Ribbon.RibbonGroup ribbonGroupHelp;
        private Janus.Windows.Ribbon.ButtonCommand btnHelpPDF;
        private System.Windows.Forms.PictureBox pbLogoTop;
        private Janus.Windows.Ribbon.RibbonGroup ribbonGroupExport;
        private Janus.Windows.Ribbon.ButtonCommand cmdExportCsv;
    }
}
