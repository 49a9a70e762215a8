// Stand-in for the Janus WinForms suite: Janus.Windows.CalendarCombo (date picker) on a DateTimePicker.
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
    public enum VisualStyle { Standard, Office2003, Office2007, Office2010 }
    public enum Office2007ColorScheme { Default, Blue, Black, Silver, White, Custom }

    /// <summary>A date picker showing the date only; Value and ValueChanged come from the DateTimePicker.</summary>
    public class CalendarCombo : DateTimePicker
    {
        public CalendarCombo()
        {
            Format = DateTimePickerFormat.Short;
            DropDownCalendar = new DropDownCalendar();
        }

        public DropDownCalendar DropDownCalendar { get; private set; }
        public string TodayButtonText { get; set; } = "Today";
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public VisualStyle VisualStyle { get; set; }
    }

    /// <summary>Look of the calendar that drops down.</summary>
    public class DropDownCalendar
    {
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public VisualStyle VisualStyle { get; set; }
    }
}
