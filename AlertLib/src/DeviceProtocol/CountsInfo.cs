using System.Runtime.InteropServices;

namespace AlertLib.DeviceProtocol
{
    /// <summary>
    /// Count report of a dosimeter (DbgCounts/ValueA event frame), read with ReadStruct. Wire
    /// layout, packed little-endian, 42 bytes:
    /// +0 Time32k u32 (32768 Hz clock), +4 TimeUTC u32 (unix seconds), +8 C1, +12 C2, +16 C3,
    /// +20 C4 u32 (channel counts), +24 CalculatedSum i32, +28 CalculatedRate i32 (counts/s),
    /// +32 ActiveChannel u8 (1-4, 5 for the calculated sum), +33 RSSIrm s8, +34 RSSIpdm s8,
    /// +35 Thermo u16, +37 Vcc u16, +39 Batt9v0 u16 (raw ADC readings), +41 NFO u8 (flags; bit 4
    /// set while the alert level advances).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CountsInfo
    {
        public uint Time32k { get; set; }
        public uint TimeUTC { get; set; }
        public uint C1 { get; set; }
        public uint C2 { get; set; }
        public uint C3 { get; set; }
        public uint C4 { get; set; }
        public int CalculatedSum { get; set; }
        public int CalculatedRate { get; set; }
        public byte ActiveChannel { get; set; }
        public sbyte RSSIrm { get; set; }
        public sbyte RSSIpdm { get; set; }
        public ushort Thermo { get; set; }
        public ushort Vcc { get; set; }
        public ushort Batt9v0 { get; set; }
        public byte NFO { get; set; }
    }
}
