/*
 * Generic settings block for ASIC5X chips, combining four pulse channels with four current
 * channels. Each pulse channel has its own RawData, while all current channels view one shared
 * 8-byte buffer. PulseChannels and CurrentChannelsData are the two segment members, and every
 * numbered property forwards to a channel, with suffix 1 mapping to array index 3 and suffix 4 to
 * index 0. The constructor and the CurrentChannelsData setter keep each current channel bound to
 * that buffer, so edits through VRef_n and the like reach the array exposed as
 * CurrentChannelsData.
 */
namespace AlertLib.RealPDM
{
    using AlertLib.Util;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// T is the concrete settings type passed on to FlashSegment&lt;T&gt;. TP needs a parameterless
    /// constructor because four instances are built when the object is created.
    /// </summary>
    [MemSegment(typeof(AllLayoutVersions), 0x290)]
    public abstract class ASIC5XSettings<T, TP> : FlashSegment<T> where T : FlashSegment<T>, new() where TP : ASIC5XPulseChannel, new()
    {
        /// <summary>
        /// Four separate pulse-channel objects, so each has its own RawData; index 0 backs the _4
        /// properties and index 3 the _1 properties.
        /// </summary>
        private TP[] pulseChannels = new TP[] { Activator.CreateInstance<TP>(), Activator.CreateInstance<TP>(), Activator.CreateInstance<TP>(), Activator.CreateInstance<TP>() };
        /// <summary>
        /// Filled in the constructor, after which all four entries share currentChannelsData.
        /// </summary>
        private ASIC5CurrentChannel[] currentChannels = new ASIC5CurrentChannel[4];
        /// <summary>
        /// Eight bytes hold all four current-channel slots; channel i starts at BitInt position i
        /// times 15, so the last slot runs from 45 to 59.
        /// </summary>
        private byte[] currentChannelsData = new byte[8];

        public ASIC5XSettings()
        {
            // Binds channel i to the shared buffer with Index i. Without this loop the array stays
            // full of nulls, and every VRef_n or CapSet_n access would throw.
            for (int i = 0; i < this.currentChannels.Length; i++)
            {
                this.currentChannels[i] = new ASIC5CurrentChannel { RawData = this.currentChannelsData, Index = i };
            }
        }

        [Browsable(false), MemSegmentMember(0)]
        public TP[] PulseChannels
        {
            get
            {
                return this.pulseChannels;
            }
            // Swaps in the given channels as they are. An array shorter than four makes the _1
            // properties fail, since they index element 3.
            set
            {
                this.pulseChannels = value;
            }
        }

        /// <summary>
        /// Segment member 1, and the same array every current channel reads and writes, so it
        /// reflects each VRef_n, CapSet_n and gain edit made through the properties.
        /// </summary>
        [MemSegmentMember(1, Offset=0x01), Browsable(false)]
        public byte[] CurrentChannelsData
        {
            get
            {
                return this.currentChannelsData;
            }
            set
            {
                // The field is stored before the loop, so the loop hands each channel the new
                // reference rather than the old one.
                this.currentChannelsData = value;
                // Keep every channel pointing at the same buffer that is stored.
                for (int i = 0; i < this.currentChannels.Length; i++)
                {
                    this.currentChannels[i].RawData = this.currentChannelsData;
                }
            }
        }

        [Browsable(false)]
        public ASIC5CurrentChannel[] CurrentChannels
        {
            get
            {
                return this.currentChannels;
            }
            set
            {
                // Takes the given channel objects as they are and does not rebind their RawData to
                // CurrentChannelsData; a later CurrentChannelsData assignment is what links them
                // to it.
                this.currentChannels = value;
            }
        }

        [Category("ASIC Count")]
        public byte CRef_1
        {
            get
            {
                // Reads byte 0 of channel 3's own RawData through Cref2Byte. Unlike the
                // current-channel fields, the CRef_n values never share storage.
                return this.pulseChannels[3].CountCref;
            }
            set
            {
                this.pulseChannels[3].CountCref = value;
            }
        }

        [Category("ASIC Count")]
        public byte CRef_2
        {
            get
            {
                return this.pulseChannels[2].CountCref;
            }
            set
            {
                this.pulseChannels[2].CountCref = value;
            }
        }

        [Category("ASIC Count")]
        public byte CRef_3
        {
            get
            {
                return this.pulseChannels[1].CountCref;
            }
            set
            {
                this.pulseChannels[1].CountCref = value;
            }
        }

        [Category("ASIC Count")]
        public byte CRef_4
        {
            get
            {
                // CRef_4 is the first channel in the array: the suffix counts down as the index
                // counts up.
                return this.pulseChannels[0].CountCref;
            }
            set
            {
                this.pulseChannels[0].CountCref = value;
            }
        }

        [Category("ASIC Count")]
        public byte CompCurr_1
        {
            get
            {
                // Dispatches to TP's override, so the placement depends on the subclass; for
                // ASIC5APulseChannel it is position 10, width 2.
                return this.pulseChannels[3].CompCurr;
            }
            set
            {
                this.pulseChannels[3].CompCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte CompCurr_2
        {
            get
            {
                return this.pulseChannels[2].CompCurr;
            }
            set
            {
                this.pulseChannels[2].CompCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte CompCurr_3
        {
            get
            {
                return this.pulseChannels[1].CompCurr;
            }
            set
            {
                this.pulseChannels[1].CompCurr = value;
            }
        }

        [Category("ASIC Count")]
        public byte CompCurr_4
        {
            get
            {
                // Calls channel 0's override. Each pulse channel keeps CompCurr in its own
                // RawData, so the four values never alias.
                return this.pulseChannels[0].CompCurr;
            }
            set
            {
                this.pulseChannels[0].CompCurr = value;
            }
        }

        [Category("ASIC Current")]
        public byte VFCCalibration_1
        {
            get
            {
                // Channel 3 has DataIndex 45, so VFCCalibration_1 occupies positions 45 and 46 of
                // the shared buffer.
                return this.currentChannels[3].VFCCalibration;
            }
            set
            {
                this.currentChannels[3].VFCCalibration = value;
            }
        }

        [Category("ASIC Current")]
        public byte VFCCalibration_2
        {
            get
            {
                // Channel 2 starts at 30, so this field covers positions 30 and 31.
                return this.currentChannels[2].VFCCalibration;
            }
            set
            {
                this.currentChannels[2].VFCCalibration = value;
            }
        }

        [Category("ASIC Current")]
        public byte VFCCalibration_3
        {
            get
            {
                return this.currentChannels[1].VFCCalibration;
            }
            set
            {
                this.currentChannels[1].VFCCalibration = value;
            }
        }

        [Category("ASIC Current")]
        public byte VFCCalibration_4
        {
            get
            {
                // Channel 0 starts at position 0, so VFCCalibration_4 covers positions 0 and 1.
                return this.currentChannels[0].VFCCalibration;
            }
            set
            {
                this.currentChannels[0].VFCCalibration = value;
            }
        }

        [Category("ASIC Current")]
        public bool VRefCfg_1
        {
            get
            {
                // Position 47 for channel 3 (45 + 2); any nonzero value reads as true.
                return this.currentChannels[3].VRefCfg;
            }
            set
            {
                this.currentChannels[3].VRefCfg = value;
            }
        }

        [Category("ASIC Current")]
        public bool VRefCfg_2
        {
            get
            {
                return this.currentChannels[2].VRefCfg;
            }
            set
            {
                this.currentChannels[2].VRefCfg = value;
            }
        }

        [Category("ASIC Current")]
        public bool VRefCfg_3
        {
            get
            {
                return this.currentChannels[1].VRefCfg;
            }
            set
            {
                this.currentChannels[1].VRefCfg = value;
            }
        }

        [Category("ASIC Current")]
        public bool VRefCfg_4
        {
            get
            {
                return this.currentChannels[0].VRefCfg;
            }
            set
            {
                this.currentChannels[0].VRefCfg = value;
            }
        }

        [Category("ASIC Current")]
        public byte VRef_1
        {
            get
            {
                // Width 4 at DataIndex + 3, which is positions 48 to 51 for channel 3.
                return this.currentChannels[3].VRef;
            }
            set
            {
                this.currentChannels[3].VRef = value;
            }
        }

        [Category("ASIC Current")]
        public byte VRef_2
        {
            get
            {
                return this.currentChannels[2].VRef;
            }
            set
            {
                this.currentChannels[2].VRef = value;
            }
        }

        [Category("ASIC Current")]
        public byte VRef_3
        {
            get
            {
                return this.currentChannels[1].VRef;
            }
            set
            {
                this.currentChannels[1].VRef = value;
            }
        }

        [Category("ASIC Current")]
        public byte VRef_4
        {
            get
            {
                return this.currentChannels[0].VRef;
            }
            set
            {
                this.currentChannels[0].VRef = value;
            }
        }

        [Category("ASIC Current")]
        public byte CapSet_1
        {
            get
            {
                // Positions 52 to 55 for channel 3 (45 + 7, width 4).
                return this.currentChannels[3].CapSet;
            }
            set
            {
                this.currentChannels[3].CapSet = value;
            }
        }

        [Category("ASIC Current")]
        public byte CapSet_2
        {
            get
            {
                return this.currentChannels[2].CapSet;
            }
            set
            {
                this.currentChannels[2].CapSet = value;
            }
        }

        [Category("ASIC Current")]
        public byte CapSet_3
        {
            get
            {
                return this.currentChannels[1].CapSet;
            }
            set
            {
                this.currentChannels[1].CapSet = value;
            }
        }

        [Category("ASIC Current")]
        public byte CapSet_4
        {
            get
            {
                return this.currentChannels[0].CapSet;
            }
            set
            {
                this.currentChannels[0].CapSet = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainSecondStage_1
        {
            get
            {
                // Positions 56 and 57 for channel 3; in the layout the second stage comes before
                // the first stage.
                return this.currentChannels[3].GainSecondStage;
            }
            set
            {
                this.currentChannels[3].GainSecondStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainSecondStage_2
        {
            get
            {
                return this.currentChannels[2].GainSecondStage;
            }
            set
            {
                this.currentChannels[2].GainSecondStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainSecondStage_3
        {
            get
            {
                return this.currentChannels[1].GainSecondStage;
            }
            set
            {
                this.currentChannels[1].GainSecondStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainSecondStage_4
        {
            get
            {
                return this.currentChannels[0].GainSecondStage;
            }
            set
            {
                this.currentChannels[0].GainSecondStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainFirstStage_1
        {
            get
            {
                // Positions 58 and 59 for channel 3. These are the last positions in the slot,
                // since 45 + 15 is where a fifth slot would begin.
                return this.currentChannels[3].GainFirstStage;
            }
            set
            {
                this.currentChannels[3].GainFirstStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainFirstStage_2
        {
            get
            {
                return this.currentChannels[2].GainFirstStage;
            }
            set
            {
                this.currentChannels[2].GainFirstStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainFirstStage_3
        {
            get
            {
                return this.currentChannels[1].GainFirstStage;
            }
            set
            {
                this.currentChannels[1].GainFirstStage = value;
            }
        }

        [Category("ASIC Current")]
        public byte GainFirstStage_4
        {
            get
            {
                // Channel 0's first-stage gain sits at positions 13 and 14, directly before
                // channel 1's slot, which starts at 15.
                return this.currentChannels[0].GainFirstStage;
            }
            set
            {
                this.currentChannels[0].GainFirstStage = value;
            }
        }
    }
}
