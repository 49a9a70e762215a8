/*
 * Uses the same slot layout as ASIC5CurrentChannel: Index chooses a 15-position slot in a buffer
 * shared with other channels, and six BitInt fields sit at fixed offsets inside it. The owner must
 * assign RawData before use, because this class creates no buffer and every field reads it
 * directly.
 */
namespace AlertLib.RealPDM
{
    using AlertLib.Util;
    using System;

    public class ASIC6CurrentChannel
    {
        /// <summary>
        /// Not allocated here; it stays null until the owner sets it.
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
        /// Index 3 gives 45. Setting DataIndex to 44 stores index 2 because the division truncates,
        /// so it reads back as 30.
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
                // True for any nonzero stored value; false is written as 0 and true as 1.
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
                // The six fields run 0–1, 2, 3–6, 7–10, 11–12 and 13–14 relative to DataIndex,
                // filling the 15-position slot with nothing left over.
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
