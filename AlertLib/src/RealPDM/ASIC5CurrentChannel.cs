/*
 * Views one current channel inside a buffer that several channels share. Index picks a 15-position
 * slot, and six BitInt fields are read and written at fixed offsets within it. RawData must be set
 * before any field is touched. The settings class assigns the same array to all four channels, so
 * all their writes land in one buffer.
 */
namespace AlertLib.RealPDM
{
    using AlertLib.Util;
    using System;

    public class ASIC5CurrentChannel
    {
        /// <summary>
        /// Shared with sibling channels, not owned: replacing it here moves only this channel to
        /// another array.
        /// </summary>
        private byte[] rawData;
        private int index;

        public byte[] RawData
        {
            get
            {
                return this.rawData;
            }
            set
            {
                this.rawData = value;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        /// <summary>
        /// A slot starts at index times 15, so Index 2 gives 30. The setter divides and truncates:
        /// setting 20 stores index 1, which reads back as 15.
        /// </summary>
        public int DataIndex
        {
            get
            {
                return this.index * 15;
            }
            set
            {
                this.index = value / 15;
            }
        }

        public byte VFCCalibration
        {
            get
            {
                // The offsets 0, 2, 3, 7, 11 and 13 with widths 2, 1, 4, 4, 2 and 2 follow one
                // another and end at exactly 15, so adjacent channel slots do not overlap.
                return (byte)BitInt.Get(this.rawData, this.DataIndex, 2);
            }
            set
            {
                BitInt.Set(this.rawData, this.DataIndex, 2, value);
            }
        }

        public bool VRefCfg
        {
            get
            {
                // Any nonzero stored value reads as true; the setter writes only 1 or 0.
                return (BitInt.Get(this.rawData, this.DataIndex + 2, 1) > 0);
            }
            set
            {
                BitInt.Set(this.rawData, this.DataIndex + 2, 1, value ? 1 : 0);
            }
        }

        public byte VRef
        {
            get
            {
                return (byte)BitInt.Get(this.rawData, this.DataIndex + 3, 4);
            }
            set
            {
                BitInt.Set(this.rawData, this.DataIndex + 3, 4, value);
            }
        }

        public byte CapSet
        {
            get
            {
                return (byte)BitInt.Get(this.rawData, this.DataIndex + 7, 4);
            }
            set
            {
                BitInt.Set(this.rawData, this.DataIndex + 7, 4, value);
            }
        }

        public byte GainSecondStage
        {
            get
            {
                return (byte)BitInt.Get(this.rawData, this.DataIndex + 11, 2);
            }
            set
            {
                BitInt.Set(this.rawData, this.DataIndex + 11, 2, value);
            }
        }

        public byte GainFirstStage
        {
            get
            {
                return (byte)BitInt.Get(this.rawData, this.DataIndex + 13, 2);
            }
            set
            {
                BitInt.Set(this.rawData, this.DataIndex + 13, 2, value);
            }
        }
    }
}
