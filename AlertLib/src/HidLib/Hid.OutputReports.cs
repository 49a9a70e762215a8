namespace HidLib {
    internal sealed partial class Hid {
        /// <summary>
        /// Write returns true when the report was sent or its pending send completed in time.
        /// </summary>
        internal abstract class ReportOut {
            internal abstract bool Write(byte[] reportBuffer, Microsoft.Win32.SafeHandles.SafeFileHandle deviceHandle);
        }
        internal class OutFeatureReport : ReportOut {
            internal override bool Write(byte[] outFeatureReportBuffer, Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle) {
                try {
                    // HidD_SetFeature takes the report ID from the first buffer byte.
                    return HidD_SetFeature(hidHandle, outFeatureReportBuffer, outFeatureReportBuffer.Length);
                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                }
            }
        }
        internal class OutputReportViaControlTransfer : ReportOut {
            // Sends an output report via control transfers.
            internal override bool Write(byte[] outputReportBuffer, Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle) {
                try {
                    // The length passed is the buffer length, including the report ID byte.
                    return HidD_SetOutputReport(hidHandle, outputReportBuffer, outputReportBuffer.Length);
                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                }
            }
        }
        internal class OutputReportViaInterruptTransfer : ReportOut {
            // This method uses an overlapped WriteFile call to send an interrupt transfer.

            const int TimeoutMs = 2000;
            /// <summary>
            /// Writes wait up to 2000 ms, longer than the default read wait.
            /// </summary>
            internal override unsafe bool Write(byte[] outputReportBuffer, Microsoft.Win32.SafeHandles.SafeFileHandle writeHandle) {
                System.IntPtr eventObject = System.IntPtr.Zero;
                System.Threading.NativeOverlapped* nativeOverlapped = null;
                try {
                    int numberOfBytesWritten = 0;
                    // The next few lines are used with overlapped WriteFile to detect if a write times out.

                    eventObject = FileIO.CreateEvent(System.IntPtr.Zero, false, false, string.Empty);
                    System.Threading.Overlapped hidOverlapped = new System.Threading.Overlapped();
                    hidOverlapped.OffsetLow = 0;
                    hidOverlapped.OffsetHigh = 0;
                    hidOverlapped.EventHandleIntPtr = eventObject;

                    nativeOverlapped = hidOverlapped.Pack(null, null);

                    bool success = FileIO.WriteFile(writeHandle, outputReportBuffer, outputReportBuffer.Length, ref numberOfBytesWritten, (System.IntPtr)nativeOverlapped);
                    // False is also the normal pending result on an overlapped handle, so the code
                    // waits on the event.
                    if (!success) {
                        uint result = FileIO.WaitForSingleObject(eventObject, TimeoutMs);

                        switch (result) {
                            // The write's own result decides success once the event is signalled.
                            case FileIO.WAIT_OBJECT_0:
                                success = FileIO.GetOverlappedResult(writeHandle, (System.IntPtr)nativeOverlapped, ref numberOfBytesWritten, false);
                                break;
                            // On timeout the pending write is cancelled and false is returned, so
                            // the caller decides whether to retry.
                            case FileIO.WAIT_TIMEOUT:
                                // This usually means a hardware error that the device can't communicate.
                                // Since this is an interrupt transfer the documentation suggests attempting it again.
                                FileIO.CancelIo(writeHandle);
                                FileIO.GetOverlappedResult(writeHandle, (System.IntPtr)nativeOverlapped, ref numberOfBytesWritten, true);
                                break;
                            default:
                                // This usually means a hardware error that the device can't communicate.
                                // Since this is an interrupt transfer the documentation suggests attempting it again.
                                FileIO.CancelIo(writeHandle);
                                FileIO.GetOverlappedResult(writeHandle, (System.IntPtr)nativeOverlapped, ref numberOfBytesWritten, true);
                                break;
                        }
                    }
                    return success;
                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                } finally {
                    if (eventObject != System.IntPtr.Zero) {
                        FileIO.CloseHandle(eventObject);
                    }
                    if (nativeOverlapped != null) {
                        System.Threading.Overlapped.Free(nativeOverlapped);
                    }
                }
            }
        }
    }
}
