/*
 * Holds a start and an end time and classifies points or other ranges against them;
 * ManagedDoseSample builds one per sample to get its interval length.
 */
using System;

namespace AlertLib.PAL
{
    public class TimeRange
    {
        /// <summary>
        /// The default constructor leaves both ends at the construction time, giving a range of
        /// about zero length.
        /// </summary>
        DateTime startTime = DateTime.Now;
        DateTime endTime = DateTime.Now;
        
        public TimeRange()
        {

        }
        public TimeRange(TimeRange timeRange)
        {
            this.startTime = timeRange.StartTime;
            this.endTime = timeRange.EndTime;
        }
        public TimeRange(DateTime startTime, DateTime endTime)
        {
            this.startTime = startTime;
            this.endTime = endTime;
        }        
        public TimeRange(DateTime startTime, TimeSpan timeSpan)
        {
            this.startTime = startTime;
            this.endTime = startTime.Add(timeSpan);
        }
        /// <summary>
        /// Both ends are inclusive.
        /// </summary>
        public bool Contains(DateTime time)
        {
            return this.startTime <= time && this.endTime >= time;
        }
        /// <summary>
        /// For a range whose start is before its end, only points strictly between the ends are
        /// Inside. A point on either end is Outside, e.g. 10:00 against 10:00–11:00, although
        /// Contains accepts it.
        /// </summary>
        public TimeRangeIntersectionMode ClassifyIntersection(DateTime dateTime)
        {
            if (dateTime <= this.startTime && dateTime < this.endTime
                || dateTime >= this.endTime && dateTime > this.startTime)
            {
                return TimeRangeIntersectionMode.Outside;
            }
            else if (this.startTime <= dateTime && this.endTime >= dateTime)
            {
                return TimeRangeIntersectionMode.Inside;
            }
            else
            {
                return TimeRangeIntersectionMode.Intersects;
            }
        }
        /// <summary>
        /// Touching counts as overlap: 11:00–12:00 against 10:00–11:00 is Intersects, not Outside.
        /// A range equal to this one is Inside.
        /// </summary>
        public TimeRangeIntersectionMode ClassifyIntersection(TimeRange timeRange)
        {
            if (timeRange.StartTime > this.EndTime
                || timeRange.EndTime < this.StartTime)
            {
                return TimeRangeIntersectionMode.Outside;
            }
            else if (timeRange.StartTime >= this.StartTime
                && timeRange.EndTime <= this.EndTime)
            {
                return TimeRangeIntersectionMode.Inside;
            }
            else
            {
                return TimeRangeIntersectionMode.Intersects;
            }
        }
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }
        /// <summary>
        /// Negative when EndTime is before StartTime.
        /// </summary>
        public TimeSpan TimeSpan
        {
            get { return this.endTime.Subtract(this.startTime); }
        }
    }
}
