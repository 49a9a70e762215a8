using VelroRia;

namespace AlertLib.Commands
{
    public class DoseSerializer : ICustomSerializer
    {
        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // not sure we need it, but we could write the serializer
            writer.Write((int)1);
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            // Each count is 0.0256; a raw 1000 gives 25.6.
            return reader.ReadInt32() * 0.0256;
        }
    }
}
