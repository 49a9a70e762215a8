// Stand-in for the DevExpress chart: series bound to the chart's DataSource, their views and the legend.
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// A series takes its points from the chart's DataSource: the argument and the value are the
    /// properties named by ArgumentDataMember and ValueDataMembersSerializable of each list item.
    /// </summary>
    public class Series : ChartElement
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public string LegendText { get; set; }
        public string ArgumentDataMember { get; set; }
        public ScaleType ArgumentScaleType { get; set; }
        public string ValueDataMembersSerializable { get; set; }
        public PointSeriesLabel Label { get; set; } = new PointSeriesLabel();
        public PointOptions PointOptions { get; set; } = new PointOptions();
        public SeriesViewBase View { get; set; } = new LineSeriesView();
    }

    public class SeriesCollection : Collection<Series>
    {
        /// <summary>The series with that name, or null.</summary>
        public Series this[string name]
        {
            get
            {
                foreach (Series series in this)
                    if (series.Name == name)
                        return series;
                return null;
            }
        }
    }

    public class SeriesTemplate
    {
        public PointSeriesLabel Label { get; set; }
        public SeriesViewBase View { get; set; }
    }

    public class PointSeriesLabel : ChartElement
    {
        public bool LineVisible { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class PointOptions
    {
        public NumericOptions ValueNumericOptions { get; } = new NumericOptions();
    }

    public abstract class SeriesViewBase : ChartElement
    {
        /// <summary>Empty means the chart's default colour.</summary>
        public Color Color { get; set; }
    }

    public abstract class XYDiagramSeriesViewBase : SeriesViewBase
    {
        /// <summary>The Name of the secondary Y axis the series is drawn against; otherwise the primary one.</summary>
        public string AxisYName { get; set; }
    }

    public class LineSeriesView : XYDiagramSeriesViewBase
    {
        public LineMarkerOptions LineMarkerOptions { get; } = new LineMarkerOptions();
        public LineStyle LineStyle { get; } = new LineStyle { Thickness = 2 };
    }

    /// <summary>
    /// Holds each value until the next point; InvertedStep moves to the next value first, so each
    /// value covers the stretch that ends at its point.
    /// </summary>
    public class StepLineSeriesView : LineSeriesView
    {
        public bool InvertedStep { get; set; }
    }

    /// <summary>A line with the area below it filled.</summary>
    public class AreaSeriesView : XYDiagramSeriesViewBase
    {
    }

    public class LineMarkerOptions
    {
        public int Size { get; set; } = 8;
        public bool Visible { get; set; } = true;
    }

    public class Legend
    {
        public bool Antialiasing { get; set; }
        public Font Font { get; set; }
        public Shadow Shadow { get; } = new Shadow();
        public bool Visible { get; set; } = true;
    }
}
