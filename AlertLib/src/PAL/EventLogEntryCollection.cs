/*
 * Ordered list of decoded event entries, returned by EventLog.Entries.
 */
using System.Collections.ObjectModel;

namespace AlertLib.PAL
{
    public class EventLogEntryCollection : Collection<EventLogEntry>
    {
    }
}
