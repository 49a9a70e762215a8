using VelroRia;

namespace AlertLib.Commands
{
    public class DoseRateMicroSerializer : ICustomSerializer
    {
        public void Serialize(System.IO.BinaryWriter writer, object obj)
        {
            // not sure we need it, but we could write the serializer
            writer.Write((int)1); // smallest possible reading: 0.36 uGy/h
        }

        public object Deserialize(System.IO.BinaryReader reader)
        {
            // Each count is 0.36; a raw 10 gives 3.6.
            return reader.ReadInt32() * 0.36f;
        }
    }
}
