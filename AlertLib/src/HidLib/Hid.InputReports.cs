/*
 * Provides the ways Hid can pull a report from a device. A feature report, or an input report over
 * control transfers, each takes a single blocking hid.dll call. An input report over the interrupt
 * pipe uses an overlapped ReadFile bounded by a timeout. All three share the ReportIn signature,
 * whose ref parameters return the filled buffer, the success flag and a cleared device-detected
 * flag. Exceptions go through DisplayException and are rethrown, so callers still see them.
 */
namespace HidLib {
    internal sealed partial class Hid {
        internal abstract class ReportIn {
            internal abstract void Read(
                Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle,
                Microsoft.Win32.SafeHandles.SafeFileHandle readHandle,
                Microsoft.Win32.SafeHandles.SafeFileHandle writeHandle,
                ref bool myDeviceDetected,
                ref byte[] readBuffer,
                ref bool success);
        }

        internal class InFeatureReport : ReportIn {
            internal override void Read(
                        Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle,
                        Microsoft.Win32.SafeHandles.SafeFileHandle readHandle,
                        Microsoft.Win32.SafeHandles.SafeFileHandle writeHandle,
                        ref bool myDeviceDetected,
                        ref byte[] inFeatureReportBuffer,
                        ref bool success) {
                try {
                    // The device fills the caller's buffer in place, and the buffer's length sets
                    // how many bytes are requested.
                    success = HidD_GetFeature(hidHandle, inFeatureReportBuffer, inFeatureReportBuffer.Length);

                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                }
            }
        }

        internal class InputReportViaControlTransfer : ReportIn {
            // Uses Control transfers to read an input report.

            internal override void Read(
                        Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle,
                        Microsoft.Win32.SafeHandles.SafeFileHandle readHandle,
                        Microsoft.Win32.SafeHandles.SafeFileHandle writeHandle,
                        ref bool myDeviceDetected,
                        ref byte[] inputReportBuffer,
                        ref bool success) {

                try {
                    success = HidD_GetInputReport(hidHandle, inputReportBuffer, inputReportBuffer.Length);
                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// This is the overlapped interrupt-pipe reader. Its TimeoutMs, 500 ms by default, bounds
        /// how long a read may stay pending, and Hid.Read replaces it with its own timeout
        /// argument.
        /// </summary>
        internal class InputReportViaInterruptTransfer : ReportIn {
            // Reads an input report.
            public int TimeoutMs = 500;

            /// <summary>
            /// Cancels pending I/O on readHandle, then closes each of the three handles that is
            /// still valid, which leaves the owning Hid's handles closed.
            /// </summary>
            internal void CancelTransfer(
                Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle,
                Microsoft.Win32.SafeHandles.SafeFileHandle readHandle,
                Microsoft.Win32.SafeHandles.SafeFileHandle writeHandle,
                System.IntPtr eventObject) {

                try {
                    FileIO.CancelIo(readHandle);

                    if (!hidHandle.IsInvalid) {
                        hidHandle.Close();
                    }
                    if (!readHandle.IsInvalid) {
                        readHandle.Close();
                    }
                    if (!writeHandle.IsInvalid) {
                        writeHandle.Close();
                    }
                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                }
            }

            internal override unsafe void Read(Microsoft.Win32.SafeHandles.SafeFileHandle hidHandle, Microsoft.Win32.SafeHandles.SafeFileHandle readHandle, Microsoft.Win32.SafeHandles.SafeFileHandle writeHandle, ref bool myDeviceDetected, ref byte[] inputReportBuffer, ref bool success) {
                System.IntPtr eventObject = System.IntPtr.Zero;
                System.Threading.NativeOverlapped* nativeOverlapped = null;
                System.IntPtr ptrBuf = System.IntPtr.Zero;
                try {
                    int numberOfBytesRead = 0;

                    // The next few lines are used with overlapped ReadFile to create the read event.
                    eventObject = FileIO.CreateEvent(System.IntPtr.Zero, false, false, "");
                    // The event created above is auto-reset and starts unsignalled. The driver
                    // signals it when the read completes, which lets WaitForSingleObject enforce
                    // TimeoutMs.
                    System.Threading.Overlapped hidOverlapped = new System.Threading.Overlapped();
                    hidOverlapped.OffsetLow = 0;
                    hidOverlapped.OffsetHigh = 0;
                    hidOverlapped.EventHandleIntPtr = eventObject;

                    // Pack fixes the OVERLAPPED in native memory so it keeps one address while the
                    // read is pending. It must be released with Overlapped.Free, which happens in
                    // finally.
                    nativeOverlapped = hidOverlapped.Pack(null, null);
                    // Allocate space for input buffer and store the reference   
                    ptrBuf = System.Runtime.InteropServices.Marshal.AllocHGlobal(inputReportBuffer.Length);

                    // The read targets unmanaged memory because the kernel may write to it after
                    // ReadFile returns, and an unpinned managed array could be moved by the
                    // garbage collector. A false result is treated as a read that is still
                    // pending.
                    success = FileIO.ReadFile(readHandle, ptrBuf, inputReportBuffer.Length, ref numberOfBytesRead, (System.IntPtr)nativeOverlapped);

                    if (!success) {
                        uint result = FileIO.WaitForSingleObject(eventObject, TimeoutMs);

                        switch (result) {
                            case FileIO.WAIT_OBJECT_0: {
                                // A non-waiting query is enough here, since the event already
                                // shows completion. It sets success and the byte count.
                                success = FileIO.GetOverlappedResult(readHandle, (System.IntPtr)nativeOverlapped, ref numberOfBytesRead, false);
                                break;
                            }
                            // On timeout the read is cancelled, and GetOverlappedResult then waits
                            // for the cancellation to finish. That way the kernel is done with
                            // ptrBuf and the OVERLAPPED before finally frees them. success stays
                            // false.
                            case FileIO.WAIT_TIMEOUT: {
                                if (!readHandle.IsClosed) {
                                    FileIO.CancelIo(readHandle);
                                    FileIO.GetOverlappedResult(readHandle, (System.IntPtr)nativeOverlapped, ref numberOfBytesRead, true);
                                }
                                break;
                            }
                            // Any other wait result closes all the handles and clears
                            // myDeviceDetected. That flag is Hid's deviceDetected passed by ref,
                            // so Hid.Write returns false from then on.
                            default: {
                                this.CancelTransfer(hidHandle, readHandle, writeHandle, eventObject);
                                myDeviceDetected = false;
                                break;
                            }
                        }
                    }
                    // Only the bytes actually read are copied, whether ReadFile finished at once
                    // or after the wait. The rest of inputReportBuffer is left as it was.
                    if (success) {
                        // Get input report from pointer
                        System.Runtime.InteropServices.Marshal.Copy(ptrBuf, inputReportBuffer, 0, numberOfBytesRead);
                    }
                } catch (System.Exception exception) {
                    DisplayException(ModuleName, exception);
                    throw;
                } finally {
                    // Cleanup runs on every path, including the rethrown exception, and releases
                    // the event, the packed OVERLAPPED and the unmanaged buffer.
                    if (eventObject != System.IntPtr.Zero) {
                        FileIO.CloseHandle(eventObject);
                    }

                    if (nativeOverlapped != null) {
                        System.Threading.Overlapped.Free(nativeOverlapped);
                    }
                    // Free allocated memory inside the input report
                    if (ptrBuf != System.IntPtr.Zero) {
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrBuf);
                    }
                }
            }
        }
    }
}
