/*
 * Holds four ushort battery evaluation values, Ta, Vac, Vb and Vde, as one segment of the
 * ExternalFlashV1_03 layout. Their MemSegmentMember numbers 0 to 3 give the order. The properties
 * store values exactly as given, with no range checks or unit conversion.
 */
using System.ComponentModel;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 722)]
    public class BatteryEvaluationSettings : FlashSegment<BatteryEvaluationSettings>
    {
        ushort ta;
        ushort vac;
        ushort vb;
        ushort vde;

        [Description("Ta")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public ushort Ta { get { return ta; } set { ta = value; } }
        [Description("Vac")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public ushort Vac { get { return vac; } set { vac = value; } }
        [Description("Vb")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public ushort Vb { get { return vb; } set { vb = value; } }
        [Description("Vde")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public ushort Vde { get { return vde; } set { vde = value; } }
    }
}
