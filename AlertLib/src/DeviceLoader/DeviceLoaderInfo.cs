/*
 * Two structs with sequential layout for marshalling. DataBlock holds a 10240-byte inline data
 * array followed by a byte count and a start address. DataBuffer holds a size followed by a
 * 255-byte inline array.
 */
using System;
using System.Runtime.InteropServices;


using VelroRia;
using AlertLib.DeviceLoader;

namespace AlertLib.DeviceLoader
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    struct DataBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10 * 1024)]
        public byte[] data;
        public uint numberOfBytes;
        public uint startAddr;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    struct DataBuffer
    {
        public uint size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public byte[] data;
    }
}
