using System.Collections.ObjectModel;
using System.Linq;

namespace AlertLib.PAL
{
    /// <summary>
    /// Samples of a dose log; Sort returns a new collection in time order and leaves this one
    /// unchanged.
    /// </summary>
    public class IDoseLogSampleCollection : Collection<IDoseLogSample>
    {
        public IDoseLogSampleCollection Sort()
        {
            IDoseLogSampleCollection sorted = new IDoseLogSampleCollection();
            foreach (IDoseLogSample sample in this.OrderBy(s => s.Time))
                sorted.Add(sample);
            return sorted;
        }
    }

    /// <summary>
    /// Current dose values; indexed by radiation type it gives the first value of that type, or
    /// null.
    /// </summary>
    public class ICurrentDoseCollection : Collection<ICurrentDose>
    {
        public ICurrentDose this[RadiationType type]
        {
            get { return this.FirstOrDefault(dose => dose.Type == type); }
        }
    }

    /// <summary>
    /// Dose logs of a dosimeter; Find gives the first log of a type, or null.
    /// </summary>
    public class IDoseLogCollection : Collection<IDoseLog>
    {
        public IDoseLog Find(LogType type)
        {
            return this.FirstOrDefault(log => log.Type == type);
        }
    }
}
