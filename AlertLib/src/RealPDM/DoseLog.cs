/*
 * Holds dose values and logs read from a dosimeter and turns raw log bytes into timestamped
 * samples. DoseLog wraps one LogHeader. Its Samples getter takes the data length from the header,
 * reads the data from external flash once unless a segment was already supplied, and hands it to
 * the static DeserializeSamples overloads. All of these end in the four-argument overload, which
 * decodes fixed-size items according to the log type. CurrentDose and DoseLogSample are value
 * holders whose MemSegment attributes give the field order for serialization.
 */
using System;
using System.Linq;
using System.IO;
using VelroRia;
using AlertLib.PAL;

namespace AlertLib.RealPDM
{
  [MemSegment()]
  public class CurrentDose : ICurrentDose, ICloneable
  {
    #region ICurrentDose Members

    private RadiationType type;

    [MemSegmentMember(0)]
    public RadiationType Type
    {
      get { return type; }
      set { this.type = value; }
    }

    private double value;

    [MemSegmentMember(1)]
    public double Value
    {
      get { return this.value; }
      set { this.value = value; }
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      return null;
    }

    #endregion
  }

  public class DoseLog : IDoseLog, ICloneable
  {
    private readonly RealPDM pdm;
    
    private readonly LogType logType;
    public DoseLog(RealPDM pdm, LogHeader header)
    {
      this.pdm = pdm;
      this.header = header;
      logType = header.LogType;
    }

    public IDoseLogSampleCollection DeserializeSamples(Stream stream)
    {
      // Uses the whole stream length as the data length, not the header's pointer or size.
      return DeserializeSamples(stream, (int)stream.Length, logType, header.StartTime);
    }

    public static IDoseLogSampleCollection DeserializeSamples(Stream stream, LogType logType)
    {
      // Hour samples take their times from the start-time argument, and this overload has only
      // DateTime.Now to pass, so hour logs are refused.
      if (logType == LogType.Hp10DeltaHour)
        throw new Exception("Hp10DeltaHour logs can't be parsed using this method.");

      return DeserializeSamples(stream, (int)stream.Length, logType, DateTime.Now);
    }

    public static IDoseLogSampleCollection DeserializeSamples(Stream stream, LogHeader header)
    {
      int readLength = 0;

      // A wrapped log has filled its whole area, so all TotalSize bytes are read; otherwise only
      // the CurrentPointer bytes written so far are read, e.g. 120 bytes give twenty 6-byte
      // samples.
      if (header.WrapAround > 0)
        readLength = header.TotalSize;
      else readLength = header.CurrentPointer;

      return DeserializeSamples(stream, readLength, header.LogType, header.StartTime);
    }

    public static IDoseLogSampleCollection DeserializeSamples
      (Stream stream, int readLength, LogType logType, DateTime hourLogStartTime)
    {
      IDoseLogSampleCollection readDoses = new IDoseLogSampleCollection();

      // Reading always starts at offset 0, and a zero length returns an empty collection without
      // reading anything.
      stream.Position = 0;
      if (readLength == 0) return readDoses;

      BinaryReader reader = new BinaryReader(stream);
      UCFSerializer ucfSerializer = new UCFSerializer();

      DateTime startTime = UTCDateTimeSerializer.DateTimeReference;

      int itemLength = 6;         // ushort value, int time.
      float valueFactorRaw2Sv = 1.0f;
      float scaleOut = 1.0f;

      switch (logType)
      {
        case LogType.Hp10DeltaSecond:
          itemLength = 6;
          valueFactorRaw2Sv = 360.0f;
          scaleOut = 1000.0f; // conversion factor from microsieverts to millisieverts
          break;
        case LogType.Hp10DeltaHour:
          itemLength = 2; // Delta hour items are smaller
          valueFactorRaw2Sv = 0.1f * 256.0f;
          scaleOut = 1000.0f; // conversion factor from microsieverts to millisieverts
          break;
        default:
          itemLength = 6;
          valueFactorRaw2Sv = 1.0f;
          scaleOut = 1.0f;
          break;
      }

      // Integer division drops a trailing partial item: 20 bytes of a per-second log give 3
      // samples and leave 2 bytes unread, while 20 bytes of an hour log give 10 samples.
      for (int i = 0; i < readLength / itemLength; i++)
      {
        DoseLogSample dose = new DoseLogSample();

        if (logType == LogType.Hp10DeltaSecond)
        {
          // Per-second items start with a 4-byte count of seconds after the serializer's reference
          // time.
          dose.Time = startTime.AddSeconds(reader.ReadInt32());
        }
        else if (logType == LogType.Hp10DeltaHour)
        {
          // Hour items carry no time, so sample i is placed i hours after the given start time.
          dose.Time = hourLogStartTime.AddHours(i);
        }

        // Reading two bytes and stepping back leaves the position unchanged, but ReadInt16 first
        // throws EndOfStreamException if fewer than two bytes remain.
        reader.ReadInt16();
        reader.BaseStream.Position -= 2;
        dose.Value = (float)ucfSerializer.Deserialize(reader);
        // For example, a decoded value of 5 in a per-second log becomes 5 * 360 / 1000 = 1.8.
        dose.Value *= valueFactorRaw2Sv;
        dose.Value /= scaleOut;
        readDoses.Add(dose);
      }

      return readDoses;
    }

    private MemorySegment memorySegment;

    public MemorySegment MemorySegment
    {
      get { return memorySegment; }
      set { memorySegment = value; }
    }

    private LogHeader header;

    public LogHeader Header
    {
      get { return header; }
      set { header = value; }
    }

    public IDoseLogSampleCollection Samples
    {
      get
      {
        int size = 0;

        if (header.WrapAround > 0)
          size = header.TotalSize;
        else size = header.CurrentPointer;

        if (size == 0)
          return new IDoseLogSampleCollection();

        // The payload is read from flash only when no segment is set; the segment is then kept, so
        // later calls reuse it without touching the device.
        if (memorySegment == null)
        {
          memorySegment = new MemorySegment(header.StartAddress, size);
          pdm.ReadExtFlash(memorySegment);
        }

        return DeserializeSamples(memorySegment.GetMemoryStream(), header);
      }
    }

    #region IDoseLog Members

    public LogType Type
    {
      get { return logType; }
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion
  }

  [MemSegment(typeof(AllLayoutVersions))]
  public class DoseLogSample : IDoseLogSample, ICloneable, IComparable<IDoseLogSample>
  {
    private DateTime time;

    [MemSegmentMember(typeof(AllLayoutVersions), 0, Serializer = typeof(UTCDateTimeSerializer))]
    public DateTime Time
    {
      get { return this.time; }
      set { this.time = value; }
    }

    private double value;

    [MemSegmentMember(typeof(AllLayoutVersions), 1, Serializer = typeof(UCFSerializer))]
    public double Value
    {
      get { return this.value; }
      set { this.value = value; }
    }

    #region ICloneable Members

    public object Clone()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion


    #region IComparable<IDoseLogSample> Members

    public int CompareTo(IDoseLogSample other)
    {
      // Orders samples by Time alone, so sorting gives chronological order.
      return Time.CompareTo(other.Time);
    }

    #endregion
  }
}
