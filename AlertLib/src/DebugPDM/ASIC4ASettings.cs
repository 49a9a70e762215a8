/*
 * Adds preamp current and main amplifier current properties to the shared ASIC4X settings. Each
 * property forwards to one entry of the inherited PulseChannels list. The Category attribute
 * groups all eight under "ASIC Count" in a property grid.
 */
using System.ComponentModel;

using AlertLib.Util;
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    public class ASIC4ASettings : ASIC4XSettings<ASIC4ASettings, ASIC4APulseChannel>
    {
        /// <summary>
        /// The numbering runs opposite to the channel index: _1 maps to PulseChannels[3] and _4
        /// maps to PulseChannels[0]. Setting PreampCurr_1 = 2 therefore writes PreampCurr of the
        /// entry at index 3. All four entries, at indexes 0 to 3, must exist.
        /// </summary>
        [Category("ASIC Count")]
        public byte PreampCurr_1 { get { return this.PulseChannels[3].PreampCurr; } set { this.PulseChannels[3].PreampCurr = value; } }
        [Category("ASIC Count")]
        public byte PreampCurr_2 { get { return this.PulseChannels[2].PreampCurr; } set { this.PulseChannels[2].PreampCurr = value; } }
        [Category("ASIC Count")]
        public byte PreampCurr_3 { get { return this.PulseChannels[1].PreampCurr; } set { this.PulseChannels[1].PreampCurr = value; } }
        [Category("ASIC Count")]
        public byte PreampCurr_4 { get { return this.PulseChannels[0].PreampCurr; } set { this.PulseChannels[0].PreampCurr = value; } }
        
        /// <summary>
        /// MainAmpCurrent uses the same reversed mapping: MainAmpCurr_1 reads and writes index 3,
        /// and MainAmpCurr_4 reads and writes index 0.
        /// </summary>
        [Category("ASIC Count")]
        public byte MainAmpCurr_1 { get { return this.PulseChannels[3].MainAmpCurrent; } set { this.PulseChannels[3].MainAmpCurrent = value; } }
        [Category("ASIC Count")]
        public byte MainAmpCurr_2 { get { return this.PulseChannels[2].MainAmpCurrent; } set { this.PulseChannels[2].MainAmpCurrent = value; } }
        [Category("ASIC Count")]
        public byte MainAmpCurr_3 { get { return this.PulseChannels[1].MainAmpCurrent; } set { this.PulseChannels[1].MainAmpCurrent = value; } }
        [Category("ASIC Count")]
        public byte MainAmpCurr_4 { get { return this.PulseChannels[0].MainAmpCurrent; } set { this.PulseChannels[0].MainAmpCurrent = value; } }
    }
}
