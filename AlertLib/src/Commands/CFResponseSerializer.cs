/*
 * Decodes an unsigned 16-bit raw value into a float divided by 2^8, e.g. 384 gives 1.5 and 0xFFFF
 * just under 256. DebugCountsData.CFResponse uses it.
 */
using System;
using VelroRia;
using System.IO;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
	public class CFResponseSerializer : ICustomSerializer
	{
        public void Serialize(BinaryWriter writer, object obj)
        {
            writer.Write(1);
        }

        public object Deserialize(BinaryReader reader)
        {
            return ((float)reader.ReadUInt16()) / (float)Math.Pow(2, 8);
        }
    }
}
