/*
 * Sequential-layout struct for one device-list entry; the two strings are marshalled as fixed
 * in-line character buffers of 16 and 64 characters.
 */
using System;
using System.Runtime.InteropServices;

namespace VelroRia.Ftd2xx
{
    [StructLayout(LayoutKind.Sequential)]
    public struct FtDeviceListInfoNode
    {
        public uint Flags;
        public uint Type;
        public uint ID;
        public uint LocId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string SerialNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string Description;
        public IntPtr ftHandle;
    }
}
