using VelroRia;

namespace AlertLib.Commands
{
    public class DoseRateNanoSerializer : ICustomSerializer
    {
        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // not sure we need it, but we could write the serializer
            writer.Write((int)1);
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            // Each count is 0.1; a raw 25 gives 2.5.
            return reader.ReadInt32() * 0.1f;
        }
    }
}
