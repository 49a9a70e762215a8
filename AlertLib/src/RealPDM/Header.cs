/*
 * Describes how dose-log headers are laid out in the ExternalFlashV1_03 external flash map.
 * LogHeaders is a flash segment holding a fixed array of four LogHeader records. Each LogHeader
 * lists its fields in MemSegmentMember order, and its DateTime values are stored through the UTC
 * date-time serializer.
 */
using System;
using VelroRia;
using AlertLib.PAL;

namespace AlertLib.RealPDM
{
  [MemSegment(typeof(ExternalFlashV1_03), 3072)]
  public class LogHeaders : FlashSegment<LogHeaders>
  {
    /// <summary>
    /// The four preallocated entries fix the array's length, since Headers has no setter.
    /// </summary>
    LogHeader[] logHeaders = new LogHeader[]
    {
      new LogHeader(),
      new LogHeader(),
      new LogHeader(),
      new LogHeader()
    };

    [MemSegmentMember(0)]
    public LogHeader[] Headers { get { return logHeaders; } }
  }

  [MemSegment(typeof(ExternalFlashV1_03))]
  public class LogHeader
  {
    private DateTime startTime;

    [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
    public DateTime StartTime
    {
      get { return startTime; }
      set { startTime = value; }
    }
    /// <summary>
    /// Converts the stored UTC start time to local time with daylight changes applied, and the
    /// setter removes them again before storing.
    /// </summary>
    public DateTime StartTimeLocal
    {
      get { return UTCDateTimeSerializer.ApplyDaylightChanges(StartTime);  }
      set { StartTime = UTCDateTimeSerializer.SubtractDaylightChanges(value); }
    }

    private int startAddress;

    [MemSegmentMember(1)]
    public int StartAddress
    {
      get { return startAddress; }
      set { startAddress = value; }
    }

    private int totalSize;

    [MemSegmentMember(2)]
    public int TotalSize
    {
      get { return totalSize; }
      set { totalSize = value; }
    }

    private LogType logType;

    [MemSegmentMember(3)]
    public LogType LogType
    {
      get { return logType; }
      set { logType = value; }
    }

    private int currentPointer;

    [MemSegmentMember(4)]
    public int CurrentPointer
    {
      get { return currentPointer; }
      set { currentPointer = value; }
    }

    private byte status;

    [MemSegmentMember(5)]
    public byte Status
    {
      get { return status; }
      set { status = value; }
    }

    /// <summary>
    /// A nonzero value makes readers take TotalSize bytes, instead of CurrentPointer bytes, as the
    /// log's data length.
    /// </summary>
    private byte wrapAround;

    [MemSegmentMember(6)]
    public byte WrapAround
    {
      get { return wrapAround; }
      set { wrapAround = value; }
    }

    private int pltCurrentTime;

    [MemSegmentMember(7)]
    public int PLTCurrentTime
    {
      get { return pltCurrentTime; }
      set { pltCurrentTime = value; }
    }

    private DateTime utcCurrentTime;

    [MemSegmentMember(8, Serializer = typeof(UTCDateTimeSerializer))]
    public DateTime UTCCurrentTime
    {
      get { return utcCurrentTime; }
      set { utcCurrentTime = value; }
    }

    /// <summary>
    /// These 36 bytes are serialized as the record's last member.
    /// </summary>
    private byte[] padding = new byte[36];

    [MemSegmentMember(9)]
    public byte[] Padding
    {
      get { return padding; }
      set { padding = value; }
    }
  }
}
