/*
 * Gives a typed view of one channel's six packed fields inside a byte buffer it does not own, so
 * several instances can share one buffer and differ only in Index. Every field is read and written
 * through BitInt at DataIndex plus a fixed position. Nothing is cached, so a change shows up in
 * the buffer at once.
 */
using System;
using AlertLib.Util;

namespace AlertLib.DebugPDM
{
    public class ASIC4CurrentChannel
    {
        private byte[] rawData;
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// The six fields span relative positions 0 to 14, hence the stride of 15: Index 2 gives
        /// DataIndex 30. Setting DataIndex divides with truncation, so 31 also yields Index 2.
        /// </summary>
        public int DataIndex
        {
            get { return index * 15; }
            set { index = value / 15; }
        }

        public byte VFCCalibration
        {
            get { return (byte)BitInt.Get(rawData, DataIndex + 0, 2); }
            set { BitInt.Set(rawData, DataIndex + 0, 2, value); }
        }

        public bool VRefCfg
        {
            get { return BitInt.Get(rawData, DataIndex + 2, 1) > 0; }
            set { BitInt.Set(rawData, DataIndex + 2, 1, value ? 1 : 0); }
        }

        public byte VRef
        {
            get { return (byte)BitInt.Get(rawData, DataIndex + 3, 4); }
            set { BitInt.Set(rawData, DataIndex + 3, 4, value); }
        }

        public byte CapSet
        {
            get { return (byte)BitInt.Get(rawData, DataIndex + 7, 4); }
            set { BitInt.Set(rawData, DataIndex + 7, 4, value); }
        }

        public byte GainSecondStage
        {
            get { return (byte)BitInt.Get(rawData, DataIndex + 11, 2); }
            set { BitInt.Set(rawData, DataIndex + 11, 2, value); }
        }

        public byte GainFirstStage
        {
            get { return (byte)BitInt.Get(rawData, DataIndex + 13, 2); }
            set { BitInt.Set(rawData, DataIndex + 13, 2, value); }
        }
    }
}
