/*
 * Exposes the AmpCurr and CountReset values of the four pulse channels as flat, numbered
 * properties under "ASIC Count", alongside the CRef and CompCurr ones it inherits. The numbering
 * runs opposite to the array index: suffix n reads and writes PulseChannels[4 - n], so _1 is
 * element 3 and _4 is element 0. Each property passes straight through to the channel object and
 * keeps no state of its own.
 */
using AlertLib.DebugPDM;
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    public class ASIC4BSettings : ASIC4XSettings<ASIC4BSettings, ASIC4BPulseChannel>
    {
        /// <summary>
        /// Reads the live channel array, so replacing PulseChannels with an array shorter than four
        /// makes this throw IndexOutOfRangeException.
        /// </summary>
        [System.ComponentModel.Category("ASIC Count")]
        public byte AmpCurr_1
        {
            get { return PulseChannels[3].AmpCurr; }
            set { PulseChannels[3].AmpCurr = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte AmpCurr_2
        {
            get { return PulseChannels[2].AmpCurr; }
            set { PulseChannels[2].AmpCurr = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte AmpCurr_3
        {
            get { return PulseChannels[1].AmpCurr; }
            set { PulseChannels[1].AmpCurr = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte AmpCurr_4
        {
            get { return PulseChannels[0].AmpCurr; }
            set { PulseChannels[0].AmpCurr = value; }
        }

        /// <summary>
        /// CountReset_1 to _4 use the same reversed mapping as AmpCurr, e.g. CountReset_2 targets
        /// PulseChannels[2].
        /// </summary>
        [System.ComponentModel.Category("ASIC Count")]
        public bool CountReset_1
        {
            get { return PulseChannels[3].CountReset; }
            set { PulseChannels[3].CountReset = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public bool CountReset_2
        {
            get { return PulseChannels[2].CountReset; }
            set { PulseChannels[2].CountReset = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public bool CountReset_3
        {
            get { return PulseChannels[1].CountReset; }
            set { PulseChannels[1].CountReset = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public bool CountReset_4
        {
            get { return PulseChannels[0].CountReset; }
            set { PulseChannels[0].CountReset = value; }
        }
    }
}
