/*
 * Defines the device memory layouts for battery, temperature and calibration readings, the
 * serializers that turn raw 16-bit readings into floats, and the BattThermo command that reads and
 * stores them. Each BattThermo member sends one Get or Set on the Misc main command with its own
 * sub command, and the returned object is filled through its MemSegment attributes.
 * ThermoSerializer converts the Thermo member as it is read. Voltages without a serializer are
 * computed from the raw ushort or short fields, using the same scale factors as the serializers.
 */
using System;
using VelroRia;
using AlertLib.DeviceProtocol;
using System.IO;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    public class ThermoSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write((short)1);
        }

        public object Deserialize(BinaryReader reader)
        {
            // Reads a signed 16-bit raw value, so negative readings convert too, and returns a
            // boxed float.
            return ThermoAdToCelsius(reader.ReadInt16()); 
        }

        /// <summary>
        /// Linear scale and offset: raw 1000 gives 1000 × 0.412 − 277.75 = 134.25, and raw 0 gives
        /// −277.75. DebugCountsData uses the same method, and ASIC4ThermoCalibrationData repeats
        /// the formula in double.
        /// </summary>
        public static float ThermoAdToCelsius(short thermoAd)
        {
            return thermoAd * 0.412f - 277.75f; 
        }
    }

    public class VCCSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write((short)1); 
        }

        public object Deserialize(BinaryReader reader)
        {
            // Unsigned raw value times 3/1024, e.g. 512 gives 1.5, the same formula as
            // BattThermoData.VCC.
            return reader.ReadUInt16() * (3.0f) / 1024.0f; 
        }
    }

    public class VBattSerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write((short)1);
        }

        public object Deserialize(BinaryReader reader)
        {
            // Raw × 1.5 / 1024 × 2.5, e.g. 1024 gives 3.75, the same scale as BattThermoData.R63V.
            return reader.ReadUInt16() * (1.5f) / 1024.0f * 2.5f;
        }
    }

    public class V9Serializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write((short)1);
        }

        public object Deserialize(BinaryReader reader)
        {
            // Raw × 1.5 / 1024 × 11, e.g. 1024 gives 16.5, the same scale as BattThermoData.V9.
            return (float)(reader.ReadUInt16() * (1.5f)) / 1024.0f * 11;
        }
    }

    [MemSegment]
    public class BattThermoData
    {
        /// <summary>
        /// Converted to degrees by ThermoSerializer during deserialization, so this field holds a
        /// temperature rather than the raw reading.
        /// </summary>
        [MemSegmentMember(0, Serializer=typeof(ThermoSerializer))]
        public float Thermo { get { return thermo; } set { thermo = value; } }
        float thermo;

        [MemSegmentMember(1)]
        public ushort AD11 { get { return ad11; } set { ad11 = value; } }
        ushort ad11;

        [MemSegmentMember(2)]
        public ushort AD15 { get { return ad15; } set { ad15 = value; } }
        ushort ad15;

        [MemSegmentMember(3)]
        public ushort AD12 { get { return ad12; } set { ad12 = value; } }
        ushort ad12;

        [MemSegmentMember(4)]
        public ushort StartAD { get { return startAd; } set { startAd = value; } }
        ushort startAd;

        [MemSegmentMember(5)]
        public byte IO1 { get { return io1; } set { io1 = value; } }
        byte io1;

        [MemSegmentMember(6)]
        public byte IO2 { get { return io2; } set { io2 = value; } }
        byte io2;

        /// <summary>
        /// True when bit 0 of IO2 is set; the other bits are ignored.
        /// </summary>
        public bool InCradle { get { return (this.IO2 & 0x01) == 1; } }

        public float VCC { get { return AD11 * (3.0f) / 1024.0f; } }
        /// <summary>
        /// VCC minus the scaled AD12 value, e.g. AD11 512 and AD12 512 give 1.5 − 0.75 = 0.75.
        /// </summary>
        public float R53V { get { return VCC - AD12 * (1.5f) / 1024.0f; } }
        public float R63V { get { return AD12 * (1.5f) / 1024.0f * 2.5f; } }
        public float V9 { get { return AD15 * (1.5f) / 1024.0f * 11; } }

        /// <summary>
        /// The id chooses the battery formula: below 600 shows R53V, and 600 or above shows R63V.
        /// All values print with two decimals on CRLF-separated lines.
        /// </summary>
        public string ToString(uint id)
        {
            return String.Format("Thermo:\t{0:0.00}\r\nBatt1:\t{1:0.00}\r\n9V:\t{2:0.00}\r\nInCradle:\t{3}", Thermo, id < 600 ? R53V : R63V, V9, InCradle);
        }
    }

    /// <summary>
    /// Raw calibration record read and stored through BattThermo; every field is a signed short,
    /// and none is derived.
    /// </summary>
    [MemSegment]
    public class ThermoCalibrationData
    {
        [MemSegmentMember(0, Serializer=typeof(UTCDateTimeSerializer))]
        public DateTime CalibrationTime { get { return calibrationTime; } set { calibrationTime = value; } }
        DateTime calibrationTime;

        [MemSegmentMember(1)]
        public short AD12 { get { return ad12; } set { ad12 = value; } }
        short ad12;

        [MemSegmentMember(2)]
        public short AD15 { get { return ad15; } set { ad15 = value; } }
        short ad15;

        [MemSegmentMember(3)]
        public short AD10 { get { return ad10; } set { ad10 = value; } }
        short ad10;

        [MemSegmentMember(4)]
        public short AD10Current { get { return ad10Current; } set { ad10Current = value; } }
        short ad10Current;

        [MemSegmentMember(5)]
        public short ReadoutInterval { get { return readoutInterval; } set { readoutInterval = value; } }
        short readoutInterval;

        [MemSegmentMember(6)]
        public short OffsetThermo { get { return offsetThermo; } set { offsetThermo = value; } }
        short offsetThermo;

        [MemSegmentMember(7)]
        public short OffsetStartBt { get { return offsetStartBt; } set { offsetStartBt = value; } }
        short offsetStartBt;
    }

    /// <summary>
    /// Like ThermoCalibrationData, but four byte fields (members 5 to 8) replace the interval and
    /// offsets. The computed properties apply the thermo, VBatt and V9 scales to the stored raw
    /// values.
    /// </summary>
    [MemSegment]
    public class ASIC4ThermoCalibrationData
    {
        [MemSegmentMember(0, Serializer=typeof(UTCDateTimeSerializer))]
        public DateTime CalibrationTime { get { return calibrationTime; } set { calibrationTime = value; } }
        DateTime calibrationTime;

        [MemSegmentMember(1)]
        public short AD12 { get { return ad12; } set { ad12 = value; } }
        short ad12;

        [MemSegmentMember(2)]
        public short AD15 { get { return ad15; } set { ad15 = value; } }
        short ad15;

        [MemSegmentMember(3)]
        public short AD10 { get { return ad10; } set { ad10 = value; } }
        short ad10;

        [MemSegmentMember(4)]
        public short AD10Current { get { return ad10Current; } set { ad10Current = value; } }
        short ad10Current;

        public double ThermoCalibration
        {
            // Same scale as ThermoAdToCelsius, computed in double, e.g. AD10 1000 gives 134.25.
            get { return (double)AD10 * 0.412 - 277.75; }
        }

        public double ThermoCurrent
        {
            get { return (double)AD10Current * 0.412 - 277.75; }
        }

        public float V3Calibration
        {
            get { return AD12 * 1.5f / 1024.0f * 2.5f; }
        }

        public float V9Calibration
        {
            get { return AD15 * (1.5f) / 1024.0f * 11; }
        }

        /// <summary>
        /// Member indexes continue at 5 after the computed properties, which have no
        /// MemSegmentMember attribute.
        /// </summary>
        [MemSegmentMember(5)]
        public byte CrefA { get { return crefA; } set { crefA = value; } }
        byte crefA;
        
        [MemSegmentMember(6)]
        public byte CrefB { get { return crefB; } set { crefB = value; } }
        byte crefB;

        [MemSegmentMember(7)]
        public byte CrefC { get { return crefC; } set { crefC = value; } }
        byte crefC;

        [MemSegmentMember(8)]
        public byte CrefD { get { return crefD; } set { crefD = value; } }
        byte crefD;
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.Misc)]
    public class BattThermo : CommandBase<BattThermo>
    {
        public BattThermo(AlertLib.DeviceProtocol.DeviceSocket socket) : base(socket) { }

        /// <summary>
        /// Each read sends a new request and builds a new object, so two reads of Data are two
        /// device round trips and can return different samples.
        /// </summary>
        public BattThermoData Data
        {
            get { return Get<BattThermoData>(ApplicationCommandFrame.SubCommand.BattThermo); }
        }

        public float ThermoOffset
        {
            // Write-only. Degrees are divided by 0.412 and truncated toward zero, e.g. 2.1 gives
            // 5.09 → 5. Only about −52.7 to 52.3 degrees fits the sbyte range. The value goes to
            // the same sub command that Data reads.
            set { Set(ApplicationCommandFrame.SubCommand.BattThermo, new ValueTypeMemSegment<sbyte>((sbyte)(value / 0.412f))); }
        }

        public ThermoCalibrationData ThermoCalibrationData
        {
            get { return Get<ThermoCalibrationData>(ApplicationCommandFrame.SubCommand.ThermoCalibrationData); }
        }

        public ThermoCalibrationData StoreThermoCalibrationData()
        {
            // Sends a Set on the calibration sub command with no payload and returns what Set
            // yields, typed as ThermoCalibrationData.
            return Set<ThermoCalibrationData>(ApplicationCommandFrame.SubCommand.ThermoCalibrationData);
        }

        public ASIC4ThermoCalibrationData ASIC4ThermoCalibrationData
        {
            // Read through the ASIC4ThermoSqrtData sub command, not ThermoCalibrationData.
            get { return Get<ASIC4ThermoCalibrationData>(ApplicationCommandFrame.SubCommand.ASIC4ThermoSqrtData); }
        }
    }

    /// <summary>
    /// Two-byte segment holding the major and then the minor version number.
    /// </summary>
    [MemSegment]
    public class Version
    {
        [MemSegmentMember(0)]
        public byte Major { get { return major; } set { major = value; } }
        byte major;
        
        [MemSegmentMember(1)]
        public byte Minor { get { return minor; } set { minor = value; } }
        byte minor;
    }
}
