/*
 * Scales the base UCFSerializer result by 0.1, e.g. 50 becomes 5; the base must return a boxed
 * float.
 */
using System.IO;

namespace AlertLib.Commands
{
    public class UCFHp10Serializer : RealPDM.UCFSerializer
    {
        public override object Deserialize(BinaryReader reader)
        {
            return (float)((float)base.Deserialize(reader) * 0.1f);
        }
    }
}
