/*
 * Models a PDM reached for debugging. DebugPDM extends RealPDM with one command object per device
 * area, all bound to the socket it is given, plus direct reads of fixed flash locations and lazily
 * cached init data. DebugPDMBindingList holds PDMs and looks them up by ID. The remaining classes
 * describe external-flash records in the ExternalFlashV1_03 layout, each placed at a fixed offset
 * with members serialized in MemSegmentMember index order.
 */
using System;
using System.ComponentModel;

using VelroRia;

using AlertLib.DeviceProtocol;
using AlertLib.Commands;
using AlertLib.RealPDM;
using AlertLib.Util;
using DoseLog = AlertLib.Commands.DoseLog;

namespace AlertLib.DebugPDM
{
    [MemSegment]
    public class ASIC6Bias
    {
        //bit 0 is not supported
        public bool B
        {
            // Always returns false; it is not backed by RawData and is not serialized.
            get { return false; }
        }
        [MemSegmentMember(0)]
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
        /// <summary>
        /// Not a MemSegmentMember itself: it is a bit view over the single RawData byte via
        /// BitInt.Get and BitInt.Set, so writing it changes the byte that gets serialized.
        /// </summary>
        public byte BiasAdjust
        {
            get { return (byte)BitInt.Get(RawData, 0, 7); }
            set { BitInt.Set(RawData, 0, 7, value); }
        }
        byte[] rawData = new byte[1];
    }


    public class DebugPDMBindingList : BindingList<DebugPDM>
    {
        /// <summary>
        /// Linear scan that returns the first PDM with a matching ID, or null when none matches.
        /// </summary>
        public DebugPDM Find(uint id)
        {
            foreach (DebugPDM pdm in this)
                if (pdm.ID == id)
                    return pdm;
            return null;
        }

        /// <summary>
        /// Removes only the first match. Unlike Find and Contains, which report absence quietly, it
        /// throws ArgumentException when no PDM has the ID.
        /// </summary>
        public void Remove(uint id)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ID == id)
                {
                    RemoveAt(i);
                    return;
                }
            }
            throw new ArgumentException(
                string.Format("PDM with ID {0} not found in list.", id)
            );
        }

        public bool Contains(uint id)
        {
            foreach (DebugPDM pdm in this)
                if (pdm.ID == id)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// DebugPDM is class that handles the communication between a PDM and
    /// the system. 
    /// </summary>
    public class DebugPDM : RealPDM.RealPDM
    {
        InitArea initArea;
        ConfigurationData configurationData;
        DebugCounts debugCounts;
        DoseLog doseLog;
        RadioParameters radioParameters;
        FirmwareVersion firmwareVersion;
        SerialNumber serialNumber;
        OperatingMode operatingMode;
        ExternalFlash externalFlash;
        CurrentDateTime currentDateTime;
        FirmwareDateTime firmwareDateTime;
        ProductionDateTime productionDateTime;
        ServiceDateTime serviceDateTime;
        BattThermo battThermo;
        CradleConnection cradleConnection;
        Energy energy;
        AsciiDebug asciiDebug;

        CSVLogger logger;

        public DebugPDM()
            : this(null)
        {
        }

        /// <summary>
        /// ConfigurationData is given this PDM rather than a socket, so the Socket setter does not
        /// rebuild it. The state starts as Disconnected until a caller such as RadioModule changes
        /// it.
        /// </summary>
        public DebugPDM(DeviceSocket socket)
            : base(socket)
        {
            configurationData = new ConfigurationData(this);

            State = PAL.PDMState.Disconnected;
        }

        public void SetId(uint id)
        {
            this.id = id;
        }

        public override DeviceSocket Socket
        {
            get { return base.Socket; }
            set
            {
                // A null or unchanged socket is ignored, so the command objects are never rebuilt
                // around null and the existing ones stay in use.
                if (Socket == value || value == null)
                    return;

                base.Socket = value;

                // Every command object is recreated on the new socket. References a caller
                // obtained from the accessors earlier still point at the old socket.
                debugCounts = new DebugCounts(Socket);
                doseLog = new DoseLog(Socket);
                radioParameters = new RadioParameters(Socket);
                firmwareVersion = new FirmwareVersion(Socket);
                serialNumber = new SerialNumber(Socket);
                operatingMode = new OperatingMode(Socket);
                externalFlash = new ExternalFlash(Socket);
                currentDateTime = new CurrentDateTime(Socket);
                firmwareDateTime = new FirmwareDateTime(Socket);
                productionDateTime = new ProductionDateTime(Socket);
                serviceDateTime = new ServiceDateTime(Socket);
                battThermo = new BattThermo(Socket);
                cradleConnection = new CradleConnection(Socket);
                energy = new Energy(Socket);
                asciiDebug = new AsciiDebug(Socket);
            }
        }

        public int ResetStartCount
        {
            get
            {
                // Reads two bytes at external-flash offset 410 and converts them with
                // BitConverter, which uses the platform byte order. The signed 16-bit result is
                // then widened to int.
                byte[] buf = new byte[2];
                Socket.ReadExtFlash(410, 2, 0, buf);
                return BitConverter.ToInt16(buf, 0);
            }
        }

        public InitArea InitArea
        {
            get
            {
                // Read once and cached for the life of this object, so later changes to the
                // device's init area are not seen. A read that throws leaves the cache empty, and
                // the next access tries again.
                if (initArea != null)
                    return initArea;
                else
                    return initArea = Read<InitArea>();
            }
        }

        public ConfigurationData ConfigurationData
        {
            get { return configurationData; }
        }

        public DebugCounts DebugCounts
        {
            get { return debugCounts; }
        }

        public DoseLog DoseLog
        {
            get { return doseLog; }
        }

        public RadioParameters RadioParameters
        {
            get { return radioParameters; }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        public SerialNumber SerialNumber
        {
            get { return serialNumber; }
        }

        public OperatingMode OperatingMode
        {
            get { return operatingMode; }
        }

        public FirmwareDateTime FirmwareDateTime
        {
            get { return firmwareDateTime; }
        }

        public ProductionDateTime ProductionDateTime
        {
            get { return productionDateTime; }
        }

        public ServiceDateTime ServiceDateTime
        {
            get { return serviceDateTime; }
        }

        public BattThermo BattThermo
        {
            get { return battThermo; }
        }

        public CradleConnection CradleConnection
        {
            get { return cradleConnection; }
        }

        public Energy Energy
        {
            get { return energy; }
        }

        public AsciiDebug AsciiDebug
        {
            get { return asciiDebug; }
        }

        public byte[] ASICTestCref
        {
            get
            {
                // Reads five bytes from internal flash at offset 4124 on every access and returns
                // the segment's buffer directly.
                MemorySegment memory = new MemorySegment(4124, 5);
                Socket.ReadIntFlash(memory);
                return memory.databuffer;
            }
        }

        public CSVLogger Logger
        {
            get { return logger; }
            set {
                // Keeps the link in both directions: the old logger's PDM is cleared before the
                // new logger is pointed back at this PDM. Assigning the current logger again does
                // nothing.
                if (logger == value)
                    return;

                if (logger != null)
                    logger.PDM = null;
                logger = value;
                if (logger != null)
                    logger.PDM = this;
            }
        }
    }

    
    /// <summary>
    /// Record at offset 0 of the ExternalFlashV1_03 layout, read and cached through
    /// DebugPDM.InitArea.
    /// </summary>
    [MemSegment(typeof(ExternalFlashV1_03), 0)]
    public class InitArea : FlashSegment<InitArea> 
    {
        ushort majorVersion;
        ushort minorVersion;

        [MemSegmentMember(0)]
        public ushort MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }

        [MemSegmentMember(1)]
        public ushort MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }
    }

    /// <summary>
    /// Record at offset 624. Only the four MemSegmentMember properties are stored; ThermoOffset is
    /// a computed view over ThermoOffsetRaw.
    /// </summary>
    [MemSegment(typeof(ExternalFlashV1_03), 624)]
    public class MiscSettings : FlashSegment<MiscSettings> 
    {
        short ad10;
        short thermoReadoutInterval;
        sbyte thermoOffsetRaw;
        LogMode logMode;

        [Description("AD10-value: Thermo value incl. thermo offset Stored at calibration time.")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public short AD10
        {
            get { return ad10; }
            set { ad10 = value; }
        }

        [Description("Termo readout interval in sec for compensation calc.")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public short ThermoReadoutInterval
        {
            get { return thermoReadoutInterval; }
            set { thermoReadoutInterval = value; }
        }

        [Description("Thermo offset (in degrees C)")]
        public float ThermoOffset
        {
            // Scales by 0.412 per step. Setting 2.0 stores round(2.0 / 0.412) = round(4.85) = 5,
            // which reads back as 2.06. Only steps from -128 to 127 fit the sbyte, roughly -52.7
            // to 52.3.
            get { return thermoOffsetRaw * 0.412f; }
            set { thermoOffsetRaw = (sbyte)Math.Round(value / 0.412f); }
        }

        [Description("Thermo offset (in integer multiples of 0.412)")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public sbyte ThermoOffsetRaw
        {
            get { return thermoOffsetRaw; }
            set { thermoOffsetRaw = value; }
        }

        [Description("Log mode")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public LogMode LogMode
        {
            get { return logMode; }
            set { logMode = value; }
        }
    }

    [MemSegment(typeof(ExternalFlashV1_03), 800)]
    public class RadioKeepalive : FlashSegment<RadioKeepalive>
    {
        /// <summary>
        /// Both arrays are fixed at four bytes and have no setters, so callers edit their contents
        /// in place rather than replacing them.
        /// </summary>
        byte[] phaseLength = new byte[4];
        byte[] keepAliveInterval = new byte[4];
		[MemSegmentMember(0)]
		public byte[] PhaseLength
		{
			get
			{
				return phaseLength;
			}
		}
		[MemSegmentMember(1)]
		public byte[] KeepAliveInterval
		{
			get
			{
				return keepAliveInterval;
			}
		}
    }
}
