/*
 * Defines record entries: a header of Id, TypeId and Length, marked as MemSegment members 0, 1 and
 * 2, plus a MemorySegment that holds the payload bytes. Subclasses give typed views of the same
 * header and payload: a dosimeter id stored as a uint, device commands whose TypeId packs main and
 * sub command, log headers and dose logs whose TypeId holds a log type, and a generic entry for
 * any serializable type. Each subclass has a constructor that takes a plain RecordEntry, so an
 * entry read generically can be rewrapped as its specific type. Payload accessors go through
 * SegmentSerializer on every call instead of caching a value.
 */
using System.IO;
using VelroRia;
using AlertLib.DeviceProtocol;
using static AlertLib.DeviceProtocol.ApplicationCommandFrame;
using AlertLib.PAL;

namespace AlertLib.RealPDM
{
    [MemSegment]
    public class RecordEntry
    {
        RecordEntryId id;
        [MemSegmentMember(0)]
        public RecordEntryId Id { get { return id; } set { id = value; } }

        RecordEntryTypeId typeId;
        [MemSegmentMember(1)]
        public RecordEntryTypeId TypeId { get { return typeId; } set { typeId = value; } }

        int length;
        [MemSegmentMember(2)]
        public int Length { get { return length; } set { length = value; } }

        /// <summary>
        /// Not marked as a MemSegment member, so it is not part of the serialized header.
        /// </summary>
        int index;
        public int Index { get { return index; } set { index = value; } }

        MemorySegment memorySegment;
        
        /// <summary>
        /// Assigning a non-null segment also sets Length to its Size; assigning null leaves Length
        /// unchanged.
        /// </summary>
        public MemorySegment MemorySegment { get { return memorySegment; } set { memorySegment = value; if (memorySegment != null) Length = memorySegment.Size; } }

        public RecordEntry()
        { }

        /// <summary>
        /// Used by each subclass's RecordEntry constructor to rewrap an existing entry.
        /// </summary>
        public RecordEntry(RecordEntry entry):this()
        {
            this.Id = entry.Id;
            this.TypeId = entry.TypeId;
            this.Length = entry.Length;
            this.Index = entry.Index;
            this.MemorySegment = entry.MemorySegment;
        }
    }

    public class DosimeterIdRecordEntry : RecordEntry
    {
        public DosimeterIdRecordEntry(RecordEntry entry)
            : base(entry)
        { }

        /// <summary>
        /// Defaults to dosimeter id 0.
        /// </summary>
        public DosimeterIdRecordEntry() : this(0) { }
        public DosimeterIdRecordEntry(uint id)
            : base()
        {
            Id = RecordEntryId.DosimeterId;
            // A uint takes 4 bytes; the segment is allocated to match before the id is serialized
            // into its buffer.
            Length = 4;
            MemorySegment = new MemorySegment(0, Length);
            SegmentSerializer.Serialize(new ValueTypeMemSegment<uint>(id), new MemoryStream(MemorySegment.databuffer));
        }

        public uint DosimeterId
        {
            get { return SegmentSerializer.Deserialize<ValueTypeMemSegment<uint>>(new MemoryStream(MemorySegment.databuffer)).Value; }
            set { SegmentSerializer.Serialize(new ValueTypeMemSegment<uint>(value), new MemoryStream(MemorySegment.databuffer)); }
        }
    }

    public class CommandRecordEntryBase : RecordEntry
    {
        /// <summary>
        /// TypeId packs the main command in its high byte and the sub command in its low byte. With
        /// TypeId 0x1203, MainCommand is 0x12, and setting it to 0x05 gives 0x0503 with the sub
        /// command kept.
        /// </summary>
        public MainCommand MainCommand { get { return (MainCommand)(byte)((ushort)TypeId >> 8); } set { TypeId = (RecordEntryTypeId)(((ushort)TypeId & 0xff) | ((byte)value << 8)); } }
        /// <summary>
        /// Keeps the high byte and replaces the low byte; setting 0x07 on 0x1203 gives 0x1207.
        /// </summary>
        public SubCommand SubCommand { get { return (SubCommand)(byte)((ushort)TypeId & 0xff); } set { TypeId = (RecordEntryTypeId)(((ushort)TypeId & 0xff00) | (byte)value); } }

        public CommandRecordEntryBase()
            : base()
        { }

        public CommandRecordEntryBase(RecordEntry source)
            : base(source)
        { }

        /// <summary>
        /// Reads the packed command from any entry without converting it to this type.
        /// </summary>
        public static MainCommand PeekMainCommand(RecordEntry entry)
        { return (MainCommand)(byte)((ushort)entry.TypeId >> 8); }

        public static SubCommand PeekSubCommand(RecordEntry entry)
        { return (SubCommand)(byte)((ushort)entry.TypeId & 0xff); }
    }

    public class CommandRecordEntry<FRM, RX> : CommandRecordEntryBase
        where FRM : CommandBase<FRM>
        where RX : new()
    {
        public CommandRecordEntry()
            : base()
        {
            this.Id = RecordEntryId.DosimeterCommand;
        }
        public CommandRecordEntry(RecordEntry source)
            : base(source)
        { }

        /// <summary>
        /// Sends subCommand with txData over the socket under FRM's main command and stores the
        /// reply bytes as the payload.
        /// </summary>
        public CommandRecordEntry(DeviceSocket socket, SubCommand subCommand, byte[] txData)
            : base()
        {
            this.Id = RecordEntryId.DosimeterCommand;
            this.MainCommand = CommandBase<FRM>.MainCommand;
            SubCommand = subCommand;
            byte[] rxData;
            // A failed, timed-out or empty reply throws an IOException instead of using a null
            // response.
            if (socket.TryGetCmd(MainCommand, subCommand, txData, out rxData, socket.ResponseTimeout) <= 0)
                throw new IOException("The device command did not return a response.");

            // The reply array becomes the segment's buffer, and Length is then taken from the
            // segment's Size.
            MemorySegment = new MemorySegment(0, rxData.Length);
            MemorySegment.databuffer = rxData;
            this.Length = MemorySegment.Size;
        }

        /// <summary>
        /// Parsed on every read, using AllLayoutVersions.GlobalInstance.
        /// </summary>
        public RX Response { get { return SegmentSerializer.Deserialize<RX>(AllLayoutVersions.GlobalInstance, MemorySegment.GetMemoryStream()); } }
    }

    public class LogHeaderRecordEntry : RecordEntry
    {
        /// <summary>
        /// The log type is stored directly in TypeId.
        /// </summary>
        public LogType LogType { get { return (LogType)(short)(ushort)TypeId; } set { TypeId = (RecordEntryTypeId)(short)(ushort)value; } }

        public LogHeader LogHeader
        {
            get { return SegmentSerializer.Deserialize<LogHeader>(MemorySegment.MemoryStream); }
            set
            {
                // Allocates a segment sized to the serialized header, writes the header into it,
                // and copies its LogType into TypeId so the two agree.
                this.MemorySegment = new MemorySegment(0, (int)SegmentSerializer.GetSize(value));
                SegmentSerializer.Serialize(value, this.MemorySegment.MemoryStream);
                this.LogType = value.LogType;
            }
        }

        public LogHeaderRecordEntry()
            : base()
        {
            this.Id = RecordEntryId.LogHeader;
            // Length is taken from the serialized size of a default LogHeader; the segment is
            // created when LogHeader is set.
            this.Length = (int)SegmentSerializer.GetSize(new LogHeader());
        }

        public LogHeaderRecordEntry(RecordEntry source) : base(source) { }
    }

    public class DoseLogRecordEntry : RecordEntry
    {
        public LogType LogType { get { return (LogType)(short)(ushort)TypeId; } set { TypeId = (RecordEntryTypeId)(short)(ushort)value; } }
    
        public DoseLogRecordEntry(): base()
        {
            Id = RecordEntryId.DoseLog;
        }

        public DoseLogRecordEntry(RecordEntry source): base(source){ }
    }

    public class MemSegmentRecordEntry<T> : RecordEntry where T : new()
    {
        public T Data
        {
            // Deserialized from the payload on each read, so changes to the returned value are not
            // stored until it is assigned back.
            get { return SegmentSerializer.Deserialize<T>(MemorySegment.GetMemoryStream()); }
            set
            {
                // Length and the segment are sized from the serialized value before writing, so
                // the payload holds exactly one T.
                int size = (int)SegmentSerializer.GetSize(value);
                Length = size;
                MemorySegment = new MemorySegment(0, size);
                SegmentSerializer.Serialize<T>(value, MemorySegment.GetMemoryStream());
            }
        }

        public MemSegmentRecordEntry()
            : base()
        {
            // Length starts as the serialized size of a default T; no segment exists until Data is
            // set.
            this.Length = (int)SegmentSerializer.GetSize(new T());
        }

        public MemSegmentRecordEntry(RecordEntry source) : base(source) { }
    }
}
