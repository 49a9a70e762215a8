/*
 * Exposes sixteen byte settings, A through P, as one event log segment of the ExternalFlashV1_03
 * layout. Each property's MemSegmentMember number is its letter's position in the alphabet minus
 * one, so A is 0 and P is 15. The Descriptions only repeat the letters.
 */
using System.ComponentModel;

using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 738)]
    public class EventLogSettings : FlashSegment<EventLogSettings>
    {
        /// <summary>
        /// These are auto-properties with no checks, so any byte from 0 to 255 is accepted. A new
        /// instance starts with all sixteen values at 0.
        /// </summary>
        [Description("A")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public byte A { get; set; }
        [Description("B")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public byte B { get; set; }
        [Description("C")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public byte C { get; set; }
        [Description("D")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public byte D { get; set; }
        [Description("E")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 4)]
        public byte E { get; set; }
        [Description("F")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 5)]
        public byte F { get; set; }
        [Description("G")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 6)]
        public byte G { get; set; }
        [Description("H")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 7)]
        public byte H { get; set; }
        [Description("I")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 8)]
        public byte I { get; set; }
        [Description("J")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 9)]
        public byte J { get; set; }
        [Description("K")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 10)]
        public byte K { get; set; }
        [Description("L")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 11)]
        public byte L { get; set; }
        [Description("M")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 12)]
        public byte M { get; set; }
        [Description("N")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 13)]
        public byte N { get; set; }
        [Description("O")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 14)]
        public byte O { get; set; }
        /// <summary>
        /// P at 15 closes the run of member numbers 0 to 15, which has no gaps or repeats.
        /// </summary>
        [Description("P")]
        [MemSegmentMember(typeof(ExternalFlashV1_03), 15)]
        public byte P { get; set; }
    }
}
