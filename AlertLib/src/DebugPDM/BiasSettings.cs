/*
 * Holds eight 16-bit values as one flash segment at offset 0x2AC, defined only for the
 * ExternalFlashV1_03 layout and tagged in field order 0 to 7. Each property is a plain get/set
 * over its backing field with no checks or scaling, so any value the type allows is accepted.
 */
using AlertLib.RealPDM;
using AlertLib.Util;
using System;

namespace AlertLib.DebugPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 0x2AC)]
    public class BiasSettings : FlashSegment<BiasSettings>
    {
        private UInt16 setPoint;
        private UInt16 pGain256;
        private UInt16 iGain256;
        private UInt16 iMargin256;
        /// <summary>
        /// The only signed member, so negative values can be held here, while all the others are
        /// unsigned.
        /// </summary>
        private Int16 maxPulses;
        /// <summary>
        /// The three reserved values are tagged members 5 to 7 like the rest, so they keep their
        /// place in the member order and whatever they hold stays with the object.
        /// </summary>
        private UInt16 reserved1;
        private UInt16 reserved2;
        private UInt16 reserved3;

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 0)]
        public UInt16 SetPoint
        {
            get { return setPoint; }
            set { setPoint = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 1)]
        public UInt16 PGain256
        {
            get { return pGain256; }
            set { pGain256 = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 2)]
        public UInt16 IGain256
        {
            get { return iGain256; }
            set { iGain256 = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 3)]
        public UInt16 IMargin256
        {
            get { return iMargin256; }
            set { iMargin256 = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 4)]
        public Int16 MaxPulses
        {
            get { return maxPulses; }
            set { maxPulses = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 5)]
        public UInt16 Reserved1
        {
            get { return reserved1; }
            set { reserved1 = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 6)]
        public UInt16 Reserved2
        {
            get { return reserved2; }
            set { reserved2 = value; }
        }

        [System.ComponentModel.Description(""), MemSegmentMember(typeof(ExternalFlashV1_03), 7)]
        public UInt16 Reserved3
        {
            get { return reserved3; }
            set { reserved3 = value; }
        }
    }
}
