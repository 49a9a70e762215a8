// Stand-in for the DevExpress chart control: keeps the chart's settings and draws them through a ZedGraph GraphPane.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using ZedGraph;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// Draws the XY diagram on each paint and raises Paint afterwards, so handlers draw over the
    /// chart. Mouse and key events are the control's own; the arrow keys reach KeyDown.
    /// </summary>
    public class ChartControl : Control, ISupportInitialize
    {
        private Diagram diagram;
        private object dataSource;
        private int initCount;
        private GraphPane lastPane;

        public ChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public Diagram Diagram
        {
            get { return diagram; }
            set
            {
                diagram = value;
                if (diagram != null)
                    diagram.Chart = this;
                Redraw();
            }
        }

        /// <summary>A list, or a list source such as a BindingSource, whose items the series read.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                Redraw();
            }
        }

        public SeriesCollection Series { get; } = new SeriesCollection();

        public Series[] SeriesSerializable
        {
            get
            {
                Series[] series = new Series[Series.Count];
                Series.CopyTo(series, 0);
                return series;
            }
            set
            {
                Series.Clear();
                foreach (Series series in value)
                    Series.Add(series);
                Redraw();
            }
        }

        /// <summary>
        /// Kept but never read here. In DevExpress the template can build series from the data
        /// automatically, so no such series appear in this stub.
        /// </summary>
        public SeriesTemplate SeriesTemplate { get; } = new SeriesTemplate();
        public Legend Legend { get; } = new Legend();
        /// <summary>
        /// These four settings are only stored and nothing here reads them. DevExpress uses them
        /// for rendering, data refresh on repaint, runtime series selection and bar widths.
        /// </summary>
        public bool HardwareAcceleration { get; set; }
        public bool RefreshDataOnRepaint { get; set; }
        public SeriesSelectionMode RuntimeSeriesSelectionMode { get; set; }
        public bool SideBySideEqualBarWidth { get; set; }

        /// <summary>Changes between BeginInit and EndInit are drawn once, at the last EndInit.</summary>
        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (initCount > 0)
                initCount--;
            Redraw();
        }

        private void Redraw()
        {
            if (initCount == 0)
                Invalidate();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus)
                Focus();
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            XYDiagram xyDiagram = diagram as XYDiagram;
            // Only an XYDiagram is drawn. Any other diagram, such as a pie diagram that DevExpress
            // renders, leaves just the back colour here.
            if (xyDiagram != null && Width > 0 && Height > 0)
            {
                lastPane = CreatePane(xyDiagram, e.Graphics);
                lastPane.Draw(e.Graphics);
            }
            else
            {
                e.Graphics.Clear(BackColor);
            }
            base.OnPaint(e);
        }

        internal DiagramCoordinates PointToDiagram(Point p)
        {
            if (lastPane == null || !lastPane.Chart.Rect.Contains(p))
                return new DiagramCoordinates();
            DateTime argument = DateTime.FromOADate(lastPane.XAxis.Scale.ReverseTransform(p.X));
            // Arguments are measured in whole seconds.
            long ticks = (argument.Ticks + TimeSpan.TicksPerSecond / 2) / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond;
            return new DiagramCoordinates(new DateTime(ticks));
        }

        /// <summary>The smallest and largest value on an axis over its visible series; false when there is none.</summary>
        internal bool DataLimits(AxisBase axis, out double low, out double high)
        {
            low = double.MaxValue;
            high = double.MinValue;
            XYDiagram xyDiagram = diagram as XYDiagram;
            if (xyDiagram == null)
                return false;
            foreach (Series series in Series)
            {
                if (!series.Visible || !(axis is AxisX || AxisOf(xyDiagram, series) == axis))
                    continue;
                foreach (PointPair point in Points(series))
                {
                    double value = axis is AxisX ? point.X : point.Y;
                    low = Math.Min(low, value);
                    high = Math.Max(high, value);
                }
            }
            return low <= high;
        }

        private static AxisYBase AxisOf(XYDiagram xyDiagram, Series series)
        {
            XYDiagramSeriesViewBase view = series.View as XYDiagramSeriesViewBase;
            if (view != null && !string.IsNullOrEmpty(view.AxisYName))
                foreach (SecondaryAxisY axis in xyDiagram.SecondaryAxesY)
                    if (axis.Name == view.AxisYName)
                        return axis;
            return xyDiagram.AxisY;
        }

        /// <summary>Reads the series' argument and first value member from each item of DataSource.</summary>
        private PointPairList Points(Series series)
        {
            PointPairList points = new PointPairList();
            // Points come only from the chart's DataSource. Unlike DevExpress, points added to a
            // series directly, or a series' own data source, are not drawn.
            IEnumerable items = ListBindingHelper.GetList(dataSource) as IEnumerable;
            if (items == null || string.IsNullOrEmpty(series.ArgumentDataMember) ||
                string.IsNullOrEmpty(series.ValueDataMembersSerializable))
                return points;
            // Only the first value data member is read. Series that DevExpress fills from several
            // values, such as financial ones, get a single value per point here.
            string valueMember = series.ValueDataMembersSerializable.Split(';')[0];
            Type type = null;
            PropertyInfo argumentProperty = null, valueProperty = null;
            foreach (object item in items)
            {
                if (item == null)
                    continue;
                if (item.GetType() != type)
                {
                    type = item.GetType();
                    argumentProperty = type.GetProperty(series.ArgumentDataMember);
                    valueProperty = type.GetProperty(valueMember);
                }
                object argument = argumentProperty == null ? null : argumentProperty.GetValue(item, null);
                object value = valueProperty == null ? null : valueProperty.GetValue(item, null);
                if (argument != null && value != null)
                    points.Add(argument is DateTime ? ((DateTime)argument).ToOADate() : Convert.ToDouble(argument, CultureInfo.InvariantCulture),
                        Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            return points;
        }

        private GraphPane CreatePane(XYDiagram xyDiagram, Graphics g)
        {
            GraphPane pane = new GraphPane(ClientRectangle, string.Empty, string.Empty, string.Empty);
            pane.IsFontsScaled = false;
            pane.Title.IsVisible = false;
            pane.Border.IsVisible = false;
            pane.Fill = new Fill(BackColor);
            pane.Chart.Fill = new Fill(xyDiagram.DefaultPane.BackColor);
            pane.Chart.Border.Color = xyDiagram.DefaultPane.BorderColor;
            pane.Legend.IsVisible = Legend.Visible;
            SetFont(pane.Legend.FontSpec, Legend.Font, Legend.Antialiasing);

            AxisX axisX = xyDiagram.AxisX;
            SetAxis(pane.XAxis, axisX);
            // The argument axis is always a date axis here, while DevExpress also supports numeric
            // and qualitative argument scales.
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.FormatAuto = false;
            pane.XAxis.Scale.Format = axisX.DateTimeOptions.Format == DateTimeFormat.Custom ? axisX.DateTimeOptions.FormatString : "g";
            DateUnit unit = DateUnit.Day;
            if (!axisX.GridSpacingAuto)
            {
                double step = axisX.GridSpacing;
                switch (axisX.DateTimeGridAlignment)
                {
                    case DateTimeMeasurementUnit.Second: unit = DateUnit.Second; break;
                    case DateTimeMeasurementUnit.Minute: unit = DateUnit.Minute; break;
                    case DateTimeMeasurementUnit.Hour: unit = DateUnit.Hour; break;
                    case DateTimeMeasurementUnit.Month: unit = DateUnit.Month; break;
                    case DateTimeMeasurementUnit.Quarter: unit = DateUnit.Month; step *= 3; break;
                }
                pane.XAxis.Scale.MajorUnit = pane.XAxis.Scale.MinorUnit = unit;
                pane.XAxis.Scale.MajorStep = pane.XAxis.Scale.MinorStep = step;
                pane.XAxis.Scale.MinorStepAuto = false;
            }
            foreach (ConstantLine constantLine in axisX.ConstantLines)
            {
                double x = axisX.ToDouble(constantLine.AxisValue);
                LineObj line = new LineObj(constantLine.Color, x, 0, x, 1);
                line.Location.CoordinateFrame = CoordType.XScaleYChartFraction;
                line.IsClippedToChartRect = true;
                SetLine(line.Line, constantLine.LineStyle);
                pane.GraphObjList.Add(line);
            }

            // Near axes go to the left, Far axes to the right.
            List<AxisYBase> axesY = new List<AxisYBase> { xyDiagram.AxisY };
            axesY.AddRange(xyDiagram.SecondaryAxesY);
            // A place >= 0 is an index into the left axes, ~place one into the right axes.
            Dictionary<AxisYBase, int> places = new Dictionary<AxisYBase, int>();
            int leftCount = 0, rightCount = 0;
            pane.Y2Axis.IsVisible = false;
            foreach (AxisYBase axis in axesY)
            {
                ZedGraph.Axis zedAxis;
                if (axis.Alignment == AxisAlignment.Far)
                {
                    zedAxis = pane.Y2AxisList[rightCount == 0 ? 0 : pane.Y2AxisList.Add(string.Empty)];
                    places[axis] = ~rightCount++;
                }
                else
                {
                    zedAxis = pane.YAxisList[leftCount == 0 ? 0 : pane.YAxisList.Add(string.Empty)];
                    places[axis] = leftCount++;
                }
                SetAxis(zedAxis, axis);
            }
            if (leftCount == 0)
                pane.YAxis.IsVisible = false;

            foreach (Series series in Series)
            {
                if (!series.Visible)
                    continue;
                Color color = series.View.Color.IsEmpty ? Color.SteelBlue : series.View.Color;
                LineItem curve = pane.AddCurve(string.IsNullOrEmpty(series.LegendText) ? series.Name : series.LegendText,
                    Points(series), color, SymbolType.None);
                int place = places[AxisOf(xyDiagram, series)];
                curve.IsY2Axis = place < 0;
                curve.YAxisIndex = place < 0 ? ~place : place;
                curve.Line.IsAntiAlias = true;
                LineSeriesView lineView = series.View as LineSeriesView;
                if (lineView != null)
                {
                    SetLine(curve.Line, lineView.LineStyle);
                    StepLineSeriesView stepView = lineView as StepLineSeriesView;
                    if (stepView != null)
                        curve.Line.StepType = stepView.InvertedStep ? StepType.RearwardStep : StepType.ForwardStep;
                    if (lineView.LineMarkerOptions.Visible)
                    {
                        curve.Symbol.Type = SymbolType.Circle;
                        curve.Symbol.Size = lineView.LineMarkerOptions.Size;
                        curve.Symbol.Fill = new Fill(color);
                    }
                }
                if (series.View is AreaSeriesView)
                    curve.Line.Fill = new Fill(Color.FromArgb(128, color));
            }
            pane.AxisChange(g);
            // AxisChange picks the date unit from the range even when the step is fixed.
            if (!axisX.GridSpacingAuto)
                pane.XAxis.Scale.MajorUnit = pane.XAxis.Scale.MinorUnit = unit;
            return pane;
        }

        private static void SetAxis(ZedGraph.Axis zedAxis, Axis2D axis)
        {
            zedAxis.IsVisible = axis.Visible;
            zedAxis.Title.Text = axis.Title.Text;
            zedAxis.Title.IsVisible = axis.Title.Visible;
            zedAxis.Scale.Min = axis.Range.Min;
            zedAxis.Scale.Max = axis.Range.Max;
            zedAxis.Scale.MinAuto = zedAxis.Scale.MaxAuto = false;
            zedAxis.Scale.MagAuto = false;
            zedAxis.Scale.Mag = 0;
            zedAxis.Scale.FormatAuto = false;
            zedAxis.Scale.Format = axis.NumericOptions.Format == NumericFormat.FixedPoint ? "F" + axis.NumericOptions.Precision : "G";
            if (!axis.GridSpacingAuto)
            {
                zedAxis.Scale.MajorStep = axis.GridSpacing;
                zedAxis.Scale.MajorStepAuto = false;
            }
            zedAxis.MajorGrid.IsVisible = axis.GridLines.Visible;
            zedAxis.MajorGrid.Color = axis.GridLines.Color;
            zedAxis.MajorGrid.DashOn = 4;
            zedAxis.MajorGrid.DashOff = axis.GridLines.LineStyle.DashStyle == DashStyle.Dash ? 4 : 0;
            SetFont(zedAxis.Scale.FontSpec, axis.Label.Font, axis.Label.Antialiasing);
            // ZedGraph's own angle keeps the labels upright on each side; the label angle turns them from there.
            zedAxis.Scale.FontSpec.Angle += axis.Label.Angle;
            zedAxis.Title.FontSpec.Size = 10;
        }

        private static void SetFont(FontSpec fontSpec, Font font, bool antialiasing)
        {
            fontSpec.IsAntiAlias = antialiasing;
            if (font == null)
                return;
            fontSpec.Family = font.Name;
            fontSpec.Size = font.SizeInPoints;
            fontSpec.IsBold = font.Bold;
        }

        private static void SetLine(LineBase line, LineStyle style)
        {
            line.Width = style.Thickness;
            line.Style = style.DashStyle == DashStyle.Dash ? System.Drawing.Drawing2D.DashStyle.Dash : System.Drawing.Drawing2D.DashStyle.Solid;
        }
    }
}
