// Stand-in for the DevExpress chart: the XY diagram, its axes, ranges and constant lines, drawn by ChartControl through ZedGraph.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// Chart parts the designer brackets with BeginInit/EndInit. They hold plain settings, so
    /// there is nothing to defer; the chart reads them when it draws.
    /// </summary>
    public abstract class ChartElement : ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public abstract class Diagram : ChartElement
    {
        internal ChartControl Chart { get; set; }
    }

    public class XYDiagram2D : Diagram
    {
        public XYDiagramPane DefaultPane { get; } = new XYDiagramPane();

        /// <summary>
        /// The X value under a control point, as the chart was drawn last; empty outside the plot area.
        /// </summary>
        public DiagramCoordinates PointToDiagram(Point p)
        {
            return Chart == null ? new DiagramCoordinates() : Chart.PointToDiagram(p);
        }
    }

    public class XYDiagram : XYDiagram2D
    {
        public XYDiagram()
        {
            AxisX = new AxisX { Diagram = this };
            AxisY = new AxisY { Diagram = this };
            SecondaryAxesY = new SecondaryAxisYCollection(this);
        }

        public AxisX AxisX { get; }
        public AxisY AxisY { get; }
        public SecondaryAxisYCollection SecondaryAxesY { get; }
    }

    public class SecondaryAxisYCollection : Collection<SecondaryAxisY>
    {
        private readonly XYDiagram diagram;

        internal SecondaryAxisYCollection(XYDiagram diagram)
        {
            this.diagram = diagram;
        }

        public void AddRange(SecondaryAxisY[] axes)
        {
            foreach (SecondaryAxisY axis in axes)
                Add(axis);
        }

        protected override void InsertItem(int index, SecondaryAxisY item)
        {
            item.Diagram = diagram;
            base.InsertItem(index, item);
        }
    }

    public class DiagramCoordinates
    {
        public DiagramCoordinates()
        {
            IsEmpty = true;
            DateTimeArgument = DateTime.MinValue;
        }

        internal DiagramCoordinates(DateTime argument)
        {
            DateTimeArgument = argument;
        }

        public bool IsEmpty { get; }
        public DateTime DateTimeArgument { get; }
    }

    public class XYDiagramPane
    {
        public Color BackColor { get; set; } = Color.White;
        public Color BorderColor { get; set; } = Color.Gray;
        public FillStyle FillStyle { get; } = new FillStyle();
        public Shadow Shadow { get; } = new Shadow();
    }

    public class FillStyle
    {
        public FillMode FillMode { get; set; }
    }

    public class Shadow
    {
        public bool Visible { get; set; }
    }

    public abstract class AxisBase : ChartElement
    {
        protected AxisBase()
        {
            Range = new AxisRange(this);
        }

        internal XYDiagram Diagram { get; set; }

        /// <summary>Values of this axis as the chart draws them (OLE dates on the X axis).</summary>
        internal virtual double ToDouble(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        internal virtual object FromDouble(double value)
        {
            return value;
        }

        internal virtual double Parse(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        public AxisRange Range { get; }
        public NumericOptions NumericOptions { get; } = new NumericOptions();
        public GridLines GridLines { get; } = new GridLines();
        public AxisLabel Label { get; } = new AxisLabel();
        public AxisAlignment Alignment { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>When false, grid lines are GridSpacing units apart.</summary>
        public bool GridSpacingAuto { get; set; } = true;
        public double GridSpacing { get; set; } = 1;
        public string VisibleInPanesSerializable { get; set; }
    }

    public abstract class Axis2D : AxisBase
    {
        public Title Title { get; } = new Title();
    }

    public abstract class Axis : Axis2D
    {
    }

    public class AxisX : Axis
    {
        public AxisX()
        {
            ConstantLines = new ConstantLineCollection(this);
        }

        internal override double ToDouble(object value)
        {
            return value is DateTime ? ((DateTime)value).ToOADate() : base.ToDouble(value);
        }

        internal override object FromDouble(double value)
        {
            // In this stub, every value comes back as a DateTime read as an OLE date, so the X
            // axis's MinValue and MaxValue are always dates; in DevExpress, an X axis with a
            // numeric scale gives numbers.
            return DateTime.FromOADate(value);
        }

        internal override double Parse(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture).ToOADate();
        }

        /// <summary>The unit in which arguments are measured (the chart reads them to the second).</summary>
        public DateTimeMeasurementUnit DateTimeMeasureUnit { get; set; }
        /// <summary>The unit of GridSpacing.</summary>
        public DateTimeMeasurementUnit DateTimeGridAlignment { get; set; } = DateTimeMeasurementUnit.Day;
        public DateTimeOptions DateTimeOptions { get; } = new DateTimeOptions();
        public int MinorCount { get; set; }
        /// <summary>
        /// In this stub, only the X axis has constant lines; in DevExpress, the Y axes, primary and
        /// secondary, carry ConstantLines too.
        /// </summary>
        public ConstantLineCollection ConstantLines { get; }
    }

    public abstract class AxisYBase : Axis
    {
    }

    public class AxisY : AxisYBase
    {
        public AxisY()
        {
            GridLines.Visible = true;
        }
    }

    public class SecondaryAxisY : AxisYBase
    {
        public string Name { get; set; }
        public int AxisID { get; set; }
    }

    /// <summary>
    /// The visible range of an axis. While Auto is set it spans the values of the visible series
    /// on that axis; SetMinMaxValues fixes it and clears Auto.
    /// </summary>
    public class AxisRange
    {
        private readonly AxisBase axis;
        private double min;
        private double max = 10;

        internal AxisRange(AxisBase axis)
        {
            this.axis = axis;
        }

        public bool Auto { get; set; } = true;
        public bool AlwaysShowZeroLevel { get; set; } = true;
        public bool SideMarginsEnabled { get; set; }
        public ScrollingRange ScrollingRange { get; } = new ScrollingRange();

        public object MinValue
        {
            get { return axis.FromDouble(Min); }
        }

        public object MaxValue
        {
            get { return axis.FromDouble(Max); }
        }

        public string MinValueSerializable
        {
            get { return Convert.ToString(MinValue, CultureInfo.InvariantCulture); }
            set { min = axis.Parse(value); }
        }

        public string MaxValueSerializable
        {
            get { return Convert.ToString(MaxValue, CultureInfo.InvariantCulture); }
            set { max = axis.Parse(value); }
        }

        public void SetMinMaxValues(object minValue, object maxValue)
        {
            double newMin = axis.ToDouble(minValue), newMax = axis.ToDouble(maxValue);
            if (newMin > newMax)
                throw new ArgumentException("The minimum is greater than the maximum.");
            min = newMin;
            max = newMax;
            Auto = false;
        }

        internal double Min
        {
            get
            {
                double low, high;
                if (!Auto || !DataLimits(out low, out high))
                    return min;
                return AlwaysShowZeroLevel && !(axis is AxisX) ? Math.Min(low, 0) : low;
            }
        }

        internal double Max
        {
            get
            {
                double low, high;
                return Auto && DataLimits(out low, out high) ? high : max;
            }
        }

        private bool DataLimits(out double low, out double high)
        {
            low = high = 0;
            ChartControl chart = axis.Diagram == null ? null : axis.Diagram.Chart;
            return chart != null && chart.DataLimits(axis, out low, out high);
        }
    }

    public class ScrollingRange
    {
        public bool SideMarginsEnabled { get; set; }
        public bool Auto { get; set; } = true;
    }

    public class NumericOptions
    {
        public NumericFormat Format { get; set; }
        public int Precision { get; set; } = 2;
    }

    public class DateTimeOptions
    {
        public DateTimeFormat Format { get; set; }
        public string FormatString { get; set; }
    }

    public class Title
    {
        public string Text { get; set; }
        public bool Visible { get; set; }
    }

    public class GridLines
    {
        public Color Color { get; set; } = Color.LightGray;
        public bool Visible { get; set; }
        public LineStyle LineStyle { get; } = new LineStyle();
    }

    public class AxisLabel
    {
        public int Angle { get; set; }
        public bool Antialiasing { get; set; }
        public Font Font { get; set; }
    }

    public class LineStyle
    {
        public int Thickness { get; set; } = 1;
        public DashStyle DashStyle { get; set; }
    }

    /// <summary>A vertical line drawn across the diagram at an argument value.</summary>
    public class ConstantLine
    {
        public ConstantLine(string name, object axisValue)
        {
            Name = name;
            AxisValue = axisValue;
        }

        public string Name { get; set; }
        public object AxisValue { get; set; }
        public Color Color { get; set; } = Color.Black;
        public bool ShowInLegend { get; set; }
        public LineStyle LineStyle { get; } = new LineStyle();
    }

    /// <summary>Adding or removing a line redraws the chart.</summary>
    public class ConstantLineCollection : Collection<ConstantLine>
    {
        private readonly AxisX axis;

        internal ConstantLineCollection(AxisX axis)
        {
            this.axis = axis;
        }

        protected override void InsertItem(int index, ConstantLine item)
        {
            base.InsertItem(index, item);
            Redraw();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Redraw();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Redraw();
        }

        private void Redraw()
        {
            if (axis.Diagram != null && axis.Diagram.Chart != null)
                axis.Diagram.Chart.Invalidate();
        }
    }
}
