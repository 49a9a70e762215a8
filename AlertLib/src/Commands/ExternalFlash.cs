/*
 * Wraps the external flash command. It reads and writes raw flash ranges through the socket,
 * activates an item, and sends factory, production mode and finalize records as small segments.
 * Each method builds its segment and makes one Get, one Set or one socket flash transfer.
 * FinalizeConfiguration writes a time that GetFinalizeConfigurationDate and
 * GetFinalizeConfigurationCrc read back from a different sub command.
 */
using System;
using VelroRia;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    [MemSegment]
    public class ExternalFlashItem
    {
        [MemSegmentMember(0)]
        public int Address { get { return address; } set { address = value; } }
        int address;

        [MemSegmentMember(1)]
        public int Length { get { return length; } set { length = value; } }
        int length;

        [MemSegmentMember(2)]
        public byte[] Data { get { return data; } set { data = value; } }
        byte[] data;
    }

    /// <summary>
    /// Field initializers give each new instance a fixed password and the local time at
    /// construction, which is what RestoreFactoryDefaults sends.
    /// </summary>
    [MemSegment]
    public class FactoryDefaults
    {
        [MemSegmentMember(0)]
        public uint Password { get { return password; } set { password = value; } }
        uint password = 1122334455;

        [MemSegmentMember(1, Serializer=typeof(UTCDateTimeSerializer))]
        public DateTime UTCTime { get { return utcTime; } set { utcTime = value; } }
        DateTime utcTime = DateTime.Now;
    }

    [MemSegment]
    class ProductionModeParams
    {
        [MemSegmentMember(0)]
        public uint Password { get; set; }

        [MemSegmentMember(1)]
        public ProductionMode Mode { get; set; }
    }

    [MemSegment]
    class FinalizeConfigurationParams
    {
        [MemSegmentMember(0)]
        public uint Time { get; set; }
    }


    /// <summary>
    /// Read-back form of the finalize record: the stored time plus a 16-bit CRC.
    /// </summary>
    [MemSegment]
    class FinalizeConfigurationInfo
    {
        [MemSegmentMember(0)]
        public uint Time { get; set; }

        [MemSegmentMember(1)]
        public ushort Crc { get; set; }
    }

    [MainCommand(ApplicationCommandFrame.MainCommand.ExternalFlash)]
    public class ExternalFlash : CommandBase<ExternalFlash>
    {
        public ExternalFlash(DeviceSocket deviceSocket) : base(deviceSocket) { }

        public bool Activate(byte item)
        {
            return Set<ValueTypeMemSegment<byte>>(ApplicationCommandFrame.SubCommand.ExternalFlashControl, new ValueTypeMemSegment<byte>(item));
        }

        public bool RestoreFactoryDefaults()
        {
            return Set<FactoryDefaults>(ApplicationCommandFrame.SubCommand.ExternalFlashFile, new FactoryDefaults());
        }

        public void ReadFlash(ExternalFlashItem item)
        {
            // The segment spans Length bytes from Address. After ReadExtFlash fills it, its bytes
            // replace item.Data, so the result comes back through the item and not as a return
            // value.
            VelroRia.MemorySegment ms = new VelroRia.MemorySegment(item.Address, item.Length);
            this.Socket.ReadExtFlash(ms, 1024);
            item.Data = ms.AsBytes; 
        }

        public bool WriteFlash(ExternalFlashItem item)
        {
            VelroRia.MemorySegment ms = new VelroRia.MemorySegment(item.Address, item.Length);
            // Address and Length give the target range, and item.Data supplies the bytes written
            // there.
            ms.databuffer = item.Data;
            return Socket.WriteExtFlash(ms);
        }

        public bool SetProductionMode(ProductionMode mode)
        {
            // The password is PDM.ID plus 0xD05E, so it differs per device.
            ProductionModeParams param = new ProductionModeParams() { Password = PDM.ID + 0xD05E, Mode = mode };
            return Set<ProductionModeParams>(ApplicationCommandFrame.SubCommand.ProductionMode, param);
        }

        public bool FinalizeConfiguration()
        {
            // The current local time is converted with DateTimeToUTCNoDst and narrowed to uint for
            // the record.
            FinalizeConfigurationParams param = new FinalizeConfigurationParams() { Time = (uint)UTCDateTimeSerializer.DateTimeToUTCNoDst(DateTime.Now) };
            return Set<FinalizeConfigurationParams>(ApplicationCommandFrame.SubCommand.FinalizeRecord, param);
        }

        public DateTime GetFinalizeConfigurationDate()
        {
            // The stored Time is narrowed to int and converted back with UTCToDateTimeNoDst. Date
            // and CRC each make their own Get, so they come from separate reads.
            return UTCDateTimeSerializer.UTCToDateTimeNoDst((int)Get<FinalizeConfigurationInfo>(ApplicationCommandFrame.SubCommand.FinalizeRecordParam).Time);
        }

        public ushort GetFinalizeConfigurationCrc()
        {
            return Get<FinalizeConfigurationInfo>(ApplicationCommandFrame.SubCommand.FinalizeRecordParam).Crc;
        }
    }
}
