/*
 * Represents one point of a dose log as a node in a chain of samples linked through PreviousSample
 * and NextSample, carrying accumulated dose, dose rate and optional scaling. The log-sample
 * constructor derives Dose from the previous node. Samples must therefore be built in time order,
 * each given its predecessor. StartTime, TimeRange, DeltaDose and CalculateDoseRate then read the
 * interval back to that predecessor. Scaled values apply the shared scale parameter objects when
 * they are set.
 */
using System;
using AlertLib.PAL;

namespace AlertLib.PAL
{ 
    public class ManagedDoseSample : ICloneable, IComparable<ManagedDoseSample>
    {
        private DateTime time;
        private LogType logType;
        private double dose;
        private double doseRate;
        private double baseLevel;
        private double doseRateTemp;
        private double peakDoseRate;
        private ManagedDoseSample previousSample;
        private ManagedDoseSample nextSample;
        private DoseRateScaleParameters doseRateScaleParameters;
        private DoseScaleParameters doseScaleParameters;

        public ManagedDoseSample()
        {
        }
        /// <summary>
        /// Copies every field, but the neighbour links and scale parameter objects are references
        /// shared with the source, so changing a shared parameter object affects both samples.
        /// </summary>
        public ManagedDoseSample(ManagedDoseSample source)
        {
            time = source.time;
            logType = source.logType;
            dose = source.dose;
            doseRate = source.doseRate;
            baseLevel = source.baseLevel;
            doseRateTemp = source.doseRateTemp;
            peakDoseRate = source.peakDoseRate;
            previousSample = source.previousSample;
            nextSample = source.nextSample;
            doseRateScaleParameters = source.doseRateScaleParameters;
            doseScaleParameters = source.doseScaleParameters;
        }
        /// <summary>
        /// Treats the log value as a per-hour dose increment for Hp10DeltaHour and as a rate for
        /// Hp10DeltaSecond; any other log type throws ArgumentException.
        /// </summary>
        public ManagedDoseSample(LogType logType, IDoseLogSample logSample, ManagedDoseSample previousSample)
        {
            this.previousSample = previousSample;

            Time = logSample.Time;

            LogType = logType;

            if (LogType == LogType.Hp10DeltaHour)
            {
                DoseRate = logSample.Value;

                // Walks back to the nearest earlier Hp10DeltaHour sample and adds to its dose,
                // e.g. 5.0 + 0.2 = 5.2. If no such sample exists, the walk stops at the oldest
                // sample and adds to that sample's dose whatever its type.
                var tempPrevious = previousSample;
                if (tempPrevious != null)
                {
                    while (tempPrevious.LogType != LogType.Hp10DeltaHour)
                    {
                        if (tempPrevious.PreviousSample == null)
                        {
                            break;
                        }

                        tempPrevious = tempPrevious.PreviousSample;
                    }

                    Dose = tempPrevious.Dose + DoseRate;
                }
                else
                {
                    Dose = DoseRate;
                }
            }
            else if (LogType == LogType.Hp10DeltaSecond)
            {
                DoseRate = logSample.Value;
                if (previousSample != null)
                {
                    // The rate divided by 3600 is added to the previous sample's dose whatever
                    // that sample's type; e.g. 36 adds 0.01.
                    Dose = previousSample.Dose + DoseRate / 3600.0;
                }
                else
                {
                    Dose = DoseRate / 3600.0;
                }
            }
            else
            {
                throw new ArgumentException(string.Format("Unhandled log type: {0}.", LogType));
            }
        }
        /// <summary>
        /// Replaces DoseRate and DoseRateTemp with the dose gained since the previous sample per
        /// hour of TimeRange; e.g. going from 1.0 to 1.5 over 30 minutes gives 1.0. With no
        /// previous sample, the whole dose is spread over the default one-hour or one-second range.
        /// Because this is double division, a zero-length range gives infinity or NaN rather than
        /// an exception.
        /// </summary>
        public void CalculateDoseRate()
        {
            var previousOfThisType = PreviousSample != null ? PreviousSample.Dose : 0.0;
            var delta = Dose - previousOfThisType;
            var doseRateCalculated = delta / TimeRange.TimeSpan.TotalHours;
            DoseRateTemp = DoseRate = doseRateCalculated;
        }
        /// <summary>
        /// Uses the previous sample's time when one is linked. Otherwise it is one hour before Time
        /// for the hour types and one second before Time for any other type.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                if (previousSample != null)
                {
                    return previousSample.Time;
                }
                else if (LogType == LogType.HiddenHp10DeltaHour
                    || LogType == LogType.Hp10DeltaHour)
                {
                    return Time.AddHours(-1);
                }
                else
                {
                    return Time.AddSeconds(-1);
                }
            }
        }

        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
        public TimeRange TimeRange
        {
            get
            {
                return new TimeRange(StartTime, Time);
            }
        }
        public LogType LogType
        {
            get { return logType; }
            set { logType = value; }
        }
        public Double Dose
        {
            get { return dose; }
            set { dose = value; }
        }
        /// <summary>
        /// Rate times the interval in hours, e.g. 2.0 over 30 minutes gives 1.0.
        /// </summary>
        public Double DeltaDose
        {
            get { return DoseRate * Time.Subtract(StartTime).TotalHours; }
        }

        public Double DoseRate
        {
            get { return doseRate; }
            set { doseRate = value; }
        }
        public Double DoseRateTemp
        {
            get { return doseRateTemp; }
            set { doseRateTemp = value; }
        }
        public Double BaseLevel
        {
            get { return baseLevel; }
            set { baseLevel = value; }
        }
        public ManagedDoseSample PreviousSample
        {
            get { return previousSample; }
            set { previousSample = value; }
        }
        public ManagedDoseSample NextSample
        {
            get { return nextSample; }
            set { nextSample = value; }
        }
        public Double PeakDoseRate
        {
            get { return peakDoseRate; }
            set { peakDoseRate = value; }
        }
        public DoseRateScaleParameters DoseRateScaleParameters
        {
            get
            {
                return doseRateScaleParameters;
            }
            internal set
            {
                doseRateScaleParameters = value;
            }
        }
        public DoseScaleParameters DoseScaleParameters
        {
            get
            {
                return doseScaleParameters;
            }
            internal set
            {
                doseScaleParameters = value;
            }
        }

        /// <summary>
        /// Returns the raw rate when no parameters are set; otherwise the parameters choose between
        /// the rate and the peak rate before multiplying.
        /// </summary>
        public Double DoseRateScaled
        {
            get
            {
                if(doseRateScaleParameters == null)
                {
                    return doseRate;
                }
                return doseRateScaleParameters.ScaleValue(doseRate, peakDoseRate);
            }
        }
        public Double DoseScaled
        {
            get
            {
                if(doseScaleParameters == null)
                {
                    return dose;
                }
                return doseScaleParameters.ScaleValue(dose);
            }
        }
        #region ICloneable Members
        /// <summary>
        /// Copies only Time, Dose and DoseRate; the links, log type, scale parameters and other
        /// values are left at their defaults.
        /// </summary>
        public object Clone()
        {
            return new ManagedDoseSample
            {
                Time = this.Time,
                Dose = this.Dose,
                DoseRate = this.DoseRate
            };
        }
        #endregion
        #region IComparable<ManagedDoseSample> Members

        /// <summary>
        /// Orders by Time alone, so samples taken at the same moment compare equal.
        /// </summary>
        public int CompareTo(ManagedDoseSample other)
        {
            return this.Time.CompareTo(other.Time);
        }
        #endregion
    }
}
