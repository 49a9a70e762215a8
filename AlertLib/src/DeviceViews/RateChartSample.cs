/*
 * Holds one chart reading and its timestamp; instances sort by time only, so samples with equal
 * times compare as equal regardless of value.
 */
using System;

namespace AlertLib.DeviceViews {
	public class RateChartSample : IComparable<RateChartSample> {
		double				val;
		DateTime		time;

		#region get'set's
		public double Value { get { return val; } set { val = value; } }

		public DateTime Time { get { return time; } set { time = value; } }
		#endregion
		public RateChartSample(double val, DateTime time) {
			this.val = val;
			this.time = time;
		}

		public int CompareTo(RateChartSample other) {
			return this.Time.CompareTo(other.Time);
		}
	}
}
