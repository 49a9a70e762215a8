using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.XtraCharts;

namespace DoseViewer.Controls
{
    /// <summary>
    /// Legend pictures of the chart's series: a line in the series colour, drawn in steps for a
    /// step-line series.
    /// </summary>
    public static class SeriesPreview
    {
        public static Image GeneratePreview(Size size, Series series)
        {
            Bitmap preview = new Bitmap(size.Width, size.Height);
            int left = 2, right = size.Width - 3, top = size.Height / 4, bottom = size.Height * 3 / 4;
            Point[] points = series.View is StepLineSeriesView
                ? new[] { new Point(left, bottom), new Point(size.Width / 2, bottom), new Point(size.Width / 2, top), new Point(right, top) }
                : new[] { new Point(left, bottom), new Point(right, top) };
            using (Graphics graphics = Graphics.FromImage(preview))
            using (Pen pen = new Pen(series.View.Color, 3))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.DrawLines(pen, points);
            }
            return preview;
        }
    }
}
