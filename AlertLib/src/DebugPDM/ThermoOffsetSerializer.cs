/*
 * Stores a thermo offset as a signed-byte count of 0.412 steps, rounded to the nearest step, with
 * the same scaling as MiscSettings.ThermoOffset.
 */
using System;
using VelroRia;

namespace AlertLib.DebugPDM
{
    public class ThermoOffsetSerializer : ICustomSerializer
    {
        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            float thermoOffset = (float)obj;
            writer.Write((sbyte)Math.Round(thermoOffset / 0.412f));
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            return (float)reader.ReadSByte() * 0.412f;
        }
    }
}
