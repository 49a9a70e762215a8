/*
 * Shared base for four-channel ASIC settings stored as one flash segment at offset 0x290 under the
 * AllLayoutVersions layout type. It owns four pulse-channel objects of type TP and one 8-byte
 * buffer that packs the current settings of all four channels. Four ASIC4CurrentChannel views
 * index into that same buffer, so a write through any view changes CurrentChannelsData directly.
 * The numbered properties flatten both groups, with suffix n mapping to array element 4 - n.
 * PulseChannels and CurrentChannelsData are the tagged segment members, while CurrentChannels is
 * an untagged view.
 */
using System;
using AlertLib.RealPDM;
using AlertLib.Util;

namespace AlertLib.DebugPDM
{
    /// <summary>
    /// T is the concrete subclass handed on to FlashSegment&lt;T&gt;; TP needs a parameterless
    /// constructor because the channel array is filled with new TP().
    /// </summary>
    [MemSegment(typeof(AllLayoutVersions), 0x290)]
    public abstract class ASIC4XSettings<T, TP> : FlashSegment<T> where T : FlashSegment<T>, new() where TP : ASIC4XPulseChannel, new()
    {
        /// <summary>
        /// Starts with four fresh channels, the minimum every numbered property below relies on.
        /// </summary>
        private TP[] pulseChannels = new TP[] { new TP(), new TP(), new TP(), new TP() };
        private ASIC4CurrentChannel[] currentChannels = new ASIC4CurrentChannel[4];
        /// <summary>
        /// Shared by all four current views; at a stride of 15, channels 0 to 3 use positions 0 to
        /// 59 of its 64 bits.
        /// </summary>
        private byte[] currentChannelsData = new byte[8];

        /// <summary>
        /// Field initializers have already run, so currentChannelsData exists here and each view is
        /// bound to it with Index 0 to 3, putting channel i at position 15 * i.
        /// </summary>
        public ASIC4XSettings()
        {
            for (int i = 0; i < currentChannels.Length; i++)
            {
                currentChannels[i] = new ASIC4CurrentChannel() { RawData = currentChannelsData, Index = i };
            }
        }

        [MemSegmentMember(0)]
        [System.ComponentModel.Browsable(false)]
        public TP[] PulseChannels
        {
            get { return pulseChannels; }
            set { pulseChannels = value; }
        }

        [MemSegmentMember(1, Offset = 1)]
        [System.ComponentModel.Browsable(false)]
        public byte[] CurrentChannelsData
        {
            get { return currentChannelsData; }
            set
            {
                // Channel 3's fields reach position 59, so a replacement buffer shorter than 8
                // bytes cannot hold them all; the loop below dereferences every entry of
                // currentChannels, so that array must hold no nulls.
                currentChannelsData = value;
                // Keep every channel pointing at the same buffer that is stored.
                for (int i = 0; i < currentChannels.Length; i++)
                {
                    currentChannels[i].RawData = currentChannelsData;
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public ASIC4CurrentChannel[] CurrentChannels
        {
            get { return currentChannels; }
            // Assigning a new array does not bind its views to CurrentChannelsData; they keep the
            // buffer and Index they were built with until CurrentChannelsData is next set, which
            // rebinds the buffer but not Index.
            set { currentChannels = value; }
        }

        /// <summary>
        /// CRef_n goes through pulse channel 4 - n, e.g. CRef_1 decodes byte 0 of
        /// pulseChannels[3].RawData using that channel's polarity B.
        /// </summary>
        [System.ComponentModel.Category("ASIC Count")]
        public byte CRef_1
        {
            get { return pulseChannels[3].CountCref; }
            set { pulseChannels[3].CountCref = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte CRef_2
        {
            get { return pulseChannels[2].CountCref; }
            set { pulseChannels[2].CountCref = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte CRef_3
        {
            get { return pulseChannels[1].CountCref; }
            set { pulseChannels[1].CountCref = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte CRef_4
        {
            get { return pulseChannels[0].CountCref; }
            set { pulseChannels[0].CountCref = value; }
        }

        /// <summary>
        /// CompCurr is abstract on the channel, so where and how it is stored depends on TP.
        /// </summary>
        [System.ComponentModel.Category("ASIC Count")]
        public byte CompCurr_1
        {
            get { return pulseChannels[3].CompCurr; }
            set { pulseChannels[3].CompCurr = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte CompCurr_2
        {
            get { return pulseChannels[2].CompCurr; }
            set { pulseChannels[2].CompCurr = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte CompCurr_3
        {
            get { return pulseChannels[1].CompCurr; }
            set { pulseChannels[1].CompCurr = value; }
        }

        [System.ComponentModel.Category("ASIC Count")]
        public byte CompCurr_4
        {
            get { return pulseChannels[0].CompCurr; }
            set { pulseChannels[0].CompCurr = value; }
        }

        /// <summary>
        /// VFCCalibration_1 resolves to currentChannels[3], DataIndex 45, so it uses positions 45
        /// and 46 of the shared buffer; VFCCalibration_4 uses positions 0 and 1.
        /// </summary>
        [System.ComponentModel.Category("ASIC Current")]
        public byte VFCCalibration_1
        {
            get { return currentChannels[3].VFCCalibration; }
            set { currentChannels[3].VFCCalibration = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte VFCCalibration_2
        {
            get { return currentChannels[2].VFCCalibration; }
            set { currentChannels[2].VFCCalibration = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte VFCCalibration_3
        {
            get { return currentChannels[1].VFCCalibration; }
            set { currentChannels[1].VFCCalibration = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte VFCCalibration_4
        {
            get { return currentChannels[0].VFCCalibration; }
            set { currentChannels[0].VFCCalibration = value; }
        }

        /// <summary>
        /// VRefCfg is a single position read as true when nonzero; VRefCfg_2 is channel 2, position
        /// 30 + 2 = 32.
        /// </summary>
        [System.ComponentModel.Category("ASIC Current")]
        public bool VRefCfg_1
        {
            get { return currentChannels[3].VRefCfg; }
            set { currentChannels[3].VRefCfg = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public bool VRefCfg_2
        {
            get { return currentChannels[2].VRefCfg; }
            set { currentChannels[2].VRefCfg = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public bool VRefCfg_3
        {
            get { return currentChannels[1].VRefCfg; }
            set { currentChannels[1].VRefCfg = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public bool VRefCfg_4
        {
            get { return currentChannels[0].VRefCfg; }
            set { currentChannels[0].VRefCfg = value; }
        }

        /// <summary>
        /// VRef and CapSet are 4-position fields at relative 3 and 7; for VRef_3 that is channel 1,
        /// positions 18 to 21.
        /// </summary>
        [System.ComponentModel.Category("ASIC Current")]
        public byte VRef_1
        {
            get { return currentChannels[3].VRef; }
            set { currentChannels[3].VRef = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte VRef_2
        {
            get { return currentChannels[2].VRef; }
            set { currentChannels[2].VRef = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte VRef_3
        {
            get { return currentChannels[1].VRef; }
            set { currentChannels[1].VRef = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte VRef_4
        {
            get { return currentChannels[0].VRef; }
            set { currentChannels[0].VRef = value; }
        }

        /// <summary>
        /// CapSet_4 is channel 0, positions 7 to 10.
        /// </summary>
        [System.ComponentModel.Category("ASIC Current")]
        public byte CapSet_1
        {
            get { return currentChannels[3].CapSet; }
            set { currentChannels[3].CapSet = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte CapSet_2
        {
            get { return currentChannels[2].CapSet; }
            set { currentChannels[2].CapSet = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte CapSet_3
        {
            get { return currentChannels[1].CapSet; }
            set { currentChannels[1].CapSet = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte CapSet_4
        {
            get { return currentChannels[0].CapSet; }
            set { currentChannels[0].CapSet = value; }
        }

        /// <summary>
        /// Second-stage gain is a 2-position field at relative 11, so GainSecondStage_1 covers
        /// positions 56 and 57.
        /// </summary>
        [System.ComponentModel.Category("ASIC Current")]
        public byte GainSecondStage_1
        {
            get { return currentChannels[3].GainSecondStage; }
            set { currentChannels[3].GainSecondStage = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte GainSecondStage_2
        {
            get { return currentChannels[2].GainSecondStage; }
            set { currentChannels[2].GainSecondStage = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte GainSecondStage_3
        {
            get { return currentChannels[1].GainSecondStage; }
            set { currentChannels[1].GainSecondStage = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte GainSecondStage_4
        {
            get { return currentChannels[0].GainSecondStage; }
            set { currentChannels[0].GainSecondStage = value; }
        }

        /// <summary>
        /// First-stage gain is the last field of each channel, at relative 13 and 14;
        /// GainFirstStage_1 ends at position 59, the highest one used in the buffer.
        /// </summary>
        [System.ComponentModel.Category("ASIC Current")]
        public byte GainFirstStage_1
        {
            get { return currentChannels[3].GainFirstStage; }
            set { currentChannels[3].GainFirstStage = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte GainFirstStage_2
        {
            get { return currentChannels[2].GainFirstStage; }
            set { currentChannels[2].GainFirstStage = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte GainFirstStage_3
        {
            get { return currentChannels[1].GainFirstStage; }
            set { currentChannels[1].GainFirstStage = value; }
        }

        [System.ComponentModel.Category("ASIC Current")]
        public byte GainFirstStage_4
        {
            get { return currentChannels[0].GainFirstStage; }
            set { currentChannels[0].GainFirstStage = value; }
        }


    }
}
