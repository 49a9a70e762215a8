/*
 * Keeps a table of record entries inside a dosimeter record held in memory. The table starts at
 * the RecordHeader's address as fixed-size RecordEntry headers, closed by an entry with Invalid
 * id, Unknown type id and zero length; the entry payloads follow it back to back in table order.
 * Reading RecordEntries parses the table, reads each payload into its own memory segment and swaps
 * in a typed entry class. Setting RecordEntries writes the table, terminator and payloads back in
 * the same layout. DosimeterRecord owns the stream and creates its RecordHeader.
 */
using System;
using System.IO;
using VelroRia;
using AlertLib;
using AlertLib.PAL;
using AlertLib.Commands;
using AlertLib.DeviceProtocol;
using static AlertLib.DeviceProtocol.ApplicationCommandFrame;

namespace AlertLib.RealPDM
{
  [MemSegment(typeof(ExternalFlashV1_03), 0x20000)]
  public class RecordHeader : FlashSegment<RecordHeader>
  {
    private DosimeterRecord dosimeterRecord;

    private RecordEntry ParseEntry(RecordEntry source)
    {
      switch (source.Id)
      {
        case RecordEntryId.DosimeterId:
          return new DosimeterIdRecordEntry(source);
        case RecordEntryId.DosimeterCommand:
          // Command entries are typed by their main command; any other command reaches the break
          // and is returned as the raw entry.
          switch (CommandRecordEntryBase.PeekMainCommand(source))
          {
            case MainCommand.SerialNumber:
              return new CommandRecordEntry<SerialNumber, ValueTypeMemSegment<UInt32>>(source);
            case MainCommand.RemoteConnection:
              return new CommandRecordEntry<RadioModuleConnection, PDMConnectionStatus>(source);
            case MainCommand.CurrentDateTime:
              return new CommandRecordEntry<CurrentDateTime, PDMTime>(source);
            case MainCommand.Energy:
              return new CommandRecordEntry<Energy, EnergyCounters>(source);
          }
          break;
        case RecordEntryId.AlertViewVersion:
          return new MemSegmentRecordEntry<LargeVersion>(source);
        case RecordEntryId.CradleSyncOccasion:
          return new MemSegmentRecordEntry<SyncOccasion>(source);
        case RecordEntryId.LogHeader:
          return new LogHeaderRecordEntry(source);
        case RecordEntryId.DoseLog:
          return new DoseLogRecordEntry(source);
      }

      return source;
    }

    public int Address
    {
      get { return SegmentSerializer.GetAddress(this); }
    }

    public DosimeterRecord DosimeterRecord
    {
      get { return dosimeterRecord; }
      set
      {
        this.dosimeterRecord = value;
        // Writing the terminator here, where the stream ends exactly at the header address, gives
        // an empty table that the RecordEntries getter can parse.
        if (dosimeterRecord.DataStream.Length == this.Address)
        {
          dosimeterRecord.DataStream.Position = this.Address;
          SegmentSerializer.Serialize(new RecordEntry()
          {
            Id = RecordEntryId.Invalid,
            TypeId = RecordEntryTypeId.Unknown,
            Length = 0
          },
            dosimeterRecord.DataStream);
        }
      }
    }

    public int HeaderSize
    {
      get
      {
        // The extra entry is the terminator: three entries take the size of four RecordEntry
        // headers.
        return (this.RecordEntries.Count + 1) * (int)SegmentSerializer.GetSize(new RecordEntry());
      }
    }

    public RecordEntryCollection RecordEntries
    {
      get
      {
        RecordEntryCollection recordEntries = new RecordEntryCollection();

        int readPosition = SegmentSerializer.GetAddress<RecordHeader>();

        int entryCount = 0;
        int entrySize = (int)SegmentSerializer.GetSize(new RecordEntry());

        dosimeterRecord.DataStream.Position = readPosition;

        RecordEntry readEntry = SegmentSerializer.Deserialize<RecordEntry>(dosimeterRecord.DataStream);
        
        // Any differing field keeps the loop going; only an entry matching all three terminator
        // values ends the table.
        while (readEntry.Id != RecordEntryId.Invalid ||
          readEntry.TypeId != RecordEntryTypeId.Unknown ||
          readEntry.Length != 0)
        {
          readEntry.Index = entryCount;
          recordEntries.Add(readEntry);
          readEntry = SegmentSerializer.Deserialize<RecordEntry>(dosimeterRecord.DataStream);
          entryCount++;
        }

        entryCount = 0;
        int relativeAddress = 0;
        // Payloads start right after the table and its terminator.
        readPosition += (recordEntries.Count + 1) * entrySize;

        for (int i = 0; i < recordEntries.Count; i++)
        {
          RecordEntry entry = recordEntries[i];
          // Each payload sits at the running total of the earlier lengths: lengths 10 and 4 put
          // the second payload 10 bytes after the first.
          entry.MemorySegment = new MemorySegment(readPosition + relativeAddress, entry.Length);
          if (entry.Length > 0)
            dosimeterRecord.Read(entry.MemorySegment);
          // The table is parsed again on every access, so each call returns fresh typed entry
          // objects.
          recordEntries[i] = ParseEntry(entry);
          relativeAddress += entry.Length;
        }

        return recordEntries;

      }
      set
      {
        // A null value leaves the stored record untouched.
        if (value == null)
          return;
        
        dosimeterRecord.DataStream.Position = SegmentSerializer.GetAddress<RecordHeader>();

        foreach (RecordEntry rec in value)
          SegmentSerializer.Serialize(rec, dosimeterRecord.DataStream);

        // Empty entry to mark end of entry array.
        SegmentSerializer.Serialize(new RecordEntry(), dosimeterRecord.DataStream);

        // Payloads are appended right after the terminator in table order, the layout the getter
        // expects.
        foreach (RecordEntry rec in value)
          if (rec.MemorySegment.databuffer != null)
            dosimeterRecord.DataStream.Write(rec.MemorySegment.databuffer, 0, rec.MemorySegment.databuffer.Length);
      }
    }

    public LogHeader[] LogHeaders
    {
      get
      {
        RecordEntryCollection headerEntries = RecordEntries.GetById(RecordEntryId.LogHeader);

        LogHeader[] headers = new LogHeader[headerEntries.Count];

        int i = 0;
        // The foreach cast relies on ParseEntry having turned every LogHeader entry into a
        // LogHeaderRecordEntry.
        foreach (LogHeaderRecordEntry record in headerEntries)
        {
          headers[i] = record.LogHeader;
          i++;
        }

        return headers;
      }
    }
  }

  public class DosimeterRecord
  {
    private RecordHeader header;

    private MemoryStream recordDataStream = new MemoryStream() { Capacity = 0x20000 };

    public MemoryStream DataStream
    {
      get { return recordDataStream; }
      set { this.recordDataStream = value; }
    }

    public RecordHeader Header
    {
      get { return header; }
    }

    public DosimeterRecord()
    {
      // Setting the length to the full capacity zero-fills the 0x20000-byte region so any address
      // in it can be read. This must come before the header is created, because the header's
      // DosimeterRecord setter compares against the stream length.
      recordDataStream.SetLength(recordDataStream.Capacity);
      header = new RecordHeader() { DosimeterRecord = this };
    }

    public void Read(MemorySegment memorySegment)
    {
      recordDataStream.Position = memorySegment.Address;
      // Copies Size bytes from the segment's address into its buffer; Write does the reverse.
      recordDataStream.Read(memorySegment.databuffer, 0, memorySegment.Size);
    }

    public void Write(MemorySegment memorySegment)
    {
      recordDataStream.Position = memorySegment.Address;
      recordDataStream.Write(memorySegment.databuffer, 0, memorySegment.Size);
    }
  }
}
