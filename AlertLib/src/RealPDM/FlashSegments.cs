/*
 * Describes regions of the dosimeter's flash memory as classes that SegmentSerializer turns into
 * bytes and back, together with the custom serializers and layout versions those classes name in
 * their attributes. Each segment derives from FlashSegment<T>, whose raw bytes, CRC and hex dump
 * come from serializing the segment under its PDM's layout, so the PDM must be set before they are
 * read. PDMInfo passes its PDM on to its two trip counters and, after writing itself, stores its
 * CRC in VersionHandlers and writes that segment too. Time stamps are kept as seconds from
 * 2000-01-01, and UTCDateTimeSerializer adds or removes the current time zone's DST delta.
 */
using AlertLib.Commands;
using AlertLib.DeviceProtocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

using VelroRia;

namespace AlertLib.RealPDM
{
    #region Serializers
    /// <summary>
    /// Stores a colour as three bytes, red, green and blue, with no alpha byte.
    /// </summary>
    public class PDMColorSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            var color = (Color)obj;
            writer.Write(color.R);
            writer.Write(color.G);
            writer.Write(color.B);
        }

        public object Deserialize(BinaryReader reader)
        {
            // The three-argument FromArgb makes the colour opaque (alpha 255); arguments are
            // evaluated left to right, so the bytes are read in the order Serialize wrote them.
            return Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        }
    }

    /// <summary>
    /// One signed byte holding the year minus 2000, so only years 1872 to 2127 fit; month, day and
    /// time are dropped and reading yields 1 January of that year, e.g. 2024 is stored as 24 and
    /// read back as 2024-01-01.
    /// </summary>
    public class EpochYearSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            var time = (DateTime)obj;
            writer.Write((sbyte)(time.Year - 2000));
        }

        public object Deserialize(BinaryReader reader)
        {
            return new DateTime(2000 + reader.ReadSByte(), 01, 01);
        }
    }

    /// <summary>
    /// Serialize writes the ASCII bytes of the string with no terminator; characters outside ASCII
    /// are encoded as '?'.
    /// </summary>
    public class AsciiStringSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            var str = (string)obj;

            var bytes = Encoding.ASCII.GetBytes(str);

            foreach (var b in bytes)
                writer.Write(b);
        }

        public object Deserialize(BinaryReader reader)
        {
            var next = reader.ReadByte();
            var ls = new List<byte>();

            // Reads up to the first zero byte, which is consumed but not included in the string.
            while (next != 0)
            {
                ls.Add(next);
                next = reader.ReadByte();
            }

            var bytes = ls.ToArray();

            return Encoding.ASCII.GetString(bytes);
        }
    }

    /// <summary>
    /// Time stamps as a signed 32-bit count of seconds from 2000-01-01, which covers roughly 1932
    /// to 2068; the int cast drops any fraction of a second.
    /// </summary>
    public class UTCDateTimeSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            var dateTime = (DateTime)obj;

            writer.Write((int)dateTime.Subtract(DateTimeReference).TotalSeconds);
        }

        public object Deserialize(BinaryReader reader)
        {
            return DateTimeReference.AddSeconds(reader.ReadInt32());
        }

        public static DateTime DateTimeReference
        {
            get
            {
                return new DateTime(2000, 01, 01);
            }
        }

        /// <summary>
        /// Checks if the given DateTime is DST or not.
        /// </summary>
        /// <param name="dateTime">The DateTime to check for DST</param>
        /// <param name="dstAdjusted">If the DateTime was DST adjusted or not. Noticed that for the clocks turning back an hour where you can have both true and false</param>
        /// <returns>True if the time is DST otherwise false</returns>
        public static bool DateTimeIsDST(DateTime dateTime, bool dstAdjusted)
        {
            // GetDaylightChanges gives the year's DST start, end and delta for the machine's
            // current time zone; a zero delta means the zone has no DST, so every time counts as
            // standard.
            var dayLightInfo = TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);

            if (dayLightInfo.Delta == TimeSpan.Zero)
                return false;

            // Start later than End in the same calendar year means DST runs across new year.
            bool dstWrapsYear = dayLightInfo.Start > dayLightInfo.End;

            // The window runs from the year's earlier boundary to its later one: the DST span in
            // the usual case, the standard-time span when DST wraps the year end.
            var windowStart = dayLightInfo.Start;
            var windowEnd = dayLightInfo.End;

            if (dstWrapsYear)
            {
                windowStart = dayLightInfo.End;
                windowEnd = dayLightInfo.Start;
            }

            // A time without DST applied is tested against the boundary moved back by the delta.
            // Example with a 1 h delta and End at 03:00: an unadjusted 02:30 is at or after 02:00,
            // so not DST, while an adjusted 02:30 is before 03:00, so DST; that hour can carry
            // both answers. When DST wraps, the moved boundary is the start of the standard-time
            // window.
            if (!(dstAdjusted) && dstWrapsYear)
            {
                // Dst adjusted as start 
                windowStart = windowStart.Subtract(dayLightInfo.Delta);
            }
            else if (!(dstAdjusted))
            {
                windowEnd = windowEnd.Subtract(dayLightInfo.Delta);
            }

            var retVal = dateTime >= windowStart && dateTime < windowEnd;

            // When DST wraps the year the window is the standard-time span, so being inside it
            // means not DST.
            if (dstWrapsYear)
                retVal = !retVal;

            return retVal;
        }

        public static DateTime ApplyDaylightChanges(DateTime dateTime)
        {
            // Tests the time as not yet shifted and adds the delta when it falls in DST, e.g. with
            // a 1 h delta 12:00 on a summer day becomes 13:00.
            if (DateTimeIsDST(dateTime, false))
            {
                var dayLightInfo = TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);

                return dateTime.Add(dayLightInfo.Delta);
            }

            return dateTime;
        }

        public static DateTime SubtractDaylightChanges(DateTime dateTime)
        {
            // Tests the time as already shifted and removes the delta, undoing
            // ApplyDaylightChanges except around the transition hours.
            if (DateTimeIsDST(dateTime, true))
            {
                var dayLightInfo = TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);

                return dateTime.Subtract(dayLightInfo.Delta);
            }

            return dateTime;
        }

        //converts utc to local time
        public static DateTime UTCToDateTime (int utc)
        {
            // Only the daylight delta is added; the zone's standard offset from UTC is not
            // applied.
            return ApplyDaylightChanges(DateTimeReference.AddSeconds(utc));
        }

        public static DateTime UTCToDateTimeNoDst (int utc)
        {
            return DateTimeReference.AddSeconds(utc);
        }

        public static int DateTimeToUTC(DateTime dateTime, bool dstAdjusted)
        {
            // dstAdjusted says whether dateTime already includes DST, which decides the ambiguous
            // autumn hour; in DST the delta is removed before counting seconds, e.g. an adjusted
            // 13:00 on a summer day with a 1 h delta is counted as 12:00.
            if (DateTimeIsDST(dateTime, dstAdjusted))
            {
                // if dst nedd to remove dst
                return (int)dateTime.Subtract(TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year).Delta).Subtract(DateTimeReference).TotalSeconds;
            }
            else
                return DateTimeToUTCNoDst(dateTime); 
        }

        /// <summary>
        /// Plain seconds from 2000-01-01, truncated to an int, with no DST handling.
        /// </summary>
        public static int DateTimeToUTCNoDst(DateTime dateTime)
        {
            return (int)dateTime.Subtract(DateTimeReference).TotalSeconds;
        }

    }

    /// <summary>
    /// A 16-bit code whose top 4 bits are an exponent e and low 12 bits a mantissa m, decoded as
    /// ((m + 4096) &lt;&lt; e) - 4096: 0x0FFF gives 4095, 0x1001 gives (4097 &lt;&lt; 1) - 4096 =
    /// 4098, and 0xFFFF gives the largest value, 268398592.
    /// </summary>
    public class UCFSerializer : ICustomSerializer
    {
        /// <summary>
        /// Writes the value unchanged as two bytes; it must be a boxed ushort, or the unboxing cast
        /// throws InvalidCastException.
        /// </summary>
        public virtual void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write((ushort)obj);
        }

        public virtual object Deserialize(BinaryReader reader)
        {
            var data = reader.ReadUInt16();

            var exp = (data & 0xF000) >> 12;
            var base_ = (data & 0x0FFF) + 0x1000;

            return (float)((base_ << exp) - 0x1000);
        }
    }

    /// <summary>
    /// Signed 8.8 fixed point with a step of 1/256: 1.5 is stored as 384 and read back as 384 / 256
    /// = 1.5; the range is -128 to just under 128, and any finer fraction is cut toward zero.
    /// </summary>
    public class Float16Serializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write((short)((float)obj * 256));
        }

        public object Deserialize(BinaryReader reader)
        {
            var val = (float)reader.ReadInt16() / 256f;

            return val;
        }
    }

    public class GuidSerializer : ICustomSerializer
    {
        #region ICustomSerializer Members

        /// <summary>
        /// Writes the 16 bytes in ToByteArray order, which the Guid(byte[]) constructor reads back
        /// unchanged.
        /// </summary>
        public void Serialize(BinaryWriter writer, object obj)
        {
            var guid = (Guid)obj;

            writer.Write(guid.ToByteArray());
        }

        public object Deserialize(BinaryReader reader)
        {
            // At the end of the stream ReadBytes can return fewer than 16 bytes, and the Guid
            // constructor then throws ArgumentException.
            var data = reader.ReadBytes(16);

            var guid = new Guid(data);

            return guid;
        }

        #endregion
    }
    #endregion
    #region LayoutVersions

    public class ExternalFlashV1_0 : ILayoutVersion
    {
        #region ILayoutVersion Members
        public int Offset
        {
            // Evaluates to -98304 bytes (-96 KiB), where ExternalFlashV1_03 uses 0; both layouts
            // encode strings as UTF-8.
            get { return - 128 * 1024 + 32 * 1024; }
        }

        public System.Text.Encoding StringEncoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        /// <summary>
        /// Accepts any socket.
        /// </summary>
        public bool Match(DeviceSocket socket)
        {
            return true;
        }
        #endregion
    }

    public class ExternalFlashV1_03 : ILayoutVersion
    {
        #region ILayoutVersion Members
        public int Offset
        {
            get { return 0; }
        }

        public System.Text.Encoding StringEncoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        public bool Match(DeviceSocket socket)
        {
            return true;
        }
        #endregion
    }
    #endregion
    #region ConnectionStatus
    /// <summary>
    /// Carries the protocol exception of a connection error in a field that is set only by the
    /// constructor.
    /// </summary>
    public class ConnectionErrorEventArgs : EventArgs
    {
        public readonly DeviceProtocolException Exception;

        public ConnectionErrorEventArgs (DeviceProtocolException ex) { Exception = ex; }
    }
    #endregion

    #region Segments
    /// <summary>
    /// T names the derived segment itself, so RawData and Write can pass the segment to the generic
    /// serializer and to PDM.Write as its own type.
    /// </summary>
    public class FlashSegment<T> where T : FlashSegment<T>, new()
    {
        private RealPDM pdm;

        [Browsable(false)]
        public virtual RealPDM PDM
        {
            get { return pdm; }
            set { pdm = value; }
        }

        public ushort CRC16
        {
            get
            {
                // Hashes a fresh RawData on every read; BitConverter takes the first two bytes of
                // the hash in the machine's byte order.
                var hash = new CRC16();
                return BitConverter.ToUInt16(hash.ComputeHash(RawData), 0);
            }
        }

        /// <summary>
        /// A hex dump in the form "0x0A 0xFF ", each byte followed by a space, the last one
        /// included.
        /// </summary>
        public string DataString
        {
            get
            {
                var str = new StringBuilder();
                foreach (byte b in RawData)
                {
                    str.Append("0x");
                    str.Append(b.ToString("X2"));
                    str.Append(" ");
                }
                return str.ToString();
            }
        }

        public uint Length
        {
            get
            {
                // Measured under AllLayoutVersions rather than the PDM's layout, so it needs no
                // PDM, but it equals RawData's length only when both layouts pick the same
                // members.
                return SegmentSerializer.GetSize(this);
            }
        }

        [Browsable(false)]
        public byte[] RawData
        {
            get
            {
                var ms = new MemoryStream();

                // Uses PDM.LayoutVersion, so reading RawData, CRC16 or DataString with no PDM set
                // throws NullReferenceException; every read builds a new array.
                SegmentSerializer.Serialize<T>(PDM.LayoutVersion, (T)this, ms);

                return ms.ToArray();
            }
        }
        public virtual void Write()
        {
            PDM.Write<T>(this as T);
        }
    }

    /// <summary>
    /// Two shorts, four bytes, with no PDM of its own; VersionHandlers embeds it inline.
    /// </summary>
    [MemSegment]
    public class SmallVersion
    {
        private short major;
        [MemSegmentMember(0)]
        public short Major
        {
            get { return major; }
            set { major = value; }
        }

        private short minor;
        [MemSegmentMember(1)]
        public short Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        public bool IsValid
        {
            // False when either part reads -1.
            get { return Major != -1 && Minor != -1; }
        }
    }

    /// <summary>
    /// Members are only ordered by Index, so the gap at index 2 reserves no bytes by itself: Build
    /// follows Minor directly unless an Offset pads it.
    /// </summary>
    [MemSegment]
    public class LargeVersion
    {
        private short major;
        [MemSegmentMember(0)]
        public short Major
        {
            get { return major; }
            set { major = value; }
        }

        private short minor;
        [MemSegmentMember(1)]
        public short Minor
        {
            get { return minor; }
            set { minor = value; }
        }

        private short build;
        [MemSegmentMember(3)]
        public short Build
        {
            get { return build; }
            set { build = value; }
        }
    }

    /// <summary>
    /// Stored inside PDMInfo's TripCounters array: a four-byte time stamp followed by a dose
    /// written by LoggerHP10Serializer.
    /// </summary>
    [MemSegment]
    public class TripCounter : FlashSegment<TripCounter>
    {
        DateTime time;

        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Time stays in stored form; this view adds the DST delta when the time falls in DST, and
        /// the setter removes it again.
        /// </summary>
        public DateTime LocalTime
        {
            get { return UTCDateTimeSerializer.ApplyDaylightChanges(Time); }
            set { Time = UTCDateTimeSerializer.SubtractDaylightChanges(value); }
        }

        private double dose;
        [MemSegmentMember(1, Serializer = typeof(LoggerHP10Serializer))]
        public double Dose
        {
            get { return dose; }
            set { dose = value; }
        }
    }

    /// <summary>
    /// Placed at address 1152 for the ExternalFlashV1_03 layout; SegmentSerializer.GetAddress
    /// returns that value.
    /// </summary>
    [MemSegment(typeof(ExternalFlashV1_03), 1152)]
    public class PDMInfo : FlashSegment<PDMInfo>
    {
        /// <summary>
        /// Created with two counters because reading fills the existing array in place: its length
        /// decides how many counters are read and written.
        /// </summary>
        private TripCounter[] tripCounters = new[] { new TripCounter(), new TripCounter() };

        public override void Write()
        {
            // The segment is written first, then the CRC of its current raw bytes goes into the
            // shared VersionHandlers object, which is written as well, so both segments stay
            // consistent.
            base.Write();

            var versionHandlers = PDM.VersionHandlers;
            versionHandlers.PDMInfoCRC = this.CRC16;
            versionHandlers.Write();
        }

        public override RealPDM PDM
        {
            get
            {
                return base.PDM;
            }
            // Passing the PDM on lets the counters serialize under the same layout; counters
            // assigned later through TripCounters get it only when PDM is set again.
            set
            {
                base.PDM = value;
                foreach (var t in tripCounters)
                {
                    t.PDM = PDM;
                }
            }
        }

        [MemSegmentMember(0)]
        public TripCounter[] TripCounters
        {
            get { return tripCounters; }
            set { tripCounters = value; }
        }

        private int pattern;
        [MemSegmentMember(1)]
        public int Pattern
        {
            get { return pattern; }
            set { pattern = value; }
        }

        /// <summary>
        /// Each colour occupies four bytes: this reserved byte and then the three colour bytes.
        /// </summary>
        private byte colorAReserved;
        [MemSegmentMember(2)]
        public byte ColorAReserved
        {
            get { return colorAReserved; }
            set { colorAReserved = value; }
        }

        private Color colorA;
        [MemSegmentMember(3, Serializer = typeof(PDMColorSerializer))]
        public Color ColorA
        {
            get { return colorA; }
            set { colorA = value; }
        }

        private byte colorBReserved;
        [MemSegmentMember(4)]
        public byte ColorBReserved
        {
            get { return colorBReserved; }
            set { colorBReserved = value; }
        }

        private Color colorB;
        [MemSegmentMember(5, Serializer = typeof(PDMColorSerializer))]
        public Color ColorB
        {
            get { return colorB; }
            set { colorB = value; }
        }

        private int image;
        [MemSegmentMember(6)]
        public int Image
        {
            get { return image; }
            set { image = value; }
        }

        private float annualAllowedDose;
        [MemSegmentMember(7)]
        public float AnnualAllowedDose
        {
            get { return annualAllowedDose; }
            set { annualAllowedDose = value; }
        }

        /// <summary>
        /// The stored value divided by 1000, e.g. 20000 reads as 20; the setter multiplies by 1000.
        /// </summary>
        public float AnnualAllowedDoseScaled
        {
            get { return annualAllowedDose / 1000; }
            set { annualAllowedDose = value * 1000f; }
        }

        private DisplayFlags displayFlags;
        [MemSegmentMember(8)]
        public DisplayFlags DisplayFlags
        {
            get { return displayFlags; }
            set { displayFlags = value; }
        }

        DateTime annualUpdateYear;

        [MemSegmentMember(9, Serializer = typeof(EpochYearSerializer))]
        public DateTime AnnualUpdateYear
        {
            get { return annualUpdateYear; }
            set { annualUpdateYear = value; }
        }
        /// <summary>
        /// The DST test runs on 1 January, so the delta is added only in zones whose DST covers new
        /// year.
        /// </summary>
        public DateTime AnnualUpdateYearLocal
        {
            get { return UTCDateTimeSerializer.ApplyDaylightChanges(AnnualUpdateYear); }
            set { AnnualUpdateYear = UTCDateTimeSerializer.SubtractDaylightChanges(value); }
        }

        private double annualStartDose;
        [MemSegmentMember(10, Serializer = typeof(LoggerHP10Serializer))]
        public double AnnualStartDose
        {
            get { return annualStartDose; }
            set { annualStartDose = value; }
        }
    }

    /// <summary>
    /// Placed at address 64 for ExternalFlashV1_03; it holds the external data version and a CRC
    /// for each of several segments, and PDMInfo.Write refreshes PDMInfoCRC.
    /// </summary>
    [MemSegment(typeof(ExternalFlashV1_03), 64)]
    public class VersionHandlers : FlashSegment<VersionHandlers>
    {
        SmallVersion externalDataVersion = new SmallVersion();
        [MemSegmentMember(0)]
        public SmallVersion ExternalDataVersion
        {
            get
            {
                return externalDataVersion;
            }
            set
            {
                externalDataVersion = value;
            }
        }

        private ushort userInfoCRC;
        [MemSegmentMember(1)]
        public ushort UserInfoCRC
        {
            get { return userInfoCRC; }
            set { userInfoCRC = value; }
        }

        private ushort pdmInfoCRC;
        [MemSegmentMember(2)]
        public ushort PDMInfoCRC
        {
            get { return pdmInfoCRC; }
            set { pdmInfoCRC = value; }
        }

        private ushort assignmentInfoCRC;
        [MemSegmentMember(3)]
        public ushort AssignmentInfoCRC
        {
            get { return assignmentInfoCRC; }
            set { assignmentInfoCRC = value; }
        }

        private ushort ownerInfoCRC;
        [MemSegmentMember(4)]
        public ushort OwnerInfoCRC
        {
            get { return ownerInfoCRC; }
            set { ownerInfoCRC = value; }
        }

        private ushort userSettingsCRC;
        [MemSegmentMember(5)]
        public ushort UserSettingsCRC
        {
            get { return userSettingsCRC; }
            set { userSettingsCRC = value; }
        }
    }

    [MemSegment]
    public class SyncOccasion : FlashSegment<SyncOccasion>
    {
        private string message = string.Empty;

        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        [MemSegmentMember(1)]
        public SyncStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        [MemSegmentMember(2)]
        public int PLTTime
        {
            get { return pltTime; }
            set { pltTime = value; }
        }

        [MemSegmentMember(3)]
        public int HourSamplesRead
        {
            get { return hourSamplesRead; }
            set { hourSamplesRead = value; }
        }

        [MemSegmentMember(4)]
        public int SecondSamplesRead
        {
            get { return secondSamplesRead; }
            set { secondSamplesRead = value; }
        }

        [MemSegmentMember(5)]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public PDMConnectionStatus ConnectionStatus
        {
            get
            {
                if (PDM == null)
                    return null;

                // Looks through the dosimeter's recorded remote-connection status commands and
                // returns the first response whose PLTTime equals this occasion's; it returns null
                // when there is no PDM or no response matches.
                foreach (var recordEntry in 
                    PDM.Record.Header.RecordEntries.GetDosimeterCommand(
                        ApplicationCommandFrame.MainCommand.RemoteConnection,
                        ApplicationCommandFrame.SubCommand.Status))
                {
                    var radioModuleConnection = recordEntry as CommandRecordEntry<RadioModuleConnection, PDMConnectionStatus>;

                    if (radioModuleConnection.Response.PLTTime == pltTime)
                        return radioModuleConnection.Response;
                }

                return null;
            }
        }

        /// <summary>
        /// Declaring the backing fields after the properties does not change the layout, since the
        /// serializer reads properties ordered by Index.
        /// </summary>
        private DateTime dateTime;
        private SyncStatus status;
        private int pltTime;
        private int hourSamplesRead;
        private int secondSamplesRead;

        public List<PDMConnectionStatus> ConnectionStatusList
        {
            get
            {
                // A new one-element list on every read; its element is null whenever
                // ConnectionStatus is.
                return new List<PDMConnectionStatus> { ConnectionStatus };
            }
        }
    }
    #endregion
}
