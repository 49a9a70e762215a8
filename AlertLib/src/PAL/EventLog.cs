/*
 * Finds the device's event log through the first event-type log header and turns its flash
 * contents into entries. The constructor only locates the header. Each read of Entries reads the
 * flash again and decodes it 16 bytes at a time into EventLogEntry objects.
 */
using System.IO;
using AlertLib.RealPDM;
using VelroRia;

namespace AlertLib.PAL
{
    public class EventLog
    {
        private readonly RealPDM.RealPDM pdm;
        private readonly LogHeader header;

        public EventLog(RealPDM.RealPDM pdm)
        {
            this.pdm = pdm;

            var dose = pdm.Dose as Dose;
            foreach (var logHeader in dose.LogHeaders)
            {
                if (logHeader.LogType == LogType.Event)
                {
                    this.header = logHeader;
                    break;
                }
            }
        }

        private EventLogEntryCollection DeserializeEntries()
        {
            var entries = new EventLogEntryCollection();

            if (this.header == null)
            {
                return entries;
            }

            // A log that has wrapped is read over its whole area; otherwise it is read only up to
            // the write pointer. Bytes past the last multiple of 16 are skipped, e.g. 50 bytes
            // give 3 entries.
            var length = header.WrapAround > 0 ? header.TotalSize : header.CurrentPointer;

            if (length == 0)
            {
                return entries;
            }
            
            var memSeg = new MemorySegment(header.StartAddress, length);
            pdm.ReadExtFlash(memSeg);
            
            var reader = new BinaryReader(memSeg.GetMemoryStream());
            for (int i = 0; i < length / 16; ++i)
            {
                EventLogEntry entry = EventLogEntry.Deserialize(reader, i);
                entries.Add(entry);
            }

            return entries;
        }

        public EventLogEntryCollection Entries { get { return DeserializeEntries(); } }
    }
}
