/*
 * Filters a list of dosimeter record entries by id, type id or dosimeter command; each filter
 * returns a new collection in the original order and leaves this one unchanged. The Clear methods
 * remove the entries those filters find. The Get methods for log headers and dose logs combine an
 * id filter with a type-id filter keyed by the LogType value.
 */
using AlertLib.PAL;
using AlertLib.Commands;
using AlertLib.DeviceProtocol;
using static AlertLib.DeviceProtocol.ApplicationCommandFrame;

namespace AlertLib.RealPDM
{
  public class RecordEntryCollection : System.Collections.ObjectModel.Collection<RecordEntry>
  {
    public RecordEntryCollection GetById(RecordEntryId id)
    {
      RecordEntryCollection pdms = new RecordEntryCollection();

      foreach (RecordEntry pdm in this)
        if (pdm.Id == id)
          pdms.Add(pdm);

      return pdms;
    }

    public RecordEntryCollection GetByTypeId(RecordEntryTypeId typeId)
    {
      RecordEntryCollection pdms = new RecordEntryCollection();

      foreach (RecordEntry pdm in this)
        if (pdm.TypeId == typeId)
          pdms.Add(pdm);

      return pdms;
    }

    public RecordEntryCollection LimitTo(int limit)
    {
      RecordEntryCollection pdms = new RecordEntryCollection();

      // Keeps the last limit entries: with 10 entries and a limit of 3, indices 7, 8 and 9 are
      // copied.
      for (int i = this.Count - limit; i < this.Count; ++i)
        pdms.Add(this[i]);

      return pdms;
    }

    public RecordEntryCollection GetDosimeterCommand(MainCommand main, SubCommand sub)
    {
      RecordEntryCollection pdms = new RecordEntryCollection();

      // The commands are read from each entry's TypeId, so entries that ParseEntry left as raw
      // entries are compared too.
      foreach (RecordEntry pdm in GetById(RecordEntryId.DosimeterCommand))
      {
        if (CommandRecordEntryBase.PeekMainCommand(pdm) == main &&
          CommandRecordEntryBase.PeekSubCommand(pdm) == sub)
          pdms.Add(pdm);
      }

      return pdms;
    }

    public void ClearDosimeterCommands(MainCommand main, SubCommand sub)
    {
      // Looping over the separate filtered collection lets Remove change this one without breaking
      // the enumeration.
      foreach (RecordEntry pdm in GetDosimeterCommand(main, sub))
        Remove(pdm);
    }

    public LogHeaderRecordEntry GetLogHeader(LogType logType)
    {
      // The first match is taken; with no match the indexer throws ArgumentOutOfRangeException,
      // and an entry of another class gives null from the as cast.
      return GetById(RecordEntryId.LogHeader).GetByTypeId
        ((RecordEntryTypeId)(ushort)logType)[0] as LogHeaderRecordEntry;
    }

    public void ClearLogHeaders()
    {
      foreach (RecordEntry pdm in GetById(RecordEntryId.LogHeader))
        Remove(pdm);
    }

    public DoseLogRecordEntry GetDoseLog(LogType logType)
    {
      return GetById(RecordEntryId.DoseLog).GetByTypeId
        ((RecordEntryTypeId)(ushort)logType)[0] as DoseLogRecordEntry;
    }
  }
}
