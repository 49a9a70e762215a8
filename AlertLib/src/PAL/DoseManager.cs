using System;

namespace AlertLib.PAL
{
    /// <summary>
    /// The dose history of one dosimeter as the views share it: the source log (hour and second
    /// logs merged), the part of it inside TimeRange that LogType lets through (FilteredLog), and
    /// the part of that inside SelectionRange (SelectedLog). The logs are never null; they are read
    /// and replaced under LockObject.
    /// </summary>
    public class DoseManager
    {
        private readonly object lockObject = new object();
        private RealPDM.RealPDM pdm;
        private ManagedDoseLog sourceLog = new ManagedDoseLog();
        private ManagedDoseLog filteredLog = new ManagedDoseLog();
        private ManagedDoseLog selectedLog = new ManagedDoseLog();
        private TimeRange timeRange = new TimeRange();
        private TimeRange selectionRange = new TimeRange(DateTime.MaxValue, DateTime.MinValue);
        private LogType logType = LogType.Unused;

        public event EventHandler FilterChanged;
        public event EventHandler SelectionChanged;

        public object LockObject { get { return lockObject; } }
        public ManagedDoseLog SourceLog { get { return sourceLog; } }
        public ManagedDoseLog FilteredLog { get { return filteredLog; } }
        public ManagedDoseLog SelectedLog { get { return selectedLog; } }
        public DateTime StartTime { get { return timeRange.StartTime; } }
        public DateTime EndTime { get { return timeRange.EndTime; } }

        /// <summary>
        /// Builds the source log from the dosimeter's hour and second logs, each moved to daylight
        /// time, and merges them. The merged log is kept even when the merge reports an
        /// inconsistent history; that report is thrown afterwards. This runs on a worker thread, so
        /// no event is raised: the views learn of the new logs from the next TimeRange and
        /// SelectionRange.
        /// </summary>
        public RealPDM.RealPDM PDM
        {
            get { return pdm; }
            set
            {
                IDoseLogCollection logs = value.Dose.Logs;
                Exception problem = null;
                ManagedDoseLog merged = new ManagedDoseLog(Load(logs, LogType.Hp10DeltaHour), Load(logs, LogType.Hp10DeltaSecond), ref problem);
                lock (lockObject)
                {
                    pdm = value;
                    sourceLog = merged;
                    filteredLog = sourceLog.Filter(timeRange, logType, false, false);
                    selectedLog = sourceLog.Filter(selectionRange, logType, true, false);
                }
                if (problem != null)
                    throw problem;
            }
        }

        public TimeRange TimeRange
        {
            set { timeRange = value; Filter(); }
        }

        /// <summary>
        /// Only the samples of this type are shown; Unused shows all but the duplicate hours.
        /// </summary>
        public LogType LogType
        {
            set { logType = value; Filter(); }
        }

        /// <summary>
        /// An inverted range (end before start) selects nothing.
        /// </summary>
        public TimeRange SelectionRange
        {
            set { selectionRange = value; Select(); }
        }

        private static ManagedDoseLog Load(IDoseLogCollection logs, LogType type)
        {
            ManagedDoseLog log = new ManagedDoseLog();
            IDoseLog doseLog = logs.Find(type);
            if (doseLog != null)
                foreach (IDoseLogSample sample in doseLog.Samples)
                    log.Add(type, sample);
            log.AdjustForDST(type);
            return log;
        }

        private void Filter()
        {
            lock (lockObject)
                filteredLog = sourceLog.Filter(timeRange, logType, false, false);
            if (FilterChanged != null)
                FilterChanged(this, EventArgs.Empty);
        }

        private void Select()
        {
            lock (lockObject)
                selectedLog = sourceLog.Filter(selectionRange, logType, true, false);
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }
    }
}
