/*
 * Writes a byte array followed by a single 0 terminator, and reads bytes back until the first 0.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AlertLib.DeviceProtocol
{
    public class DynamicByteArraySerializer : ICustomSerializer
    {
        public void Serialize(BinaryWriter writer, object obj)
        {
            byte[] data = (byte[])obj;
            foreach (byte b in data)
            {
                writer.Write(b);
            }
            // Writing {1, 2} gives 01 02 00. A 0 inside the array would end reading early, so
            // arrays round-trip only without zero bytes.
            writer.Write((byte)0);
        }

        public object Deserialize(BinaryReader reader)
        {
            byte b;
            List<byte> list = new List<byte>();

            while ((b = reader.ReadByte()) != 0x00) list.Add(b);

            var l = new byte[list.Count];

            list.CopyTo(l);

            return l;
        }
    }

}
