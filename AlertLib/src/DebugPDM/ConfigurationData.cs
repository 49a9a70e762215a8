/*
 * Exposes device configuration to the debug PDM as read-only views. Most properties return
 * pdm.Read<T>() for a typed settings block, while Led, Antenna and TempOffsetInternal call
 * pdm.Socket's ReadIntFlash or WriteIntFlash at fixed addresses. Every getter calls into pdm
 * again, so nothing read earlier is reused.
 */
namespace AlertLib.DebugPDM
{
	using System;
	using System.Text;

	using AlertLib.RealPDM;
	using AlertLib.Util;


	public class ConfigurationData
	{
		/// <summary>
		/// The PDM whose Socket and Read&lt;T&gt; back every property; it is set once at
		/// construction and is not null-checked here.
		/// </summary>
		private readonly DebugPDM pdm;
		public ConfigurationData(DebugPDM pdm)
		{
			this.pdm = pdm;
		}

		public bool Led
		{
			get
			{
				byte[] buffer = new byte[1];
				pdm.Socket.ReadIntFlash(4140, 1, 0, buffer);
				// Any nonzero byte counts as on, so 0x01 and 0x80 both give true; only zero gives
				// false.
				if( buffer[0] == 0 ) return false;
				else return true;
			}
		}

		public RadioFrequency Antenna
		{
			get
			{
				byte[] buffer = new byte[1];
				pdm.Socket.ReadIntFlash(4123, 1, 0, buffer);
				// The raw byte is cast with no range check, so a byte that matches no
				// RadioFrequency member yields an unnamed enum value rather than an error.
				return (RadioFrequency)buffer[0];
			}
		}

		public SystemTimes SystemTimes
		{
			// Each of these getters returns a fresh pdm.Read<T>() result; this class keeps none of
			// the returned objects.
			get { return pdm.Read<SystemTimes>(); }
		}

		public AccelerometerSettings AccelerometerSettings
		{
			get { return pdm.Read<AccelerometerSettings>(); }
		}

		public BumpSettings BumpSettings
		{
			get { return pdm.Read<BumpSettings>(); }
		}

		public TemperatureThresholds TemperatureThresholds
		{
			get { return pdm.Read<TemperatureThresholds>(); }
		}
		public EnergyCountersSettings EnergyCountersSettings
		{
			get { return pdm.Read<EnergyCountersSettings>(); }
		}

		public BatteryEvaluationSettings BatteryEvaluationSettings
		{
			get { return pdm.Read<BatteryEvaluationSettings>(); }
		}

		public short TempOffsetInternal
		{
			get
			{
				byte[] buffer = new byte[2];
				pdm.Socket.ReadIntFlash(6532, 2, 0, buffer);
				// The stored 16 bits are the bitwise complement of the offset, in BitConverter's
				// native byte order. Stored bytes FF FF read as -1 and come back as 0, and a
				// stored -6 comes back as 5.
				return (short)(~BitConverter.ToInt16(buffer, 0));
			}
			set
			{
				byte[] buffer = new byte[2];
				// The value is complemented before writing, so setting 5 stores -6 (bytes FA FF on
				// a little-endian host), which the getter turns back into 5.
				buffer = BitConverter.GetBytes((short)(~value));
				pdm.Socket.WriteIntFlash(6532, 2, 0, buffer);
			}
		}

		public EventLogSettings EventLogSettings
		{
			get { return pdm.Read<EventLogSettings>(); }
		}

		public ASICSetting ASIC3Settings
		{
			get { return pdm.Read<ASICSetting>(); }
		}

		public ASIC4ASettings ASIC4ASettings
		{
			get { return pdm.Read<ASIC4ASettings>(); }
		}

		public ASIC5ASettings ASIC5ASettings
		{
			get { return pdm.Read<ASIC5ASettings>(); }
		}

		public ASIC6Settings ASIC6ASettings
		{
			get { return pdm.Read<ASIC6Settings>(); }
		}

		public ASIC4BSettings ASIC4BSettings
		{
			get { return pdm.Read<ASIC4BSettings>(); }
		}

		public BiasSettings BiasSettings
		{
			get { return pdm.Read<BiasSettings>(); }
		}

		public SensorCalibration SensorCalibration
		{
			get { return pdm.Read<SensorCalibration>(); }
		}

		public ConstantFactors ConstantFactors
		{
			get { return pdm.Read<ConstantFactors>(); }
		}

		public RadioSettings RadioSettings
		{
			get { return pdm.Read<RadioSettings>(); }
		}

		public RadioSettings2 RadioSettings2
		{
			get { return pdm.Read<RadioSettings2>(); }
		}

		public MiscSettings MiscSettings
		{
			get { return pdm.Read<MiscSettings>(); }
		}

		public CFResponseSettings CFResponseSettings
		{
			get { return pdm.Read<CFResponseSettings>(); }
		}

		public BattScaleFactor BattScaleFactor
		{
			get { return pdm.Read<BattScaleFactor>(); }
		}

		public RadioKeepalive RadioKeepAlive
		{
			get { return pdm.Read<RadioKeepalive>(); }
		}

		public ThermoCompensationDataSetV1 ThermoCompensationDataSetV1
		{
			get { return pdm.Read<ThermoCompensationDataSetV1>(); }
		}

		public ThermoCompensationDataSetV2 ThermoCompensationDataSetV2
		{
			get { return pdm.Read<ThermoCompensationDataSetV2>(); }
		}

	}
}
