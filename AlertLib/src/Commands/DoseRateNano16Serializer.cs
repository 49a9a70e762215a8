using VelroRia;

namespace AlertLib.Commands
{
    public class DoseRateNano16Serializer : ICustomSerializer
    {
        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // not sure we need it, but we could write the serializer
            writer.Write((short)1); // smallest possible reading
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            // Signed 16-bit count in steps of 0.1, so the highest value is 3276.7.
            return reader.ReadInt16() * 0.1f;
        }
    }
}
