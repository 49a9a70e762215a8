namespace DoseViewer.Controls
{
    using DevExpress.XtraCharts;

    partial class DoseGraph
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraCharts.XYDiagram xyDiagram2 = new DevExpress.XtraCharts.XYDiagram();
            DevExpress.XtraCharts.SecondaryAxisY secondaryAxisY2 = new DevExpress.XtraCharts.SecondaryAxisY();
            DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PointSeriesLabel pointSeriesLabel3 = new DevExpress.XtraCharts.PointSeriesLabel();
            DevExpress.XtraCharts.PointOptions pointOptions3 = new DevExpress.XtraCharts.PointOptions();
            DevExpress.XtraCharts.StepLineSeriesView stepLineSeriesView3 = new DevExpress.XtraCharts.StepLineSeriesView();
            DevExpress.XtraCharts.Series series4 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PointSeriesLabel pointSeriesLabel4 = new DevExpress.XtraCharts.PointSeriesLabel();
            DevExpress.XtraCharts.PointOptions pointOptions4 = new DevExpress.XtraCharts.PointOptions();
            DevExpress.XtraCharts.LineSeriesView lineSeriesView3 = new DevExpress.XtraCharts.LineSeriesView();
            DevExpress.XtraCharts.PointSeriesLabel pointSeriesLabel5 = new DevExpress.XtraCharts.PointSeriesLabel();
            DevExpress.XtraCharts.AreaSeriesView areaSeriesView3 = new DevExpress.XtraCharts.AreaSeriesView();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DoseGraph));
            this.chartControl = new DevExpress.XtraCharts.ChartControl();
            this.managedDoseSampleBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(secondaryAxisY2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stepLineSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(areaSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.managedDoseSampleBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // chartControl
            // 
            this.chartControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.chartControl.DataSource = this.managedDoseSampleBindingSource;
            xyDiagram2.AxisX.DateTimeGridAlignment = DevExpress.XtraCharts.DateTimeMeasurementUnit.Hour;
            xyDiagram2.AxisX.DateTimeMeasureUnit = DevExpress.XtraCharts.DateTimeMeasurementUnit.Second;
            xyDiagram2.AxisX.DateTimeOptions.Format = DevExpress.XtraCharts.DateTimeFormat.General;
            xyDiagram2.AxisX.GridLines.Color = System.Drawing.Color.Gray;
            xyDiagram2.AxisX.GridLines.LineStyle.DashStyle = DevExpress.XtraCharts.DashStyle.Dash;
            xyDiagram2.AxisX.GridLines.Visible = true;
            xyDiagram2.AxisX.GridSpacingAuto = false;
            xyDiagram2.AxisX.Label.Angle = 45;
            xyDiagram2.AxisX.Label.Antialiasing = true;
            xyDiagram2.AxisX.Label.Font = new System.Drawing.Font("Arial", 8F);
            xyDiagram2.AxisX.MinorCount = 6;
            xyDiagram2.AxisX.Range.Auto = false;
            xyDiagram2.AxisX.Range.MaxValueSerializable = "10/23/2008 14:14:15.000";
            xyDiagram2.AxisX.Range.MinValueSerializable = "10/23/2008 14:14:11.000";
            xyDiagram2.AxisX.Range.ScrollingRange.SideMarginsEnabled = true;
            xyDiagram2.AxisX.Range.SideMarginsEnabled = false;
            xyDiagram2.AxisX.Title.Text = " ";
            xyDiagram2.AxisX.Title.Visible = true;
            xyDiagram2.AxisX.VisibleInPanesSerializable = "-1";
            xyDiagram2.AxisY.Alignment = DevExpress.XtraCharts.AxisAlignment.Far;
            xyDiagram2.AxisY.GridLines.Color = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            xyDiagram2.AxisY.GridLines.LineStyle.DashStyle = DevExpress.XtraCharts.DashStyle.Dash;
            xyDiagram2.AxisY.Label.Antialiasing = true;
            xyDiagram2.AxisY.Label.Font = new System.Drawing.Font("Arial", 8F);
            xyDiagram2.AxisY.NumericOptions.Format = DevExpress.XtraCharts.NumericFormat.FixedPoint;
            xyDiagram2.AxisY.Range.Auto = false;
            xyDiagram2.AxisY.Range.MaxValueSerializable = "25";
            xyDiagram2.AxisY.Range.MinValueSerializable = "0";
            xyDiagram2.AxisY.Range.ScrollingRange.SideMarginsEnabled = true;
            xyDiagram2.AxisY.Range.SideMarginsEnabled = true;
            xyDiagram2.AxisY.Title.Text = "Dose [µSv]";
            xyDiagram2.AxisY.Title.Visible = true;
            xyDiagram2.AxisY.VisibleInPanesSerializable = "-1";
            xyDiagram2.DefaultPane.BackColor = System.Drawing.Color.White;
            xyDiagram2.DefaultPane.BorderColor = System.Drawing.Color.Gray;
            xyDiagram2.DefaultPane.FillStyle.FillMode = DevExpress.XtraCharts.FillMode.Solid;
            xyDiagram2.DefaultPane.Shadow.Visible = true;
            secondaryAxisY2.Alignment = DevExpress.XtraCharts.AxisAlignment.Near;
            secondaryAxisY2.AxisID = 0;
            secondaryAxisY2.GridLines.Color = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            secondaryAxisY2.Label.Antialiasing = true;
            secondaryAxisY2.Label.Font = new System.Drawing.Font("Arial", 8F);
            secondaryAxisY2.Name = "secondaryAxisY1";
            secondaryAxisY2.NumericOptions.Format = DevExpress.XtraCharts.NumericFormat.FixedPoint;
            secondaryAxisY2.Range.Auto = false;
            secondaryAxisY2.Range.MaxValueSerializable = "150";
            secondaryAxisY2.Range.MinValueSerializable = "0";
            secondaryAxisY2.Range.ScrollingRange.SideMarginsEnabled = true;
            secondaryAxisY2.Range.SideMarginsEnabled = true;
            secondaryAxisY2.Title.Text = "Dose Rate [µSv/h]";
            secondaryAxisY2.Title.Visible = true;
            secondaryAxisY2.VisibleInPanesSerializable = "-1";
            xyDiagram2.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[] {
            secondaryAxisY2});
            this.chartControl.Diagram = xyDiagram2;
            this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartControl.HardwareAcceleration = false;
            this.chartControl.Legend.Antialiasing = true;
            this.chartControl.Legend.Font = new System.Drawing.Font("Arial", 8F);
            this.chartControl.Legend.Shadow.Visible = true;
            this.chartControl.Legend.Visible = false;
            this.chartControl.Location = new System.Drawing.Point(0, 0);
            this.chartControl.Name = "chartControl";
            this.chartControl.RefreshDataOnRepaint = false;
            this.chartControl.RuntimeSeriesSelectionMode = DevExpress.XtraCharts.SeriesSelectionMode.Series;
            series3.ArgumentDataMember = "Time";
            series3.ArgumentScaleType = DevExpress.XtraCharts.ScaleType.DateTime;
            pointSeriesLabel3.LineVisible = true;
            pointSeriesLabel3.Visible = false;
            series3.Label = pointSeriesLabel3;
            series3.LegendText = "Dose Rate [µSv/h]";
            series3.Name = "Dose Rate";
            pointOptions3.ValueNumericOptions.Format = DevExpress.XtraCharts.NumericFormat.General;
            series3.PointOptions = pointOptions3;
            series3.ValueDataMembersSerializable = "DoseRateScaled";
            stepLineSeriesView3.AxisYName = "secondaryAxisY1";
            stepLineSeriesView3.InvertedStep = true;
            stepLineSeriesView3.LineMarkerOptions.Visible = false;
            stepLineSeriesView3.LineStyle.Thickness = 3;
            series3.View = stepLineSeriesView3;
            series4.ArgumentDataMember = "Time";
            series4.ArgumentScaleType = DevExpress.XtraCharts.ScaleType.DateTime;
            pointSeriesLabel4.LineVisible = true;
            pointSeriesLabel4.Visible = false;
            series4.Label = pointSeriesLabel4;
            series4.LegendText = "Accumulated Dose [µSv]";
            series4.Name = "Dose";
            pointOptions4.ValueNumericOptions.Format = DevExpress.XtraCharts.NumericFormat.General;
            series4.PointOptions = pointOptions4;
            series4.ValueDataMembersSerializable = "DoseScaled";
            lineSeriesView3.LineMarkerOptions.Size = 2;
            lineSeriesView3.LineMarkerOptions.Visible = false;
            lineSeriesView3.LineStyle.Thickness = 3;
            series4.View = lineSeriesView3;
            this.chartControl.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series3,
        series4};
            pointSeriesLabel5.LineVisible = true;
            this.chartControl.SeriesTemplate.Label = pointSeriesLabel5;
            this.chartControl.SeriesTemplate.View = areaSeriesView3;
            this.chartControl.SideBySideEqualBarWidth = true;
            this.chartControl.Size = new System.Drawing.Size(690, 463);
            this.chartControl.TabIndex = 0;
            this.chartControl.Paint += new System.Windows.Forms.PaintEventHandler(this.chartControl1_Paint);
            this.chartControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chartControl_KeyDown);
            this.chartControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseClick);
            this.chartControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.chartControl_DoubleClick);
            this.chartControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseDown);
            this.chartControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseMove);
            this.chartControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseUp);
            // 
            // managedDoseSampleBindingSource
            // 
            this.managedDoseSampleBindingSource.DataSource = typeof(AlertLib.PAL.ManagedDoseSample);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Back");
            this.imageList.Images.SetKeyName(1, "Forward");
            this.imageList.Images.SetKeyName(2, "Home");
            this.imageList.Images.SetKeyName(3, "Zoom Back");
            this.imageList.Images.SetKeyName(4, "Zoom Forward");
            // 
            // DoseGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chartControl);
            this.Name = "DoseGraph";
            this.Size = new System.Drawing.Size(690, 463);
            ((System.ComponentModel.ISupportInitialize)(secondaryAxisY2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stepLineSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(areaSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.managedDoseSampleBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

    partial class DoseGraph
    {
        /// <summary>
        /// The DevExpress charting control used to render the chart
        /// </summary>
        private ChartControl chartControl;

        /// <summary>
        /// A BindingSource for a ManagedDoseSample
        /// </summary>
        private System.Windows.Forms.BindingSource managedDoseSampleBindingSource;

        private System.Windows.Forms.ImageList imageList;
    }
}
