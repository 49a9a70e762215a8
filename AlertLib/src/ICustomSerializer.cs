/*
 * Contract for the field codecs named in MemSegmentMember's Serializer, which write and read one
 * boxed value with binary streams.
 */
using System.IO;

using AlertLib.RealPDM;

namespace AlertLib
{
    public interface ICustomSerializer
    {
        void Serialize(BinaryWriter writer, object obj);
        object Deserialize(BinaryReader reader);
    }
}
