/*
 * Sets up a DevExpress chart's axes for dose readings over time. FormatYAxis either fixes each
 * value axis to a floor range or pads the observed min and max. FormatChart first widens the
 * requested time window through SetRange, which writes the adjusted bounds back to the caller. It
 * then picks an X-axis grid unit, spacing, label format and title, trying aligned hour, day, week,
 * month and year windows before falling back to duration bands. SetGraphProperties applies the
 * choice, and GetLabelTitle rewrites titles for windows that cross a day, month or year.
 */
using System;
using DevExpress.XtraCharts;

namespace AlertLib
{
    public static class ChartControlFormatter
    {
        /// <summary>
        /// Either axis may be null and is then skipped. Each min/max array is read as [min, max]
        /// and needs two items when its axis is given. The unit flags mark values in milli units,
        /// which turns off the fixed floor ranges. Exceptions thrown while setting a range are
        /// swallowed.
        /// </summary>
        public static void FormatYAxis(AxisYBase doseAxis, AxisYBase doseRateAxis, double[] doseMinMax, double[] doseRateMinMax, bool doseUnitMilli, bool doseRateUnitMilli)
        {
            if (doseAxis != null)
            {
                doseAxis.Range.AlwaysShowZeroLevel = false;
                // Non-milli doses whose maximum is below 25 get a fixed 0 to 25 scale instead of
                // one fitted to the data.
                if (doseMinMax[1] < 25 && !doseUnitMilli)
                {
                    try
                    {
                        doseAxis.GridSpacingAuto = true;
                        doseAxis.Range.Auto = false;
                        doseAxis.Range.SetMinMaxValues(0d, 25d);
                    }
                    catch { }
                }
                else
                {
                    double min = doseMinMax[0];
                    double max = doseMinMax[1];
                    double range = max - min;
                    // && binds tighter than ||, so this tests range < 10 for plain units or range
                    // < 0.1 for milli units. A narrow band is replaced by a wider padding base.
                    // Min 30 and max 34 give range 4, then (10 + 6) * 5 = 80, so the 10% padding
                    // is 8 and the axis runs 22 to 42. In milli units a range of 0.05 becomes
                    // 99.75 * 0.01 = 0.9975.
                    if (range < 10 && !doseUnitMilli || range < 0.1 && doseUnitMilli)
                    {
                        range = (10 + (10 - range)) * 5;
                        if (doseUnitMilli)
                            range *= 0.01;
                    }
                    // Adds 10% of the range, widened or not, on each side; the lower bound is then
                    // clamped at zero.
                    max += range * 0.1;
                    min -= range * 0.1;
                    try
                    {
                        doseAxis.GridSpacingAuto = true;
                        doseAxis.Range.Auto = false;
                        doseAxis.Range.SetMinMaxValues(Math.Max(min, 0), max); 
                    }
                    catch { }
                }                       
            }
            if (doseRateAxis != null)
            {
                // Non-milli dose rates whose maximum is below 150 use a fixed 0 to 150 scale.
                if (doseRateMinMax[1] < 150 && !doseRateUnitMilli)
                {
                    try
                    {
                        doseRateAxis.GridSpacingAuto = true;
                        doseRateAxis.Range.Auto = false;
                        doseRateAxis.Range.SetMinMaxValues(0d, 150d);
                    }
                    catch { }
                }
                else
                {
                    // In this branch the axis starts at zero and only the top is padded by 10%.
                    // Above 10 the top is rounded up, so 12.3 becomes 13.53 and then 14, while a
                    // milli value of 5 stays 5.5.
                    double max = doseRateMinMax[1];
                    double origmax = max;
                    max += max * 0.1;
                    if(origmax > 10)
                        max = Math.Ceiling(max);
                    try
                    {
                        doseRateAxis.Range.Auto = false;
                        doseRateAxis.Range.SetMinMaxValues(0, max);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Tells GetLabelTitle how to rewrite an axis title. NoOverlap keeps the band's own title,
        /// Day, Month and Year mark a window crossing that boundary, and Default marks a sub-day
        /// window that crosses a year.
        /// </summary>
        private enum Overlap
        {
            Year,
            Month,
            Day,
            NoOverlap,
            Default
        }

        /// <summary>
        /// Both start and end change for the caller, since SetRange may widen the window. The
        /// chart's diagram is expected to be an XYDiagram. The aligned checks run in order, and the
        /// first match returns early with its own span. Otherwise one duration band sets the axis,
        /// and the method returns a tenth of the duration.
        /// </summary>
        public static TimeSpan FormatChart(ref DateTime start, ref DateTime end, ChartControl graph, string localizedWeekString)
        {
            // End is pulled back one second while SetRange runs and is restored afterwards. For
            // 12:00:00 to 12:00:04, SetRange gets 12:00:00 to 12:00:03 and pads it to 11:59:56.5
            // to 12:00:06.5. End then becomes 12:00:07.5, giving a duration of 11 s.
            end = end.AddSeconds(-1);
            SetRange(graph, ref start, ref end);
            end = end.AddSeconds(1);
            // The week check uses this to require the window to start on the culture's first
            // weekday.
            var weekStarts = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Integer division of ticks, so duration is in whole seconds and any fraction is
            // dropped.
            var duration = (end.Ticks - start.Ticks) / TimeSpan.TicksPerSecond;
            var overlap = Overlap.NoOverlap;

            var diagram = graph.Diagram as XYDiagram;
            diagram.AxisX.DateTimeMeasureUnit = DateTimeMeasurementUnit.Second;
            diagram.AxisX.Range.SideMarginsEnabled = false;

            // 17280000 seconds is 200 days. A window crossing a year gets Year, or Default if it
            // lasts under a day. Otherwise a sub-day window crossing a month gets Month. A window
            // ending on a later day within one day gets Day: 23:00 to 01:00 the next day has a
            // duration of 7200.
            if (start.Year < end.Year && duration <= 17280000)
            {
                if (duration < 86400)
                    overlap = Overlap.Default;
                else
                    overlap = Overlap.Year;
            }

            else if (start.Day != end.Day && start.Month < end.Month && duration < 86400)
                overlap = Overlap.Month;
            else if (start.Day < end.Day && duration <= 86400)
                overlap = Overlap.Day;

            // Start lies within 5 seconds of an exact hour, on either side.
            if ((start.Minute == 59 && start.Second > 55) || (start.Minute == 0 && start.Second < 5)) //we are not off the hour
            {
                // The duration is within 5 s of one hour. If start and end both sit at minute 0,
                // the title is the start alone and one hour is returned. Otherwise the title shows
                // both times and a tenth of the duration is returned.
                if (Math.Abs(duration - 3600) < 5)
                {
                    if (start.Minute == 0 && end.Minute == 0)
                        SetGraphProperties(DateTimeMeasurementUnit.Minute, 10, start.ToString("d MMM yyyy, HH:mm"), "HH:mm:ss", graph);
                    else
                    {
                        SetGraphProperties(DateTimeMeasurementUnit.Minute, 10, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm:ss", graph);
                        return TimeSpan.FromSeconds(duration / 10);
                    }
                    return TimeSpan.FromHours(1);
                }
            }

            // The same test at midnight, with 10 s of drift allowed on a one-day duration.
            if ((start.Hour == 23 && start.Minute == 59 && start.Second > 55) || (start.Hour == 0 && start.Minute == 0 && start.Second < 5)) //we are not off the day
            {
                if (Math.Abs(duration - 3600 * 24) < 10)
                {
                    // A start second below 30 means start is just after midnight, so start names
                    // the day. Otherwise start is at 23:59:5x the day before, and end's date is
                    // the day shown.
                    if (start.Second < 30)
                        SetGraphProperties(DateTimeMeasurementUnit.Hour, 1, start.ToString("d MMM yyyy"), "HH:mm", graph);
                    else
                        SetGraphProperties(DateTimeMeasurementUnit.Hour, 1, end.ToString("d MMM yyyy"), "HH:mm", graph);
                    return new TimeSpan(1, 0, 0, 0);
                }
            }

            // The duration is within a minute of seven days, and the window starts at midnight on
            // the culture's first weekday or in the minute before it.
            if (Math.Abs(duration - 3600 * 24 * 7) < 60)
            {
                if ((start.DayOfWeek == weekStarts && start.Hour == 0 && start.Minute == 0) ||
                    (start.AddMinutes(1).DayOfWeek == weekStarts && start.Hour == 23 && start.Minute == 59))
                {
                    string week;
                    try
                    {
                        // The end label backs off one second unless end already sits at second 59,
                        // so it names the last included day. The catch builds nearly the same
                        // title with a literal Week prefix.
                        week = localizedWeekString + " " + GetWeekNumber(start) + " " + start.ToString("yyyy") + ", " + start.ToString("d MMM") +
                            " - " + (end.Second != 59 ? end.AddSeconds(-1).ToString("d MMM") : end.ToString("d MMM"));
                    }
                    catch (Exception)
                    {
                        week = "Week " + GetWeekNumber(start) + " " + start.ToString("yyyy ") + "," + start.ToString("d MMM") +
                            " - " + (end.Second != 59 ? end.AddSeconds(-1).ToString("d MMM") : end.ToString("d MMM"));
                    }
                    SetGraphProperties(DateTimeMeasurementUnit.Day, 1, week, "dddd", graph);
                    return new TimeSpan(7, 0, 0, 0);
                }
            }

            // Needs an exact match in whole seconds, so a 30-day month starting on the 1st must
            // span 2592000 s.
            if (start.Day == 1 && duration == DateTime.DaysInMonth(start.Year, start.Month) * 24 * 60 * 60) //it is approx a month
            {
                SetGraphProperties(DateTimeMeasurementUnit.Day, 1, start.ToString("MMM yyyy"), "dd", graph);
                return TimeSpan.FromDays(DateTime.DaysInMonth(start.Year, start.Month));
            }
            
            // A calendar-year window, with both ends on the first day of the year at hour 0,
            // second 0, one year apart. It returns TimeSpan.MaxValue rather than a tick interval.
            if (Math.Abs(end.Year - start.Year) == 1 && start.DayOfYear == 1 && start.Hour == 0 && start.Second == 0 && end.DayOfYear == 1 && end.Hour == 0 && end.Second == 0) 
            {
                SetGraphProperties(DateTimeMeasurementUnit.Month, 1, start.ToString("yyyy"), "MMM", graph);
                return new TimeSpan(TimeSpan.MaxValue.Ticks);
            }

            // Passes when start lies within an hour of a year change. A window of more than 360
            // and under 372 days is then shown as a year with monthly grid lines.
            if ((start.Year != start.Add(new TimeSpan(1, 0, 0)).Year || start.Year != start.Add(new TimeSpan(-1, 0, 0)).Year) && (end.Year != start.Add(new TimeSpan(1, 0, 0)).Year || end.Year != start.Add(new TimeSpan(-1, 0, 0)).Year)) //first hours of new year
            {
                if (duration > 3600 * 24 * 360 && Math.Abs(duration - 3600 * 24 * 365) < 7 * 24 * 3600) //it is approx a year
                {
                    SetGraphProperties(DateTimeMeasurementUnit.Month, 1, start.ToString("yyyy"), "MMM", graph);
                    return new TimeSpan(7, 0, 0, 0);
                }
            }

            // Each duration band picks a grid unit and step sized for the window. In the two
            // shortest bands, the title names both times when end's minute number is larger than
            // start's, and only start's minute otherwise.
            if (duration >= 10 && duration < 30) //approx 15 seconds
            {
                if (start.Minute < end.Minute) //spanning over hour
                    SetGraphProperties(DateTimeMeasurementUnit.Second, 1, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm:ss", graph);
                else
                    SetGraphProperties(DateTimeMeasurementUnit.Second, 1, GetLabelTitle(start.ToString("d MMM yyyy, HH:mm"), overlap, start, end), "HH:mm:ss", graph);
            }
            else if (duration >= 30 && duration < 60) //approx 30 seconds
            {
                if (start.Minute < end.Minute) //spanning over hour
                    SetGraphProperties(DateTimeMeasurementUnit.Second, 2, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm:ss", graph);
                else
                    SetGraphProperties(DateTimeMeasurementUnit.Second, 2, GetLabelTitle(start.ToString("d MMM yyyy, HH:mm"), overlap, start, end), "HH:mm:ss", graph);
            }
            else if (duration >= 60 && duration < 5 * 60) //approx 5 minutes
                SetGraphProperties(DateTimeMeasurementUnit.Second, 10, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm:ss", graph);
            else if (duration >= 5 * 60 && duration < 15 * 60) //approx 15 m
                SetGraphProperties(DateTimeMeasurementUnit.Second, 30, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm:ss", graph);
            else if (duration >= 15 * 60 && duration < 3600) //approx 1 h
                SetGraphProperties(DateTimeMeasurementUnit.Minute, 2, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm", graph);
            else if (duration >= 3600 && duration < 3600 * 5) //approx 5 hours
                SetGraphProperties(DateTimeMeasurementUnit.Minute, 10, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm", graph);
            else if (duration >= 3600 * 5 && duration < 3600 * 24) //approx 24 hours
                SetGraphProperties(DateTimeMeasurementUnit.Hour, 1, GetLabelTitle(start.ToString("d MMM yyyy, ") + start.ToShortTimeString() + " - " + end.ToShortTimeString(), overlap, start, end), "HH:mm", graph);
            else if (duration >= 3600 * 24 && duration < 3600 * 24 * 7) //approx 1 week
                SetGraphProperties(DateTimeMeasurementUnit.Hour, 6, GetLabelTitle(start.ToString("d MMM") + " - " + end.AddSeconds(-1).ToString("d MMM ") + start.Year, overlap, start, end), "HH:mm", graph);
            else if (duration >= 3600 * 24 * 7 && duration < 3600 * 24 * 30) //approx 30 days
                SetGraphProperties(DateTimeMeasurementUnit.Day, 1, GetLabelTitle(start.ToString("d MMM") + " - " + end.AddSeconds(-1).ToString("d MMM ") + start.Year, overlap, start, end), "dd MMM", graph);
            else if (duration >= 3600 * 24 * 30 && duration < 3600 * 24 * 30 * 2) //approx 2 months
                SetGraphProperties(DateTimeMeasurementUnit.Day, 2, GetLabelTitle(start.ToString("d MMM") + " - " + end.AddSeconds(-1).ToString("d MMM ") + start.Year, overlap, start, end), "dd MMM", graph);
            else if (duration >= 3600 * 24 * 30 * 2 && duration < 17280000) //approx half a year
                SetGraphProperties(DateTimeMeasurementUnit.Day, 7, GetLabelTitle(start.ToString("MMM yyyy") + " - " + end.AddSeconds(-1).ToString("MMM yyyy"), overlap, start, end), "dd MMM", graph);
            else if (duration >= 17280000 && duration < 3600 * 24 * 365) //approx 1 year
                SetGraphProperties(DateTimeMeasurementUnit.Month, 1, GetLabelTitle(start.ToString("MMM yyyy") + " - " + end.AddSeconds(-1).ToString("MMM yyyy"), overlap, start, end), "MMM", graph);
            else if (duration >= 3600 * 24 * 365) //more than 1 year
                SetGraphProperties(DateTimeMeasurementUnit.Quarter, 1, GetLabelTitle(start.ToString("MMM yyyy") + " - " + end.AddSeconds(-1).ToString("MMM yyyy"), overlap, start, end), "MMM yyyy", graph);
            // A tenth of the duration after integer division, so a three-hour window of 10800 s
            // gives 1080 s.
            return TimeSpan.FromSeconds(duration / 10);
        }

        /// <summary>
        /// Outside en-US, Monday to Wednesday are moved forward three days and weeks are counted
        /// with FirstFourDayWeek from Monday. This yields ISO 8601 numbering, so a late-December
        /// Monday whose Thursday falls in January counts as week 1. en-US uses FirstFullWeek with
        /// the culture's first weekday.
        /// </summary>
        public static int GetWeekNumber(DateTime datePassed)
        {
            if (!System.Globalization.CultureInfo.CurrentCulture.Name.Equals("en-US"))
            {
                var calendar = System.Globalization.CultureInfo.InvariantCulture.Calendar;
                if (calendar.GetDayOfWeek(datePassed) >= DayOfWeek.Monday && calendar.GetDayOfWeek(datePassed) <= DayOfWeek.Wednesday)
                    datePassed = datePassed.AddDays(3);
                return calendar.GetWeekOfYear(datePassed, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            }
            else
                return System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(datePassed, System.Globalization.CalendarWeekRule.FirstFullWeek, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// Turning off the automatic range and scrolling range keeps the X bounds that SetRange
        /// set, so the chart does not recompute them. Grid lines align to unit and repeat every
        /// gridspacing units, and labels use the custom labelformat string.
        /// </summary>
        private static void SetGraphProperties(DateTimeMeasurementUnit unit, double gridspacing, string title, string labelformat, ChartControl graph)
        {
            var diagram = graph.Diagram as XYDiagram;
            diagram.AxisX.Range.Auto = false;
            diagram.AxisX.Range.ScrollingRange.SideMarginsEnabled = false;
            diagram.AxisX.Range.ScrollingRange.Auto = false;
            diagram.AxisX.DateTimeGridAlignment = unit;
            diagram.AxisX.GridSpacing = gridspacing;
            diagram.AxisX.Title.Text = title;
            diagram.AxisX.Title.Visible = true;
            diagram.AxisX.DateTimeOptions.Format = DateTimeFormat.Custom;
            diagram.AxisX.DateTimeOptions.FormatString = labelformat;
        }

        /// <summary>
        /// Day and Month overlaps show date and time at both ends, with the year once at the end.
        /// Year shows dates only, and Default adds the year and time to both ends.
        /// </summary>
        private static string GetLabelTitle(string defaultString, Overlap overlap, DateTime start, DateTime end)
        {
            switch (overlap)
            {
                case Overlap.NoOverlap:
                    return defaultString;
                case Overlap.Day:
                    return start.ToString("d MMM, HH:mm") + " - " + end.ToString("d MMM, HH:mm yyyy");
                case Overlap.Month:
                    return start.ToString("d MMM, HH:mm") + " - " + end.ToString("d MMM, HH:mm yyyy");
                case Overlap.Year:
                    // end is exclusive, so one second is taken off to name the last included
                    // day.
                    return start.ToString("d MMM yyyy") + " - " + end.AddSeconds(-1).ToString("d MMM yyyy");
                case Overlap.Default:
                    return start.ToString("d MMM yyyy, HH:mm") + " - " + end.ToString("d MMM yyyy, HH:mm");
                default:
                    return defaultString;
            }
        }

        /// <summary>
        /// Enforces a minimum 10 s span centred on the window and writes the new bounds back
        /// through ref. Equal bounds first move max 10 s later, and a 4 s span gains 3 s on each
        /// side. Nothing changes when the chart has no diagram, and a failure while setting the
        /// range is ignored.
        /// </summary>
        private static void SetRange(ChartControl chartControl, ref DateTime minValue, ref DateTime maxValue)
        {
            if (chartControl.Diagram == null)
                return;
            if (minValue == maxValue)
                maxValue = maxValue.AddSeconds(10);

            double span = maxValue.Subtract(minValue).TotalSeconds;
            if (span < 10)
            {
                minValue = minValue.AddSeconds(-(10 - span) / 2);
                maxValue = maxValue.AddSeconds((10 - span) / 2);
            }
            try
            {
                var diagram = chartControl.Diagram as XYDiagram;
                diagram.AxisX.Range.SetMinMaxValues(minValue, maxValue);

            }
            catch (Exception) { }
        }
    }
}
