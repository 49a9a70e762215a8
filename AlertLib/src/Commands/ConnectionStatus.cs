/*
 * Describes the status record a PDM returns to a connection-status query, together with two custom
 * field serializers it uses. PDMConnectionStatus holds device time, log pointers and wrap counts,
 * CRCs, dose values and an energy counter. Each of these is tied to a position by
 * MemSegmentMember, and several also name a custom serializer. Int24Serializer packs an int into
 * three bytes, and Hp10Serializer stores a double as a fixed-point Int64 with four decimal places.
 * The raw-second and local-time properties are computed views over the stored DateTime fields and
 * carry no member attribute of their own.
 */
using System;
using System.Net.NetworkInformation;
using System.ComponentModel;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;


namespace AlertLib.Commands
{
    /// <summary>
    /// BatteryLow is bit 0 and SelfTestFailed bit 3, so both set gives 0x09.
    /// </summary>
    [Flags]
    public enum PDMStatusFlags : byte
    {
        Empty = 0,
        BatteryLow = 0x01,
        SelfTestFailed = 0x08,
    }

    /// <summary>
    /// Filled from the reply to sub-command 0x23 of RadioModuleConnection.
    /// </summary>
    [MemSegment]
    public class PDMConnectionStatus
    {
        private DateTime time;
        private DateTime secondLogStartTime;
        private byte versionInfoFirmware;
        private byte versionInfoExternal;
        private PDMStatusFlags statusFlags;
        private sbyte rssiPDM;
        private ushort userSettingsCRC;
        private ushort externalDataCRC;
        private int currentPointerHp10Second;
        private byte wrapHp10Second;
        private int currentPointerHp10Hour;
        private byte wrapHp10Hour;

        private double hp10dose;
        private float currenHourHp10;
        private ushort assignmentInfoCrc;
        private UInt32 energyCounter;

        [Description("PDM Local Time")]
        [MemSegmentMember(0, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// Converts between the stored Time and local time through UTCDateTimeSerializer's daylight
        /// helpers; writing this property changes Time.
        /// </summary>
        public DateTime LocalTime
        {
            get { return UTCDateTimeSerializer.ApplyDaylightChanges(time); }
            set { time = UTCDateTimeSerializer.SubtractDaylightChanges(value); }
        }

        /// <summary>
        /// Whole seconds between Time and UTCDateTimeSerializer.DateTimeReference. The int cast
        /// drops the fraction toward zero, so 90.7 seconds reads as 90. Setting the property
        /// rebuilds Time from the reference.
        /// </summary>
        [Description("PDM Local Time raw")]
        public int PLTTime
        {
            get { return (int)time.Subtract(UTCDateTimeSerializer.DateTimeReference).TotalSeconds; }
            set { time = UTCDateTimeSerializer.DateTimeReference.AddSeconds(value); }
        }

        [Description("Second log start time")]
        [MemSegmentMember(1, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime SecondLogStartTime
        {
            get { return secondLogStartTime; }
            set { secondLogStartTime = value; }
        }
        /// <summary>
        /// The same seconds-from-reference view as PLTTime, applied to SecondLogStartTime.
        /// </summary>
        [Description("Second log start time raw")]
        public int SecondLogStart
        {
            get { return (int)secondLogStartTime.Subtract(UTCDateTimeSerializer.DateTimeReference).TotalSeconds; }
            set { secondLogStartTime = UTCDateTimeSerializer.DateTimeReference.AddSeconds(value); }
        }

        [Description("Version info, sum of FW number, command and EEPROM layout version")]
        [MemSegmentMember(2)]
        public byte VersionInfoFirmware
        {
            get { return versionInfoFirmware; }
            set { versionInfoFirmware = value; }
        }
       
        [Description("Version info, sum of EEPROM external data info")]
        [MemSegmentMember(3)]
        public byte VersionInfoExternal
        {
            get { return versionInfoExternal; }
            set { versionInfoExternal = value; }
        }

        [Description("PDM status flags")]
        [MemSegmentMember(4)]
        public PDMStatusFlags StatusFlags
        {
            get { return statusFlags; }
            set { statusFlags = value; }
        }

        [Description("RSSI raw vale from PDM")]
        [MemSegmentMember(5)]
        public sbyte RSSIPDM
        {
            get { return rssiPDM; }
            set { rssiPDM = value; }
        }

        [Description("User Settings CRC16")]
        [MemSegmentMember(6)]
        public ushort UserSettingsCRC
        {
            get { return userSettingsCRC; }
            set { userSettingsCRC = value; }
        }

        [Description("External Data CRC16")]
        [MemSegmentMember(7)]
        public ushort ExternalDataCRC
        {
            get { return externalDataCRC; }
            set { externalDataCRC = value; }
        }

        /// <summary>
        /// Int24Serializer carries this pointer in three bytes, so only values from -8388608 to
        /// 8388607 round-trip.
        /// </summary>
        [Description("Current Pointer for Hp10DeltaSecond Log")]
        [MemSegmentMember(8, Serializer = typeof(Int24Serializer))]
        public int CurrentPointerHp10Second
        {
            get { return currentPointerHp10Second; }
            set { currentPointerHp10Second = value; }
        }

        [Description("WrapAround for Hp10DeltaSecond Log")]
        [MemSegmentMember(9)]
        public byte WrapHp10Second
        {
            get { return wrapHp10Second; }
            set { wrapHp10Second = value; }
        }

        /// <summary>
        /// Three bytes, as for the second-log pointer.
        /// </summary>
        [Description("Current Pointer for Hp10DeltaHour Log")]
        [MemSegmentMember(10, Serializer = typeof(Int24Serializer))]
        public int CurrentPointerHp10Hour
        {
            get { return currentPointerHp10Hour; }
            set { currentPointerHp10Hour = value; }
        }

        [Description("WrapAround for Hp10DeltaHour Log")]
        [MemSegmentMember(11)]
        public byte WrapHp10Hour
        {
            get { return wrapHp10Hour; }
            set { wrapHp10Hour = value; }
        }
        
        /// <summary>
        /// Hp10Serializer keeps four decimals: 0.12345 is sent as 1234 and reads back as 0.1234.
        /// </summary>
        [Description("Current HP10 Dose")]
        [MemSegmentMember(12, Serializer = typeof(Hp10Serializer))]
        public double Hp10Dose
        {
            get { return hp10dose; }
            set { hp10dose = value; }
        }
        
        [Description("Current HP10 Hour Dose")]
        [MemSegmentMember(13, Serializer = typeof(UCFSerializer))]
        public float CurrentHourHp10
        {
            get { return currenHourHp10; }
            set { currenHourHp10 = value; }
        }
        
        [Description("Assignment Info CRC")]
        [MemSegmentMember(14)]
        public ushort AssignmentInfoCrc
        {
            get { return assignmentInfoCrc; }
            set { assignmentInfoCrc = value; }
        }
        
        [Description("Energy counter")]
        [MemSegmentMember(15)]
        public UInt32 EnergyCounter
        {
            get { return energyCounter; }
            set { energyCounter = value; }
        }

        
    }

    /// <summary>
    /// Writes an int as three bytes: the low byte first, then bits 8 to 23 as a 16-bit value. Bits
    /// above 23 are dropped.
    /// </summary>
    public class Int24Serializer : ICustomSerializer
    {
        #region ICustomSerializer Members

        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // Unboxing requires a boxed int; any other boxed type throws InvalidCastException.
            int val = (int)obj;

            byte lsb = (byte)(val & 0xFF);
            // By taking away the LSB we don't loose precision
            // and wont have to cast to UInt16 during conversion
            UInt16 remainder = (UInt16)((val & 0xffff00) >> (8));

            writer.Write(lsb);
            writer.Write(remainder);
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            byte lsb = reader.ReadByte();
            // Reading the upper part as signed extends bit 23: bytes FF FF FF give 255 + (-1 << 8)
            // = -1, and bytes 45 23 01 give back 0x012345.
            Int16 remainder = reader.ReadInt16();

            return (int)(lsb + (remainder << 8));
        }

        #endregion
    }

    /// <summary>
    /// Fixed-point codec for a double: eight bytes holding the value times 10000 as an Int64.
    /// </summary>
    public class Hp10Serializer : ICustomSerializer
    {
        #region ICustomSerializer Members

        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // The cast truncates toward zero, so 2.71828 becomes 27182 and reads back as 2.7182.
            var data = (Int64)((double)obj * 10000.0);
            writer.Write(data);
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            // Dividing by the double literal keeps the fraction that integer division would lose.
            return reader.ReadInt64() / 10000.0;
        }

        #endregion
    }
}
