/*
 * Declares the kernel32 constants and P/Invoke signatures for opening a device path, reading and
 * writing with overlapped I/O, and waiting on events. Raw IntPtr handles need CloseHandle.
 * SetLastError keeps each call's error for Marshal.GetLastWin32Error.
 */
namespace HidLib {
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// The kernel32 file and event calls behind the overlapped HID report transfers.
    /// </summary>
    internal static class FileIO {
        /// <summary>
        /// With this flag, reads and writes on the handle can return before they finish, and
        /// completion is signalled through the OVERLAPPED structure's event.
        /// </summary>
        internal const int FILE_FLAG_OVERLAPPED = 0x40000000;
        /// <summary>
        /// Both share flags together let other handles open the same device at the same time.
        /// </summary>
        internal const int FILE_SHARE_READ = 1;
        internal const int FILE_SHARE_WRITE = 2;
        internal const uint GENERIC_READ = 0x80000000;
        internal const uint GENERIC_WRITE = 0x40000000;
        internal const int OPEN_EXISTING = 3;
        /// <summary>
        /// WaitForSingleObject returns WAIT_OBJECT_0 when the event is signalled, or WAIT_TIMEOUT
        /// when the milliseconds run out first.
        /// </summary>
        internal const uint WAIT_OBJECT_0 = 0;
        internal const uint WAIT_TIMEOUT = 0x102;

        /// <summary>
        /// The handle comes back as a SafeFileHandle, so it is released when disposed.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, IntPtr lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ReadFile(SafeFileHandle hFile, IntPtr lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool WriteFile(SafeFileHandle hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, IntPtr lpOverlapped);

        /// <summary>
        /// Events come back as raw IntPtr handles, which must be released with CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateEvent(IntPtr securityAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        /// <summary>
        /// With bWait false, GetOverlappedResult reports the transferred byte count without
        /// blocking.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetOverlappedResult(SafeFileHandle hFile, IntPtr lpOverlapped, ref int lpNumberOfBytesTransferred, bool bWait);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CancelIo(SafeFileHandle hFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hObject);
    }
}
