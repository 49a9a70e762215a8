/*
 * Declares each native export of the D2XX driver library as a private extern and pairs it with a
 * public static wrapper that forwards the arguments unchanged and hands the returned status to
 * CheckStatus. Wrappers that query one value zero-initialise a local, pass it by reference, and
 * return it only after the status check passes. GetDeviceInfoList is the one wrapper that calls
 * another, using CreateDeviceInfoList to size its array. The class keeps no state of its own:
 * device handles come from Open or OpenEx, must be passed back into every later call, and are
 * released with Close.
 */
using System;

using System.IO.Ports;
using System.Runtime.InteropServices;

namespace VelroRia.Ftd2xx
{
    /// <summary>
    /// Thin wrappers over the D2XX driver exports. Every public wrapper turns any status other than
    /// Ok into an Ftd2xxException, so callers never handle status codes themselves.
    /// </summary>
    public static class D2XX
    {
        #region Imports

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetVIDPID(uint vid, uint pid);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetVIDPID(ref uint vid, ref uint pid);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_CreateDeviceInfoList(ref uint numDevs);

        /// <summary>
        /// The array is marshalled In/Out so the driver can fill the managed elements in place, and
        /// numElements is passed by reference so the driver can report how many it wrote.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetDeviceInfoList(
            [In, Out, MarshalAs(UnmanagedType.LPArray)] 
            FtDeviceListInfoNode[] dest,
            ref uint numElements);

        /// <summary>
        /// serialNumber and description are copied into native buffers sized from the strings
        /// passed in, so they must already be at least as long as the text the driver writes back.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetDeviceInfoDetail(uint index, ref uint flags, ref uint type,
            ref uint id, ref uint locId,
            [In, Out, MarshalAs(UnmanagedType.LPStr)] ref string serialNumber,
            [In, Out, MarshalAs(UnmanagedType.LPStr)] ref string description,
            ref IntPtr handle);

        /// <summary>
        /// The two pointer arguments are passed through untouched, so the caller must supply memory
        /// that matches what the chosen flags ask the driver to write.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_ListDevices(IntPtr arg1, IntPtr arg2, uint flags);

        /// <summary>
        /// iDevice is a zero-based index into the device list; the opened handle is written back
        /// through the ref parameter.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Open(int iDevice, ref IntPtr handle);

        /// <summary>
        /// How arg is read depends on flags; FtdiPort passes a serial number with
        /// OpenBySerialNumber. The string is marshalled as ANSI, the DllImport default.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_OpenEx(string arg, FtOpenExFlags flags, ref IntPtr handle);

        /// <summary>
        /// Once this returns, the handle must not be passed to any other call here.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Close(IntPtr handle);

        /// <summary>
        /// FT_Read waits until bytesToRead bytes arrive or the read timeout expires; buffer must
        /// hold at least bytesToRead bytes.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Read(IntPtr handle,
            [In, Out, MarshalAs(UnmanagedType.LPArray)]
            byte[] buffer, uint bytesToRead, ref uint bytesReturned);

        /// <summary>
        /// The count actually sent comes back through bytesWritten, separately from the status
        /// code.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Write(IntPtr handle,
            [In, Out, MarshalAs(UnmanagedType.LPArray)]
            byte[] buffer, uint bytesToWrite, ref uint bytesWritten);

        /// <summary>
        /// baudRate is given in bits per second.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetBaudRate(IntPtr handle, uint baudRate);

        /// <summary>
        /// Sets a raw clock divisor directly instead of a baud rate.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetDivisor(IntPtr handle, ushort divisor);

        /// <summary>
        /// Enum arguments are marshalled as their underlying integer values, so FtWordLength,
        /// FtStopBits and FtParity members must carry the driver's numeric constants.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetDataCharacteristics(IntPtr handle,
            FtWordLength wordLength, FtStopBits stopBits, FtParity parity);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetTimeouts(IntPtr handle, uint readTimeout, uint writeTimeout);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetFlowControl(IntPtr handle, FtFlowControl flowControl, byte xon, byte xoff);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetDtr(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_ClrDtr(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetRts(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_ClrRts(IntPtr handle);

        /// <summary>
        /// The modem status arrives as bit flags packed into one uint.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetModemStatus(IntPtr handle, ref uint status);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetQueueStatus(IntPtr handle, ref uint amountInRxQueue);

        /// <summary>
        /// The string parameters follow the same buffer-size rule as FT_GetDeviceInfoDetail, and
        /// the last argument is reserved, so the wrapper always passes IntPtr.Zero.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetDeviceInfo(IntPtr handle, ref uint type, ref uint id,
            [In, Out, MarshalAs(UnmanagedType.LPStr)] ref string serialNumber,
            [In, Out, MarshalAs(UnmanagedType.LPStr)] ref string description,
            IntPtr dummy);

        /// <summary>
        /// The driver version arrives packed into a single uint.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetDriverVersion(IntPtr handle, ref uint driverVersion);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetLibraryVersion(ref uint dllVersion);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetComPortNumber(IntPtr handle, ref int comPortNumber);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_GetStatus(IntPtr handle, ref uint amountInRxQueue,
            ref uint amountInTxQueue, ref uint eventStatus);

        /// <summary>
        /// eventHandle is a raw Win32 event handle carried as an IntPtr.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetEventNotification(IntPtr handle,
            FtEventMask eventMask, IntPtr eventHandle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetChars(IntPtr handle, byte eventCh, byte eventChEn,
            byte errorCh, byte errorChEn);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetBreakOn(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetBreakOff(IntPtr handle);

        /// <summary>
        /// mask selects which of the device's buffers are cleared.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Purge(IntPtr handle, FtPurgeMask mask);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_ResetDevice(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_ResetPort(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_CyclePort(IntPtr handle);

        /// <summary>
        /// Takes no handle, because it acts on the whole bus rather than on one opened device.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Rescan();

        /// <summary>
        /// Unlike FT_SetVIDPID, the identifiers here are passed as 16-bit values.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_Reload(ushort vid, ushort pid);

        /// <summary>
        /// EntryPoint names the export exactly, because entry point lookup is case-sensitive and
        /// the managed name differs in case.
        /// </summary>
        [DllImport("ftd2xx.dll", EntryPoint = "FT_SetResetPipeRetryCount")]
        private unsafe static extern FtStatus FT_SetResetPipeRetrycount(IntPtr handle, uint count);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_StopInTask(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_RestartInTask(IntPtr handle);

        [DllImport("ftd2xx.dll")]
        private unsafe static extern FtStatus FT_SetDeadmanTimeout(IntPtr handle, uint deadmanTimeout);

        #endregion

        #region Wrappers
        public static void SetVidPid(uint vid, uint pid)
        {
            // Both values pass through unchanged; any status other than Ok surfaces as an
            // Ftd2xxException.
            CheckStatus(FT_SetVIDPID(vid, pid));
        }

        /// <summary>
        /// vid and pid are outputs; whatever the caller passes in is overwritten on success.
        /// </summary>
        public static void GetVidPid(ref uint vid, ref uint pid)
        {
            CheckStatus(FT_GetVIDPID(ref vid, ref pid));
        }

        /// <summary>
        /// Builds the driver's internal device list and returns its length. FT_GetDeviceInfoList
        /// copies from that list, so this must run first.
        /// </summary>
        public static uint CreateDeviceInfoList()
        {
            // The zero is only a placeholder for the driver to overwrite. A failing call throws
            // before the return, so 0 is returned only when the driver really reports no devices.
            uint count = 0;
            CheckStatus(FT_CreateDeviceInfoList(ref count));
            return count;
        }

        /// <summary>
        /// The array is sized from a fresh count, so no attached devices gives an empty array.
        /// numElements is written back by the driver, but the whole array is returned regardless.
        /// </summary>
        public static FtDeviceListInfoNode[] GetDeviceInfoList()
        {
            // For example, with three devices attached CreateDeviceInfoList returns 3, dest starts
            // as three default nodes, and the driver overwrites all three.
            FtDeviceListInfoNode[] dest = new FtDeviceListInfoNode[CreateDeviceInfoList()];
            // The array length goes in as the capacity the driver may fill.
            uint numElements = (uint)dest.Length;
            CheckStatus(FT_GetDeviceInfoList(dest, ref numElements));
            return dest;
        }

        public static void GetDeviceInfoDetail(uint index, ref uint flags, ref uint type,
            ref uint id, ref uint locId, ref string serialNumber, ref string description,
            ref IntPtr handle)
        {
            // Every ref argument is overwritten by the driver. serialNumber and description must
            // be pre-sized strings, as the import's buffer rule describes.
            CheckStatus(FT_GetDeviceInfoDetail(index, ref flags, ref type, ref id, ref locId, ref serialNumber, ref description, ref handle));
        }

        public static void ListDevices(IntPtr arg1, IntPtr arg2, uint flags)
        {
            CheckStatus(FT_ListDevices(arg1, arg2, flags));
        }

        public static void Open(int iDevice, ref IntPtr handle)
        {
            // When the status is not Ok an exception is thrown, and handle must not be used.
            CheckStatus(FT_Open(iDevice, ref handle));
        }

        public static void OpenEx(string arg, FtOpenExFlags flags, ref IntPtr handle)
        {
            // arg is interpreted according to flags, so the same string can name a serial number
            // or another identifier.
            CheckStatus(FT_OpenEx(arg, flags, ref handle));
        }

        public static void Close(IntPtr handle)
        {
            // A failed close still throws, so callers that must finish their cleanup wrap this
            // call themselves.
            CheckStatus(FT_Close(handle));
        }

        /// <summary>
        /// Can return fewer than bytesToRead when the read timeout expires; zero means nothing
        /// arrived in time.
        /// </summary>
        public static uint Read(IntPtr handle, byte[] buffer, uint bytesToRead)
        {
            // bytesReturned starts at zero, so a read that times out with nothing received returns
            // 0 rather than throwing.
            uint bytesReturned = 0;
            // Example: asking for 64 bytes when only 10 arrive before the timeout returns 10, and
            // buffer holds data only in indices 0 to 9.
            CheckStatus(FT_Read(handle, buffer, bytesToRead, ref bytesReturned));
            return bytesReturned;
        }

        /// <summary>
        /// bytesWritten can be below bytesToWrite if the write timeout expires, so callers must
        /// compare the two.
        /// </summary>
        public static uint Write(IntPtr handle, byte[] buffer, uint bytesToWrite)
        {
            uint bytesWritten = 0;
            // Example: writing 100 bytes where the timeout hits after 60 returns 60, and the
            // caller must resend the remaining 40.
            CheckStatus(FT_Write(handle, buffer, bytesToWrite, ref bytesWritten));
            return bytesWritten;
        }

        public static void SetBaudRate(IntPtr handle, uint baudRate)
        {
            // Whether a given rate is accepted is decided by the driver; a rejected rate comes
            // back as a non-Ok status and therefore throws.
            CheckStatus(FT_SetBaudRate(handle, baudRate));
        }

        public static void SetDivisor(IntPtr handle, ushort divisor)
        {
            CheckStatus(FT_SetDivisor(handle, divisor));
        }

        public static void SetDataCharacteristics(IntPtr handle, FtWordLength wordLength,
            FtStopBits stopBits, FtParity parity)
        {
            // The three settings are applied together in one driver call.
            CheckStatus(FT_SetDataCharacteristics(handle, wordLength, stopBits, parity));
        }

        public static void SetTimeouts(IntPtr handle, uint readTimeout, uint writeTimeout)
        {
            // Both timeouts are in milliseconds and apply to later Read and Write calls on this
            // handle.
            CheckStatus(FT_SetTimeouts(handle, readTimeout, writeTimeout));
        }

        /// <summary>
        /// xon and xoff only matter for XON/XOFF flow control.
        /// </summary>
        public static void SetFlowControl(IntPtr handle, FtFlowControl flowControl, byte xon, byte xoff)
        {
            // For modes other than XON/XOFF the two characters are still passed but have no
            // effect.
            CheckStatus(FT_SetFlowControl(handle, flowControl, xon, xoff));
        }

        public static void SetDtr(IntPtr handle)
        {
            CheckStatus(FT_SetDtr(handle));
        }

        public static void ClearDtr(IntPtr handle)
        {
            CheckStatus(FT_ClrDtr(handle));
        }

        public static void SetRts(IntPtr handle)
        {
            CheckStatus(FT_SetRts(handle));
        }

        public static void ClearRts(IntPtr handle)
        {
            CheckStatus(FT_ClrRts(handle));
        }

        public static uint GetModemStatus(IntPtr handle)
        {
            // The zero is overwritten by the driver; a failed call throws before the return.
            uint status = 0;
            CheckStatus(FT_GetModemStatus(handle, ref status));
            return status;
        }

        /// <summary>
        /// Returns the count of bytes already in the receive queue, which Read can take without
        /// waiting.
        /// </summary>
        public static uint GetQueueStatus(IntPtr handle)
        {
            uint amountInRxQueue = 0;
            CheckStatus(FT_GetQueueStatus(handle, ref amountInRxQueue));
            return amountInRxQueue;
        }

        public static void GetDeviceInfo(IntPtr handle, ref uint type, ref uint id,
            ref string serialNumber, ref string description)
        {
            // IntPtr.Zero fills the reserved final argument, so callers never see it.
            CheckStatus(FT_GetDeviceInfo(handle, ref type, ref id, ref serialNumber,
                ref description, IntPtr.Zero));
        }

        public static uint GetDriverVersion(IntPtr handle)
        {
            uint driverVersion = 0;
            CheckStatus(FT_GetDriverVersion(handle, ref driverVersion));
            // Returned still packed, exactly as the driver wrote it.
            return driverVersion;
        }

        public static uint GetLibraryVersion()
        {
            uint dllVersion = 0;
            CheckStatus(FT_GetLibraryVersion(ref dllVersion));
            return dllVersion;
        }

        public static int GetComPortNumber(IntPtr handle)
        {
            int comPortNumber = 0;
            // The COM number goes through an int, unlike the other queries, which use uint.
            CheckStatus(FT_GetComPortNumber(handle, ref comPortNumber));
            return comPortNumber;
        }

        public static void GetStatus(IntPtr handle, ref uint amountInRxQueue,
            ref uint amountInTxQueue, ref uint eventStatus)
        {
            // A single driver call fills all three counts: bytes waiting to be received, bytes
            // waiting to be sent, and event status flags.
            CheckStatus(FT_GetStatus(handle, ref amountInRxQueue, ref amountInTxQueue, ref eventStatus));
        }

        /// <summary>
        /// eventHandle is a Win32 event that the driver signals whenever an event in eventMask
        /// occurs.
        /// </summary>
        public static void SetEventNotification(IntPtr handle, FtEventMask eventMask, IntPtr eventHandle)
        {
            CheckStatus(FT_SetEventNotification(handle, eventMask, eventHandle));
        }

        public static void SetChars(IntPtr handle, byte eventCh, byte eventChEn,
            byte errorCh, byte errorChEn)
        {
            // Each enable byte switches its matching character on or off: eventChEn controls
            // eventCh and errorChEn controls errorCh.
            CheckStatus(FT_SetChars(handle, eventCh, eventChEn, errorCh, errorChEn));
        }

        public static void SetBreakOn(IntPtr handle)
        {
            // The break condition holds until SetBreakOff is called on the same handle.
            CheckStatus(FT_SetBreakOn(handle));
        }

        public static void SetBreakOff(IntPtr handle)
        {
            CheckStatus(FT_SetBreakOff(handle));
        }

        public static void Purge(IntPtr handle, FtPurgeMask mask)
        {
            // The mask can name one or both buffers in a single call.
            CheckStatus(FT_Purge(handle, mask));
        }

        public static void ResetDevice(IntPtr handle)
        {
            // Acts on the opened handle, so the device must have been opened first.
            CheckStatus(FT_ResetDevice(handle));
        }

        public static void ResetPort(IntPtr handle)
        {
            CheckStatus(FT_ResetPort(handle));
        }

        public static void CyclePort(IntPtr handle)
        {
            // Takes the same opened handle as every other per-device call.
            CheckStatus(FT_CyclePort(handle));
        }

        public static void Rescan()
        {
            // Needs no open handle, so it can be called before any device is opened.
            CheckStatus(FT_Rescan());
        }

        public static void Reload(ushort vid, ushort pid)
        {
            CheckStatus(FT_Reload(vid, pid));
        }

        public static void SetResetPipeRetryCount(IntPtr handle, uint count)
        {
            // Goes through the import whose managed name differs in case, so callers see only this
            // name.
            CheckStatus(FT_SetResetPipeRetrycount(handle, count));
        }

        public static void StopInTask(IntPtr handle)
        {
            // Pairs with RestartInTask, which resumes the driver's reading task on the same
            // handle.
            CheckStatus(FT_StopInTask(handle));
        }

        public static void RestartInTask(IntPtr handle)
        {
            CheckStatus(FT_RestartInTask(handle));
        }

        public static void SetDeadmanTimeout(IntPtr handle, uint deadmanTimeout)
        {
            // The timeout value passes to the driver unchanged.
            CheckStatus(FT_SetDeadmanTimeout(handle, deadmanTimeout));
        }
        #endregion

        /// <summary>
        /// Ok is the only success status; every other value throws, including values with no enum
        /// member.
        /// </summary>
        private static void CheckStatus(FtStatus status)
        {
            // A plain enum equality check, so any numeric value other than Ok fails it, including
            // undefined ones.
            if (status == FtStatus.Ok) {
                return;
            }

            // The raw status goes into the exception's Status property, so callers can branch on
            // the exact code instead of parsing the message.
            throw new Ftd2xxException(status);
        }
    }
}
