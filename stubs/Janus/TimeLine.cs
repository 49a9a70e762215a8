// Stand-in for the Janus WinForms suite: Janus.Windows.TimeLine (time line) as a control drawing one column per day.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.TimeLine
{
    /// <summary>Days from FirstDate onwards, one column each, with the date as heading.</summary>
    public class TimeLine : Control, ISupportInitialize
    {
        private DateTime firstDate = DateTime.Today;

        public TimeLine()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            DropDownCalendar = new MonthCalendar();
        }

        public MonthCalendar DropDownCalendar { get; private set; }
        public Font TooltipFont { get; set; }

        public DateTime FirstDate
        {
            get { return firstDate; }
            set { firstDate = value.Date; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            const int dayWidth = 80;
            int heading = Font.Height + 6;
            for (int i = 0; i * dayWidth < ClientSize.Width; i++)
            {
                Rectangle day = new Rectangle(i * dayWidth, 0, dayWidth, heading);
                e.Graphics.FillRectangle(SystemBrushes.Control, day);
                TextRenderer.DrawText(e.Graphics, firstDate.AddDays(i).ToShortDateString(), Font, day, SystemColors.ControlText);
                e.Graphics.DrawLine(SystemPens.ControlDark, day.Right - 1, 0, day.Right - 1, ClientSize.Height);
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, heading, ClientSize.Width, heading);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
