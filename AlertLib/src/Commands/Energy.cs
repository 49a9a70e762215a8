/*
 * Reads and resets a device's four energy counters through the Energy main command, and turns each
 * raw counter into a percentage of a fixed capacity figure. EnergyCounters is the record that Get
 * fills member by member in MemSegmentMember index order, with ResetTime decoded by
 * UTCDateTimeSerializer.
 */
using System;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    [MemSegment]
    public class EnergyCounters
    {
        uint cpu;
        uint radio;
        uint eeprom;
        uint asic;
        DateTime resetTime;

        [MemSegmentMember(0)]
        public uint CPU
        {
            get { return cpu; }
            set { cpu = value; }
        }

        [MemSegmentMember(1)]
        public uint Radio
        {
            get { return radio; }
            set { radio = value; }
        }

        [MemSegmentMember(2)]
        public uint EEPROM
        {
            get { return eeprom; }
            set { eeprom = value; }
        }

        [MemSegmentMember(3)]
        public uint ASIC
        {
            get { return asic; }
            set { asic = value; }
        }

        [MemSegmentMember(4, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime ResetTime
        {
            get { return resetTime; }
            set { resetTime = value; }
        }

        /// <summary>
        /// Sums the four counters. The percentage properties below all divide by BatteryCapacity;
        /// for example, CPU = 21,600,000 gives CPUPercent = 21,600,000 × 100 / 2,160,000,000 = 1.0.
        /// </summary>
        public long Total
        {
            get { return CPU + Radio + EEPROM + ASIC; }
        }

        public double BatteryCapacity
        {
            get { return 2160000000; }
        }

        public double CPUPercent
        {
            get { return (CPU*100.0) / BatteryCapacity; }
        }

        public double RadioPercent
        {
            get { return (Radio * 100.0) / BatteryCapacity; }
        }

        public double EEPROMPercent
        {
            get { return (EEPROM * 100.0) / BatteryCapacity; }
        }

        public double ASICPercent
        {
            get { return (ASIC * 100.0) / BatteryCapacity; }
        }

        public double TotalPercent
        {
            get { return (Total * 100.0) / BatteryCapacity; }
        }
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.Energy)]
    public class Energy : CommandBase<Energy>
    {
        public Energy(DeviceSocket socket)
            : base(socket)
        {
        }

        /// <summary>
        /// Sends ResetEnergyCounters with no payload and returns Set's boolean result.
        /// </summary>
        public bool ResetEnergyCounters()
        {
            return Set(ApplicationCommandFrame.SubCommand.ResetEnergyCounters);
        }

        /// <summary>
        /// Each read sends a new ReadEnergyCounters request, so the values are fetched on every
        /// access and never cached.
        /// </summary>
        public EnergyCounters EnergyCounters
        {
            get { return Get<EnergyCounters>(ApplicationCommandFrame.SubCommand.ReadEnergyCounters); }
        }
    }
}
