using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevInfoPDM
{
    /// <summary>
    /// Progress bar drawn as one solid block in BarColor, so that each bar can take the colour of
    /// its level. A Value outside Minimum..Maximum draws an empty or a full bar.
    /// </summary>
    public class SmoothProgressBar : Control
    {
        private int minimum, maximum = 100, value;
        private Color barColor = Color.Green;

        public SmoothProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int Minimum { get { return minimum; } set { minimum = value; Invalidate(); } }
        public int Maximum { get { return maximum; } set { maximum = value; Invalidate(); } }
        public int Value { get { return value; } set { this.value = value; Invalidate(); } }
        public Color BarColor { get { return barColor; } set { barColor = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            float share = maximum > minimum ? (float)(Math.Min(Math.Max(value, minimum), maximum) - minimum) / (maximum - minimum) : 0;
            e.Graphics.Clear(BackColor);
            using (Brush brush = new SolidBrush(barColor))
                e.Graphics.FillRectangle(brush, 0, 0, ClientSize.Width * share, ClientSize.Height);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.SunkenOuter);
        }
    }
}
