/*
 * Decodes an 8-byte timestamp: whole seconds after a fixed epoch, followed by a fraction of a
 * second held in the low 15 bits of the second word.
 */
using System;
using VelroRia;

namespace AlertLib.Commands
{
    public class TimeStampSerializer : ICustomSerializer
    {
        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // not sure we need it, but we could write the serializer
            writer.Write(1L);
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            uint secondsSinc2000 = reader.ReadUInt32();
            uint milliseconds = reader.ReadUInt32();
            DateTime value = new DateTime(2000, 1, 1);
            value = value.AddSeconds(secondsSinc2000);
            // Bits above bit 14 are masked off; for example, 0x4000 (16384) adds 16384 / 32768 =
            // 0.5 s.
            return value.AddSeconds((((float)(milliseconds & 0x7FFF)) / 32768));
        }
    }
}
