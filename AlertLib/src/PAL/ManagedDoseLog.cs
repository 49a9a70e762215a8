/*
 * Holds a time-ordered list of dose samples that are doubly linked through PreviousSample and
 * NextSample, and builds derived logs from it. The merge constructor walks the hour samples, takes
 * in the per-second samples inside each hour, and calls PrepareHour to rescale them or fill their
 * gaps. It then splices the gap samples in after the sample they link to and records any tolerance
 * failure in the caller's exception. Filter and Coarse build new logs for display by selecting or
 * collapsing samples. AddUnsorted, Insert and Remove never touch the links, so Index or Reindex
 * must run after them to keep the chain consistent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using AlertLib.RealPDM;

namespace AlertLib.PAL {
	/// <summary>
	/// Only the Add overloads search for a position by time. AddUnsorted appends, so callers that
	/// use it must already supply samples in time order.
	/// </summary>
	public class ManagedDoseLog: BindingList<ManagedDoseSample> {
		/// <summary>
		/// These objects are handed by reference to each sample passed to
		/// SetupSampleScaleParameters, so changing a ScaleFactor here also changes what those
		/// samples see.
		/// </summary>
		private DoseRateScaleParameters	doseRateScaleParameters = new DoseRateScaleParameters();
		private DoseScaleParameters		doseScaleParameters = new DoseScaleParameters();

		/// <summary>
		/// Spans from the first sample's StartTime to the last sample's Time. An empty log gives a
		/// default TimeRange.
		/// </summary>
		public TimeRange	TimeRange {
			get {
				if(FirstSample == null || LastSample == null) {
					return new TimeRange();
				}
				return new TimeRange(FirstSample.StartTime, LastSample.Time);
			}
		}

		/// <summary>
		/// Neighbours just outside this log. Reindex uses them to reattach both ends of the rebuilt
		/// chain.
		/// </summary>
		private ManagedDoseSample previousSample;
		private ManagedDoseSample nextSample;

		public ManagedDoseSample	PreviousSample {
			get { return previousSample; }
			internal set { previousSample = value; }
		}

		public ManagedDoseSample	NextSample {
			get { return nextSample; }
			internal set { nextSample = value; }
		}

		/// <summary>
		/// Average dose per hour over the whole log. For example, a DeltaDose of 2 over 30 minutes
		/// gives 4. Only NaN, such as zero dose over zero time, is mapped to 0.
		/// </summary>
		public double DoseRate {
			get	{
				if(LastSample == null || FirstSample == null) {
					return 0;
				}
				double rate = DeltaDose / LastSample.Time.Subtract(FirstSample.StartTime).TotalHours;
				if(Double.IsNaN(rate)) {
					return 0;
				}
				return rate;
			}
		}

		/// <summary>
		/// Adds the first sample's own DeltaDose so that the dose gathered inside the first
		/// interval is counted. For example, a first Dose of 10 with DeltaDose 1 and a last Dose of
		/// 15 give 6.
		/// </summary>
		public double DeltaDose {
			get {
				if(FirstSample != null && LastSample != null) {
					return LastSample.Dose - FirstSample.Dose + FirstSample.DeltaDose;
				}
				return 0;
			}
		}

		/// <summary>
		/// Not kept current when the list changes. It is set by UpdatePeakSample, by Filter, or by
		/// copying.
		/// </summary>
		private ManagedDoseSample peakSample;

		public ManagedDoseSample PeakSample {
			get { return peakSample; }
			internal set { peakSample = value; }
		}

		public ManagedDoseSample	FirstSample {
			get {
				return (Count == 0 ? null: this[0]);
			}
		}

		public ManagedDoseSample	LastSample {
			get {
				return (Count == 0 ? null: this[Count - 1]);
			}
		}

		public DoseRateScaleParameters	DoseRateScaleParameters {
			get { return doseRateScaleParameters; }
			set { doseRateScaleParameters = value; }
		}

		public DoseScaleParameters DoseScaleParameters {
			get { return doseScaleParameters; }
			set { doseScaleParameters = value; }
		}

		public ManagedDoseLog() {
		}

		/// <summary>
		/// Shares the same sample objects with the source and leaves their links as they are, since
		/// AddUnsorted does not index. Only the scale parameters are cloned.
		/// </summary>
		public ManagedDoseLog(ManagedDoseLog source) {
			foreach(ManagedDoseSample sample in source) {
				AddUnsorted(sample);
			}

			nextSample = source.nextSample;
			previousSample = source.previousSample;
			peakSample = source.peakSample;

			DoseRateScaleParameters =
				new DoseRateScaleParameters(source.DoseRateScaleParameters);
			DoseScaleParameters =
				new DoseScaleParameters(source.DoseScaleParameters);
		}

		/// <summary>
		/// Each pass takes the second samples at the head of secondLog that lie in the hour, adds
		/// them, and then adds the hour sample. The consumed seconds are removed from secondLog, so
		/// the next hour starts at the new head. A failed check overwrites resultException, so the
		/// last failure wins, and construction carries on.
		/// </summary>
		public ManagedDoseLog(ManagedDoseLog hourLog, ManagedDoseLog secondLog,
				ref Exception resultException) {
			ManagedDoseLog	tempLog = new ManagedDoseLog();
			ManagedDoseLog	extraLog = null;
			ManagedDoseSample	lastSample = null;
			ManagedDoseSample	previousTotalHour = null;
			DateTime		time;
			double			dose = 0;
			double			secondDose = 0;
			double			hourDose;

			// An hour with no predecessor has no known start dose, so it is added without second
			// detail.
			foreach(ManagedDoseSample hourSample in hourLog) {
				hourSample.PeakDoseRate = hourSample.DoseRate;

				if(hourSample.PreviousSample == null) {
					Index(hourSample, lastSample);
					AddUnsorted(hourSample);
					lastSample = hourSample;
					continue;
				}

				// Seconds continue the running total from the previous hour's cumulative dose.
				dose = (hourSample.PreviousSample != null ?
							hourSample.PreviousSample.Dose : 0);
				secondDose = 0;

				tempLog.Clear();

				// Stops at the first second outside the hour. This relies on secondLog being in
				// time order with earlier seconds already removed.
				foreach(ManagedDoseSample secondSample in secondLog) {
					time = secondSample.Time;

					TimeRange range = hourSample.TimeRange;
					// Moving the lower bound one second later keeps a sample stamped at the hour's
					// StartTime out of this hour.
					range.StartTime = range.StartTime.AddSeconds(1);

					if(!range.Contains(time)) {
						break;
					}

					// A second at exactly the hour's end marks the hour as duplicate. That skips
					// the end-dose check below and stops PrepareHour from hiding the hour.
					if(time == hourSample.Time) {
						hourSample.LogType = LogType.DuplicateHp10DeltaHour;
					}

					// The rate per hour divided by 3600 gives one second's dose. For example, 36
					// per hour becomes 0.01.
					hourDose = secondSample.DoseRate / 3600;
					dose += hourDose;
					secondDose += hourDose;
					secondSample.Dose = dose;

					tempLog.AddUnsorted(secondSample);
					AddUnsorted(secondSample);
					Index(secondSample, lastSample);

					lastSample = secondSample;
				}

				AddUnsorted(hourSample);

				extraLog = PrepareHour(hourSample, tempLog, secondDose,
					ref resultException);

				// This working copy is consumed from the front, so extraLog stays whole for the
				// dose sum below.
				ManagedDoseLog internalExtraLog = new ManagedDoseLog(extraLog);

				if(extraLog.Count > 0) {
					ManagedDoseSample first = internalExtraLog.FirstSample;
					int index = 0;

					// Here index equals x, so Insert(++index) puts the gap sample directly after
					// this[x], and x++ then steps over it.
					for(int x = 0; x < Count; x++) {
						if(first.PreviousSample == this[x]) {
							internalExtraLog.RemoveAt(0);
							Insert(++index, first);

							x++;

							if(extraLog.Count == 0) {
								break;
							}

							first = internalExtraLog.FirstSample;

							if(first == null) {
								break;
							}
						}

						index++;
					}
				}

				// Sums the rescaled second doses and the gap samples' DeltaDose so the total can
				// be compared with the hour's dose.
				double		detailedDose = 0;
				double		secondsPerHour = 1/3600.0;

				foreach(ManagedDoseSample detailedSample in tempLog) {
					detailedDose += detailedSample.DoseRate * secondsPerHour;
					secondLog.Remove(detailedSample);
				}
				foreach(ManagedDoseSample extraSample in extraLog) {
					detailedDose += extraSample.DeltaDose;
				}

				// Links the hour after the last second of this hour, or after the previous hour
				// when there were no seconds.
				Index(hourSample, lastSample);

				if(tempLog.Count > 0) {
					// Compares against the hour's own increment, which is its full dose when no
					// earlier hour was processed. For example, a detailed dose of 1.3 against an
					// hour of 1.0 gives 0.3, which is over the 0.256 limit.
					double	difference = detailedDose - (previousTotalHour != null ? (hourSample.Dose - previousTotalHour.Dose): hourSample.Dose);

					if(Math.Abs(difference) > 0.256) { // Dose Tolerance
						resultException = new Exception(
							String.Format(
							"Hour dose between " +
							"{0} and {1} " +
							"compared to second " +
							"dose results in a " +
							"difference of " +
							"{2:0.0} µSv.",
							hourSample.StartTime,
							hourSample.Time,
							difference));
					}

					// Compares the cumulative dose at the later of the last second and the last
					// gap sample with the hour's cumulative dose.
					if(hourSample.LogType != LogType.DuplicateHp10DeltaHour) {
						difference = (extraLog.Count == 0 || tempLog.LastSample.Time >
								extraLog.LastSample.Time ?
								tempLog.LastSample.Dose: extraLog.LastSample.Dose) -
								hourSample.Dose;
						if(Math.Abs(difference) > 0.256) { // Dose Tolerance
							resultException = new Exception(
								String.Format(
								"Hour dose between " +
								"{0} and {1} " +
								"compared to second " +
								"dose results in a " +
								"difference of " +
								"{2:0.0} µSv.",
								hourSample.StartTime,
								hourSample.Time,
								difference));
						}
					}
				}

				// This hour becomes both the base for the next hour's increment and the next chain
				// predecessor.
				previousTotalHour = lastSample = hourSample;
			}
		}

		/// <summary>
		/// Returns true when the sample is to be left out. With Unused, only duplicate hours are
		/// left out. Otherwise a sample is kept when its type matches, when it is a hidden or
		/// duplicate hour under Hp10DeltaHour, or when it is a CurrentSample.
		/// </summary>
		public static bool	IsLogTypeFiltered(LogType sampleLogType,
				LogType filterLogType) {
			if(filterLogType == LogType.Unused && sampleLogType !=
					LogType.DuplicateHp10DeltaHour) {
				return false;
			}

			if(filterLogType == sampleLogType || (filterLogType ==
					LogType.Hp10DeltaHour &&
					(sampleLogType == LogType.HiddenHp10DeltaHour ||
					sampleLogType == LogType.DuplicateHp10DeltaHour)) ||
					sampleLogType == LogType.CurrentSample) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Samples whose own span is at least sampleSpan pass through unchanged, and so do the
		/// first and last samples. Runs of shorter samples grow while each next sample lies within
		/// sampleSpan and the run's range is still shorter than sampleSpan. Each run becomes one
		/// PlotSample with the run's last dose and highest rate. For example, with a 60 s span,
		/// one-second samples collapse in groups of about sixty.
		/// </summary>
		public ManagedDoseLog	Coarse(TimeSpan sampleSpan) {
			ManagedDoseLog	finalLog = new ManagedDoseLog();
			finalLog.DoseRateScaleParameters =
				new DoseRateScaleParameters(DoseRateScaleParameters);
			finalLog.DoseScaleParameters = new DoseScaleParameters(
				DoseScaleParameters);
			finalLog.PreviousSample = PreviousSample;
			finalLog.NextSample = NextSample;

			if(Count == 0) {
				return finalLog;
			}

			TimeRange				range = new TimeRange();
			TimeSpan				rangeSpan;

			ManagedDoseLog	subLog = new ManagedDoseLog();

			for(int x = 0; x < Count;) {
				ManagedDoseSample lastRawSample = this[x];
				range.StartTime = lastRawSample.StartTime;
				range.EndTime = lastRawSample.Time;
				rangeSpan = range.TimeSpan;

				subLog.Clear();

				if(rangeSpan >= sampleSpan || x == 0 || x == Count - 1) {
					// Samples that pass through are the same objects, so the Reindex below also
					// rewrites their links.
					finalLog.AddUnsorted(lastRawSample);
					x++;
					continue;
				}

				ManagedDoseSample		highestSample = lastRawSample;

				subLog.AddUnsorted(lastRawSample);
				x++;

				while(x < Count && ((this[x].Time.Subtract(
						lastRawSample.Time) < sampleSpan) &&
						(rangeSpan < sampleSpan))) {
					lastRawSample = this[x++];
					if(lastRawSample.DoseRate > highestSample.DoseRate) {
						highestSample = lastRawSample;
					}
					range.EndTime = lastRawSample.Time;
					rangeSpan = range.TimeSpan;

					subLog.AddUnsorted(lastRawSample);

					if(x < Count && (this[x].Time.Subtract(
							lastRawSample.Time) > sampleSpan)) {
						break;
					}
				}

				ManagedDoseSample	smallSample;

				finalLog.AddUnsorted(smallSample = new ManagedDoseSample {
					Dose = subLog.LastSample.Dose,
					DoseRate = highestSample.DoseRate,
					Time = range.EndTime,
					LogType = LogType.PlotSample
				});
				finalLog.SetupSampleScaleParameters(smallSample);
			}

			// Rebuilds the chain over the new plot samples and the samples that passed through,
			// and reattaches the outer neighbours.
			finalLog.Reindex();
			finalLog.UpdatePeakSample();

			return finalLog;
		}

		/// <summary>
		/// Copies every sample that passes IsLogTypeFiltered into unFilteredLog and links the
		/// copies. It keeps the copies whose StartTime to Time lies inside range. When selection is
		/// true, scale setup and scale factors are skipped.
		/// </summary>
		public ManagedDoseLog	Filter(TimeRange range, LogType logType,
				bool selection, bool skipDetails) {
			ManagedDoseLog			finalLog = new ManagedDoseLog();
			ManagedDoseLog			unFilteredLog = new ManagedDoseLog();
			ManagedDoseSample		lastSample = null;
			long					sampleTimeTicks;

			long		start = range.StartTime.Ticks;
			long		end = range.EndTime.Ticks;

			bool		skipFilter = skipDetails;
			// Assigns both variables at once. With skipDetails and Unused, the peak is picked by
			// PeakDoseRate instead of DoseRate.
			bool		dontSortPeak = finalLog.DoseRateScaleParameters.Peak =
				skipFilter && logType == LogType.Unused;

			if(skipFilter) {
				logType = LogType.Hp10DeltaHour;
			}

			foreach(ManagedDoseSample originalSample in this) {
				if(!IsLogTypeFiltered(originalSample.LogType, logType)) {
					ManagedDoseSample	sample = new ManagedDoseSample(
						originalSample);

					PrepareSample(finalLog, sample, logType, selection);

					unFilteredLog.AddUnsorted(sample);
					Index(sample, lastSample);

					lastSample = sample;
				}
			}
			ManagedDoseSample closestSample = unFilteredLog.FirstSample;

			long		signedTicksDiff;
			long		signedMinTicksDiff = long.MaxValue;
			double		maxDoseRate = double.MinValue;

			for(int x = 0; x < unFilteredLog.Count; x++) {
				ManagedDoseSample	sample = unFilteredLog[x];
				sampleTimeTicks = sample.Time.Ticks;
				long		startTimeTicks = sample.StartTime.Ticks;
				// Tracks the earliest sample that ends at or after the range's end.
				signedTicksDiff = end - sampleTimeTicks;
				if(sampleTimeTicks >= end && Math.Abs(signedTicksDiff) <
						Math.Abs(signedMinTicksDiff)) {
					signedMinTicksDiff = signedTicksDiff;
					closestSample = sample;
				}
				if(startTimeTicks >= start && sampleTimeTicks <= end) {
					finalLog.AddUnsorted(sample);

					if(dontSortPeak && sample.PeakDoseRate > maxDoseRate ||
							!dontSortPeak && sample.DoseRate > maxDoseRate) {
						finalLog.PeakSample = sample;

						maxDoseRate = dontSortPeak ? sample.PeakDoseRate: sample.DoseRate;
					}
				}
			}

			// The neighbours come from the copies' links, so they are copies that lie outside
			// finalLog.
			if(finalLog.Count > 0) {
				finalLog.PreviousSample = finalLog[0].PreviousSample;
				finalLog.NextSample = finalLog[finalLog.Count - 1].NextSample;
			} else if(closestSample != null && !selection) {
				if(signedMinTicksDiff == long.MaxValue) {
					closestSample = unFilteredLog.LastSample;
				}
				PrepareSample(finalLog, closestSample, logType,
					selection);
				finalLog.AddUnsorted(closestSample);

				if(dontSortPeak && closestSample.PeakDoseRate > maxDoseRate ||
						!dontSortPeak && closestSample.DoseRate > maxDoseRate) {
					finalLog.PeakSample = closestSample;

					maxDoseRate = dontSortPeak ? closestSample.PeakDoseRate: closestSample.DoseRate;
				}

				finalLog.PreviousSample = closestSample.PreviousSample;
				finalLog.NextSample = closestSample.NextSample;
			}

			// Two samples on each side get this log's scale parameters.
			if(finalLog.PreviousSample != null && !selection) {
				SetupSampleScaleParameters(finalLog.PreviousSample);
				if(finalLog.PreviousSample.PreviousSample != null) {
					SetupSampleScaleParameters(
						finalLog.PreviousSample.PreviousSample);
				}
			}
			if(finalLog.NextSample != null && !selection) {
				SetupSampleScaleParameters(finalLog.NextSample);
				if(finalLog.NextSample.NextSample != null) {
					SetupSampleScaleParameters(finalLog.NextSample.NextSample);
				}
			}

			if(!selection) {
				// A factor of 0.001 applies above 999. For example, a peak of 1500 is shown as
				// 1.5. The dose factor depends on the last sample's dose.
				finalLog.DoseRateScaleParameters.ScaleFactor = maxDoseRate > 999 ? 0.001: 1;
				finalLog.DoseScaleParameters.ScaleFactor = finalLog.LastSample !=
					null ? finalLog.LastSample.Dose > 999 ? 0.001: 1: 1;
			}

			return finalLog;
		}

		/// <summary>
		/// For hour logs, each time is shifted and a sample not later than its predecessor is
		/// dropped. The next sample is then relinked to the dropped one's predecessor and its rate
		/// is recalculated, and a gap over one hour also triggers recalculation. For second logs,
		/// the conversion uses the start of each second, and samples inside the repeated window are
		/// unlinked. All removals wait until after the loop because the foreach is iterating this
		/// list.
		/// </summary>
		internal void AdjustForDST(LogType logType) {
			ManagedDoseLog		removedSamples = new ManagedDoseLog();
			bool				removedLastSample = false;

			if(logType == LogType.Hp10DeltaHour) {
				ManagedDoseSample	secondLastSample = null;

				foreach(ManagedDoseSample sample in this) {
					sample.Time =
						UTCDateTimeSerializer.ApplyDaylightChanges(sample.Time);

					if(removedLastSample) {
						Index(sample, secondLastSample.PreviousSample);
						sample.CalculateDoseRate();
						removedLastSample = false;
					}

					if(secondLastSample != null && secondLastSample.Time >=
							sample.Time) {
						removedLastSample = true;
						removedSamples.AddUnsorted(sample);
					} else if(secondLastSample != null) {
						if(sample.Time.Subtract(
								secondLastSample.Time).TotalHours > 1) {
							sample.CalculateDoseRate();
						}
					}

					secondLastSample = sample;
				}
			} else if(logType == LogType.Hp10DeltaSecond) {
				foreach(ManagedDoseSample sample in this) {
					bool	removedSecond = ShouldRemoveSecondSample(
						sample.Time.AddSeconds(-1));

					sample.Time = UTCDateTimeSerializer.ApplyDaylightChanges(
						sample.Time.AddSeconds(-1)).AddSeconds(1);

					if(removedSecond) {
						removedSamples.AddUnsorted(sample);
						if(sample.NextSample != null) {
							Index(sample.NextSample, sample.PreviousSample);
						}
					}
				}
			}

			// Samples are removed only here, after iteration has finished.
			foreach(ManagedDoseSample sample in removedSamples) {
				Remove(sample);
			}
		}

		/// <summary>
		/// Both branches end up using the daylight End. The window runs from one hour plus Delta
		/// before End up to one second before End. For example, with a Delta of 1 h and an End of
		/// 03:00, the window runs from 01:00:00 to 02:59:59. A zero Delta means no daylight saving,
		/// so the result is false.
		/// </summary>
		private static bool	ShouldRemoveSecondSample(DateTime dateTime) {
			DaylightTime		daylightTime =
				TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);

			if(daylightTime.Delta == TimeSpan.Zero) {
				return false;
			}

			bool	isSouthern = daylightTime.Start > daylightTime.End;

			DateTime	start = daylightTime.Start;
			DateTime	end = daylightTime.End;

			TimeRange	timeRange;

			if(isSouthern) {
				start = daylightTime.End;
				end = daylightTime.Start;

				// Carry timezone to common time

				start = start.Subtract(daylightTime.Delta);

				timeRange = new TimeRange(start.AddHours(-1),
					start.Add(daylightTime.Delta));
			} else {
				end = end.Subtract(daylightTime.Delta);

				timeRange = new TimeRange(end.AddHours(-1),
					end.Add(daylightTime.Delta));

			}

			timeRange.EndTime = timeRange.EndTime.AddSeconds(-1);

			return timeRange.Contains(dateTime);
		}

		/// <summary>
		/// Hidden and duplicate hours show BaseLevel under Unused and otherwise the DoseRateTemp
		/// saved by PrepareHour. Second samples use their own rate as their peak.
		/// </summary>
		private static void	PrepareSample(ManagedDoseLog log,
				ManagedDoseSample sample, LogType logType, bool selection) {
			if(sample.LogType == LogType.HiddenHp10DeltaHour ||
					sample.LogType == LogType.DuplicateHp10DeltaHour) {
				sample.DoseRate = logType == LogType.Unused ? sample.BaseLevel:
					sample.DoseRateTemp;
			} else if(sample.LogType == LogType.Hp10DeltaSecond) {
				sample.PeakDoseRate = sample.DoseRate;
			}

			if(!selection) {
				log.SetupSampleScaleParameters(sample);
			}
		}

		/// <summary>
		/// Assigns references rather than copies, so samples follow later changes to this log's
		/// parameters.
		/// </summary>
		public void	SetupSampleScaleParameters(ManagedDoseSample sample) {
			sample.DoseRateScaleParameters = DoseRateScaleParameters;
			sample.DoseScaleParameters = DoseScaleParameters;
		}

		/// <summary>
		/// Appends without searching for a position and without linking.
		/// </summary>
		public void	AddUnsorted(ManagedDoseSample sample) {
			Insert(Count, sample);
		}

		/**
		 * <code>Index</code> must be called after accessing
		 * <code>PreviousSample</code> to ensure
		 * <code>previousSample.NextSample</code> is set properly
		 */
		public void	Add(ManagedDoseSample sample) {
			// Finds the latest sample whose Time is not after the new one. On equal times it picks
			// the later index, so the new sample goes after existing ones. For example, with times
			// 1, 2 and 4, adding 3 inserts at index 2. If every sample is later, the new one goes
			// at index 0.
			ManagedDoseSample	previousSample = null;

			long				previousTimeTicks = DateTime.MinValue.Ticks;
			long				sampleTimeTicks = sample.Time.Ticks;

			long				delta;
			int					index = 0;
			int					desiredIndex = 0;

			for(index = 0; index < Count; index++) {
				delta = this[index].Time.Ticks;
				if(delta <= sampleTimeTicks && (previousSample == null ||
						delta >= previousTimeTicks)) {
					previousSample = this[index];
					previousTimeTicks = previousSample.Time.Ticks;
					desiredIndex = index + 1;
				}
			}

			sample.PreviousSample = previousSample;

			Insert(desiredIndex, sample);
		}

		/// <summary>
		/// The first sample takes the value as both its rate and its dose. A second log divides the
		/// dose by 3600, giving one second's dose from a rate per hour.
		/// </summary>
		public ManagedDoseSample	Add(LogType logType, IDoseLogSample sample) {
			ManagedDoseSample	newSample = null;

			if(Count > 0) {
				ManagedDoseSample	previousSample = null;

				long		previousTimeTicks = DateTime.MinValue.Ticks;
				long		sampleTimeTicks = sample.Time.Ticks;

				long		delta;
				int			index = 0;
				int			desiredIndex = 0;

				for(index = 0; index < Count; index++) {
					delta = this[index].Time.Ticks;
					if(delta <= sampleTimeTicks && (previousSample == null ||
							delta >= previousTimeTicks)) {
						previousSample = this[index];
						previousTimeTicks = previousSample.Time.Ticks;
						desiredIndex = index + 1;
					}
				}

				newSample = new ManagedDoseSample(logType, sample,
					previousSample);

				Insert(desiredIndex, newSample);
			} else {
				newSample = new ManagedDoseSample();
				newSample.LogType = logType;
				newSample.Time = sample.Time;
				newSample.DoseRate = newSample.Dose = sample.Value;
				if(logType == LogType.Hp10DeltaSecond) {
					newSample.Dose /= 3600;
				}
				Add(newSample);
			}

			return newSample;
		}

		/// <summary>
		/// Rebuilds every link in list order, so the list must already be in time order.
		/// </summary>
		public void		Reindex() {
			ManagedDoseSample	lastSample = null;

			if(Count == 0) {
				return;
			}

			foreach(ManagedDoseSample sample in this) {
				Index(sample, lastSample);

				lastSample = sample;
			}

			// Restores links to neighbours outside this log after the internal chain is rebuilt.
			FirstSample.PreviousSample = PreviousSample;
			LastSample.NextSample = NextSample;
		}

		/// <summary>
		/// Stops in an attached debugger when any sample has an infinite rate.
		/// </summary>
		public void	Dump() {
			StringBuilder	rawData = new StringBuilder();

			foreach(ManagedDoseSample sample in this) {
				if(Double.IsInfinity(sample.DoseRate)) {
					System.Diagnostics.Debugger.Break();
				}
				rawData.AppendLine(String.Format("{0}\t{1}\t{2}\t{3}\t{4}",
					sample.StartTime, sample.Time, sample.Dose,
					sample.DoseRate, sample.LogType));
			}
		}

		/// <summary>
		/// Clears both of the sample's links before linking it. It leaves previousSample's own
		/// PreviousSample as it is and overwrites that sample's old NextSample.
		/// </summary>
		internal static void	Index(ManagedDoseSample sample,
				ManagedDoseSample previousSample) {
			sample.NextSample = sample.PreviousSample = null;
			if(previousSample != null) {
				sample.PreviousSample = previousSample;
				previousSample.NextSample = sample;
			}
		}

		/// <summary>
		/// The normalizer, secondDose divided by hourDose, picks one of three cases. Above 1.1 with
		/// doses that are not all low, it only reports the value. From 0.9 to 1.1, or when both
		/// doses are low, it rescales the rates so the seconds sum to the hour. Otherwise it
		/// spreads the missing base dose over the gaps. For example, an hour of 1.0 with seconds
		/// summing to 0.95 gives 0.95, and each rate is multiplied by about 1.053.
		/// </summary>
		private static ManagedDoseLog	PrepareHour(
				ManagedDoseSample hourSample, ManagedDoseLog secondSamples,
				double secondDose, ref Exception resultException) {
			ManagedDoseLog		detailedData = new ManagedDoseLog();
			ManagedDoseSample	previousSample = hourSample.PreviousSample;
			ManagedDoseSample	lastSample = null;
			ManagedDoseSample	highestSample = null;

			if(secondSamples.Count == 0) {
				return detailedData;
			}

			double				hourDose = hourSample.PreviousSample != null ?
									hourSample.Dose -
									hourSample.PreviousSample.Dose :
									hourSample.Dose;

			const double		doseTolerance = 0.256;

			double				normalizer =
									(double)secondDose/hourDose;
			if(hourDose == 0) {
				normalizer = 0;
			}

			// True when both doses are below 1. In that case the rescaling case is used even for a
			// small normalizer.
			bool					allLow = secondDose < 1 && hourDose < 1;
			double					baseLevel = hourDose - secondDose;
			double					dose = hourSample.PreviousSample != null ?
										hourSample.PreviousSample.Dose : 0;

			if(Math.Abs(normalizer) > 1.1 && !allLow) {
				resultException = new Exception(
						String.Format("Normalization factor between " +
														"{0:yyyy-MM-dd HH:mm} and " +
														"{1:yyyy-MM-dd HH:mm} " +
														"was {2:0.00}, which is too much to be realistic." ,
														hourSample.StartTime,
														hourSample.Time,
														normalizer));
			} else if(Math.Abs(normalizer) > 0.9 | allLow) {
				double			multiplier = 1/normalizer;

				if(hourDose == 0) {
					multiplier = 0;
				}

				foreach(ManagedDoseSample secondSample in secondSamples) {
					double	difference;

					dose = secondSample.Dose = dose + (secondSample.DoseRate *=
						multiplier)/3600;

					difference = previousSample != null ?
						secondSample.Time.Subtract(previousSample.Time).
						TotalSeconds : 0;

					// A zero-rate sample placed one second before the resuming second keeps the
					// previous dose, so the plot falls to zero across the gap.
					if(previousSample != null && difference > 1.5) {
						detailedData.AddUnsorted(lastSample =
							new ManagedDoseSample {
								Time = secondSample.Time.AddSeconds(-1),
								LogType = LogType.PlotSample,
								Dose = previousSample.Dose,
								DoseRate = 0
							});

						Index(lastSample, secondSample.PreviousSample);
						previousSample = lastSample;
					}

					if(highestSample == null || secondSample.DoseRate >
							highestSample.DoseRate) {
						highestSample = secondSample;
					}

					Index(secondSample, previousSample);

					previousSample = secondSample;
				}
			} else {
				double			totalAdjust = 0;

				double			slope;
				double			deltaTime;
				ManagedDoseSample	prePreviousSample = previousSample;

				int		totalTime = (int)hourSample.Time.Subtract(
					hourSample.StartTime).TotalSeconds;

				// Appending the hour sample lets a gap before the hour's end get a fill sample
				// too. It is removed again after the loop.
				secondSamples.Add(hourSample);

				foreach(ManagedDoseSample secondSample in secondSamples) {
					if(prePreviousSample != null) {
						if(secondSample.Time.Subtract(
								prePreviousSample.Time).TotalSeconds > 1.5) {
							lastSample = new ManagedDoseSample {
								Time = secondSample.LogType == LogType.Hp10DeltaHour ?
								secondSample.Time:
								secondSample.Time.AddSeconds(-1),
								LogType = LogType.PlotSample
							};

							// An hour reached through a gap becomes duplicate, which keeps it from
							// being hidden below.
							if(secondSample.LogType == LogType.Hp10DeltaHour) {
								secondSample.LogType =
									LogType.DuplicateHp10DeltaHour;
							}

							// Base dose per uncovered second, where Count - 1 leaves out the hour
							// sample. For example, 0.3 over 3600 - 600 seconds gives 0.0001 per
							// second, which is a rate of 0.36 per hour.
							slope = baseLevel/(totalTime - (secondSamples.Count - 1));

							dose = prePreviousSample.Dose + slope * lastSample.Time.
								Subtract(prePreviousSample.Time).
								TotalSeconds;
							lastSample.Dose = dose;

							lastSample.DoseRate = deltaTime =
								(slope * 3600);

							hourSample.BaseLevel = deltaTime;

							totalAdjust += slope * lastSample.Time.Subtract(
								prePreviousSample.Time).TotalSeconds;

							detailedData.Add(lastSample);
							Index(lastSample, secondSample.PreviousSample);

							previousSample = lastSample;
						}
					}

					if(secondSample.LogType != LogType.Hp10DeltaHour &&
							secondSample.LogType !=
							LogType.CurrentSample &&
							secondSample.LogType !=
							LogType.DuplicateHp10DeltaHour) {
						// Later seconds are raised by all the base dose added so far, so their
						// cumulative dose continues. Hour and current samples keep their own dose.
						secondSample.Dose += totalAdjust;
					}

					if(highestSample == null || secondSample.DoseRate >
							highestSample.DoseRate) {
						highestSample = secondSample;
					}

					Index(secondSample, previousSample);

					previousSample = prePreviousSample = secondSample;
				}
				secondSamples.Remove(hourSample);

				// Compares the base dose spread over the gaps with the dose the seconds did not
				// cover.
				if(Math.Abs(totalAdjust - baseLevel) > doseTolerance) {
					resultException = new Exception(String.Format(
						"Base level between {0:yyyy-MM-dd HH:mm} and {1:yyyy-MM-dd HH:mm} was {2:N2} µSv too large.",
						hourSample.StartTime, hourSample.Time, (totalAdjust - baseLevel)));
				}
			}

			// The hour is hidden unless it is a duplicate. Its peak comes from the highest second,
			// and DoseRateTemp keeps the rate for PrepareSample.
			if(hourSample.LogType != LogType.DuplicateHp10DeltaHour) {
				hourSample.LogType = LogType.HiddenHp10DeltaHour;
			}

			hourSample.PeakDoseRate = highestSample != null ?
				highestSample.DoseRate: 0;

			hourSample.DoseRateTemp = hourSample.DoseRate;

			return detailedData;
		}

		/// <summary>
		/// Ties go to the earliest sample, since only a strictly greater rate replaces the current
		/// peak.
		/// </summary>
		public void	UpdatePeakSample() {
			if(Count == 0) {
				peakSample = null;
				return;
			}

			peakSample = this[0];
			foreach(ManagedDoseSample sample in this) {
				if(sample.DoseRate > peakSample.DoseRate) {
					peakSample = sample;
				}
			}
		}
	}
}
