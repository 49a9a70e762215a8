/*
 * Opens a HID device through its Windows path, checks its vendor and product IDs, and exchanges
 * reports with it using hid.dll and overlapped file I/O. The constructor opens an attribute-only
 * handle. Only on an ID match does it size the driver's input queue, read the report lengths, open
 * separate overlapped read and write handles, and set Connected. Read and Write then build report
 * buffers from those lengths and delegate to the interrupt-transfer classes, and Write also lays
 * out the report for the chosen protocol. Disconnect closes all three handles.
 */
namespace HidLib {
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Microsoft.Win32.SafeHandles;

    internal sealed partial class Hid {
        private const string ModuleName = "Hid";

        /// <summary>
        /// These are the report-type values passed to HidP_GetValueCaps, matching the input, output
        /// and feature kinds in hidpi.h.
        /// </summary>
        internal const short HidPInput = 0;
        internal const short HidPOutput = 1;
        internal const short HidPFeature = 2;

        /// <summary>
        /// Opened with zero access rights and used for attribute, capability, queue-size and flush
        /// calls, not for data transfer.
        /// </summary>
        private readonly SafeFileHandle hidHandle;
        /// <summary>
        /// The overlapped handles for data transfer. Both stay null when the device fails to open
        /// or its IDs don't match.
        /// </summary>
        private SafeFileHandle readHandle;
        private SafeFileHandle writeHandle;
        private readonly string devicePathName;
        private readonly CommunicationProtocolMode communicationProtocolMode;

        public bool Connected { get; private set; }
        /// <summary>
        /// Starts true and is cleared through a ref argument when an input read's wait fails. Write
        /// then refuses to send.
        /// </summary>
        private bool deviceDetected = true;

        /// <summary>
        /// Filled by GetDeviceCapabilities. Its report lengths stay 0 when that never runs, so Read
        /// and Write return false without any I/O.
        /// </summary>
        private HidpCaps capabilities;
        private HiddAttributes deviceAttributes;
        private byte[] inputReportBuffer;
        public ushort VendorId => this.deviceAttributes.VendorID;

        public ushort ProductId => this.deviceAttributes.ProductID;

        public short InputReportByteLength => this.capabilities.InputReportByteLength;
        public short OutputReportByteLength => this.capabilities.OutputReportByteLength;

        // The device's input report buffer.
        public byte[] InputReportBuffer {
            get { return inputReportBuffer; }
            private set { inputReportBuffer = value; }
        }

        #region DLL methods
        /// <summary>
        /// SetLastError lets callers read the Win32 error code after any of these hid.dll calls
        /// returns false.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_FlushQueue(SafeFileHandle hidDeviceObject);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_FreePreparsedData(IntPtr preparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_GetAttributes(SafeFileHandle hidDeviceObject, ref HiddAttributes attributes);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_GetFeature(SafeFileHandle hidDeviceObject, Byte[] lpReportBuffer, Int32 reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_GetInputReport(SafeFileHandle hidDeviceObject, byte[] lpReportBuffer, int reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern void HidD_GetHidGuid(ref Guid hidGuid);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_GetNumInputBuffers(SafeFileHandle hidDeviceObject, ref Int32 numberBuffers);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_GetPreparsedData(SafeFileHandle hidDeviceObject, ref IntPtr preparsedData);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_SetFeature(SafeFileHandle hidDeviceObject, Byte[] lpReportBuffer, Int32 reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_SetNumInputBuffers(SafeFileHandle hidDeviceObject, Int32 numberBuffers);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Boolean HidD_SetOutputReport(SafeFileHandle hidDeviceObject, Byte[] lpReportBuffer, Int32 reportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Int32 HidP_GetCaps(IntPtr preparsedData, ref HidpCaps capabilities);

        [DllImport("hid.dll", SetLastError = true)]
        internal static extern Int32 HidP_GetValueCaps(int reportType, byte[] valueCaps, ref int valueCapsLength, IntPtr preparsedData);
        #endregion DLL methods

        // Structures
        #region Structures

        internal struct HiddAttributes {
            /// <summary>
            /// Must be set to the struct's size before HidD_GetAttributes is called, as the
            /// constructor does.
            /// </summary>
            internal Int32 Size;
            internal ushort VendorID;
            internal ushort ProductID;
            internal ushort VersionNumber;
        }

        // From hidpi.h
        internal struct HidpCaps {
            internal Int16 Usage;
            internal Int16 UsagePage;
            internal Int16 InputReportByteLength;
            internal Int16 OutputReportByteLength;
            internal Int16 FeatureReportByteLength;
            /// <summary>
            /// This fixed 17-element inline array makes the count fields after it land at the
            /// offsets HIDP_CAPS uses in hidpi.h.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)] internal Int16[] Reserved;
            internal Int16 NumberLinkCollectionNodes;
            internal Int16 NumberInputButtonCaps;
            internal Int16 NumberInputValueCaps;
            internal Int16 NumberInputDataIndices;
            internal Int16 NumberOutputButtonCaps;
            internal Int16 NumberOutputValueCaps;
            internal Int16 NumberOutputDataIndices;
            internal Int16 NumberFeatureButtonCaps;
            internal Int16 NumberFeatureValueCaps;
            internal Int16 NumberFeatureDataIndices;
        }
        #endregion Structures

        #region Read/Write ------------------------------------------------------------------------

        public Hid(string devicePathName, ushort vid, IEnumerable<ushort> pids, CommunicationProtocolMode protocolMode) {
            this.communicationProtocolMode = protocolMode;
            // Throws before any handle is opened when the path is empty, the vendor ID is 0 or
            // pids is null.
            Validate(devicePathName, vid, pids);

            this.devicePathName = devicePathName;
            // Zero desired access opens the device for attribute queries only. Data transfer uses
            // the handles opened later.
            this.hidHandle = FileIO.CreateFile(devicePathName, 0,
                                               FileIO.FILE_SHARE_READ | FileIO.FILE_SHARE_WRITE,
                                               IntPtr.Zero,
                                               FileIO.OPEN_EXISTING,
                                               0,
                                               0);

            // When the open fails, Connected stays false and readHandle and writeHandle stay null.
            if (this.hidHandle.IsInvalid) {
                return;
            }
            deviceAttributes.Size = Marshal.SizeOf(deviceAttributes);
            var success = HidD_GetAttributes(this.hidHandle, ref deviceAttributes);
            // A device whose attributes can't be read, or whose IDs don't match, is closed again
            // and left disconnected. An empty pids never matches.
            if (success && this.VendorId == vid && PidsContainsProductId(pids, ProductId)) {
                // Asks the driver to keep up to 512 input reports queued. The result is ignored,
                // so a refusal still leaves the device usable.
                SetNumberOfInputBuffers(this.hidHandle, 512);
                this.Connected = CreateReadAndWriteHandles();
            }
            else {
                this.hidHandle.Close();
            }
        }

        private bool PidsContainsProductId(IEnumerable<ushort> pids, ushort ProductId) {
            foreach (var pid in pids) {
                if (pid == ProductId) {
                    return true;
                }
            }
            return false;
        }

        private static void Validate(string devicePathName, ushort vid, IEnumerable<ushort> pids) {
            if (string.IsNullOrEmpty(devicePathName)) {
                throw new ArgumentNullException(nameof(devicePathName));
            }

            // vid is unsigned, so this rejects only 0.
            if (vid <= 0) {
                throw new ArgumentNullException(nameof(vid));
            }

            if (pids == null) {
                throw new ArgumentNullException(nameof(pids));
            }
        }

        // Open handles to the device.
        private bool CreateReadAndWriteHandles() {
            bool success;
            // Capabilities are read first so the report lengths are known before any Read or
            // Write.
            GetDeviceCapabilities(this.hidHandle);
            this.readHandle = FileIO.CreateFile(this.devicePathName, (FileIO.GENERIC_READ),
                                                FileIO.FILE_SHARE_READ | FileIO.FILE_SHARE_WRITE,
                                                IntPtr.Zero, FileIO.OPEN_EXISTING,
                                                FileIO.FILE_FLAG_OVERLAPPED, 0);

            this.writeHandle = FileIO.CreateFile(this.devicePathName, (FileIO.GENERIC_WRITE),
                                                 FileIO.FILE_SHARE_READ | FileIO.FILE_SHARE_WRITE,
                                                 IntPtr.Zero, FileIO.OPEN_EXISTING,
                                                 FileIO.FILE_FLAG_OVERLAPPED, 0);
            // If either overlapped handle fails, both are closed and the device counts as
            // disconnected, while hidHandle stays open until Disconnect.
            if (this.readHandle.IsInvalid || this.writeHandle.IsInvalid) {
                CloseSafeHandle(readHandle);
                CloseSafeHandle(writeHandle);
                success = false;
            }
            else {
                // Discards input reports queued before the connection, so the first Read returns
                // fresh data.
                this.FlushQueue(this.readHandle);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Can be called on a device that never connected, because CloseSafeHandle skips null and
        /// invalid handles.
        /// </summary>
        public void Disconnect() {
            this.Connected = false;
            CloseSafeHandle(this.hidHandle);
            CloseSafeHandle(this.readHandle);
            CloseSafeHandle(this.writeHandle);
        }

        public bool Read(int timeout) {

            var success = false;

            if (this.InputReportByteLength > 0) {

                // A fresh buffer is made on each call, so an InputReportBuffer array returned
                // earlier is not overwritten by later reads.
                this.InputReportBuffer = new byte[this.InputReportByteLength];

                var inputReport = new InputReportViaInterruptTransfer() { TimeoutMs = timeout };
                // The fields go by ref so the reader can fill the buffer and clear deviceDetected.
                // success comes back the same way.
                inputReport.Read(this.hidHandle, this.readHandle, this.writeHandle, ref this.deviceDetected, ref this.inputReportBuffer, ref success);
            }
            return success;
        }

        public bool Write(byte[] data) {
            // Refuses once an input read has marked the device lost, or when the write handle was
            // never opened.
            if (!this.deviceDetected || this.writeHandle == null) {
                return false;
            }
            var success = false;

            if (!this.readHandle.IsInvalid && !this.writeHandle.IsInvalid && this.OutputReportByteLength > 0) {
                // Byte 0 of every report is the report ID. The remaining OutputReportByteLength -
                // 1 bytes carry the payload and stay zero wherever data doesn't reach.
                byte[] outputReportBuffer = new byte[this.OutputReportByteLength];
                // Standard uses report ID 0x00, while Pdm2 and RadioModule use 0x3f. Any other
                // mode throws before any I/O.
                switch (this.communicationProtocolMode) {
                    case CommunicationProtocolMode.Standard:
                        outputReportBuffer[0] = 0x00; // Report ID, protocol 2.x
                        break;
                    case CommunicationProtocolMode.Pdm2:
                    case CommunicationProtocolMode.RadioModule:
                        outputReportBuffer[0] = 0x3f; // Report ID, protocol 4.0+
                        break;
                    default:
                        throw new NotImplementedException("CommunicationProtocolMode handling missing for " + Enum.GetName(typeof(CommunicationProtocolMode), this.communicationProtocolMode) + " in Hid.cs");
                }

                // prepare the buffer with the data to be sent
                if (data != null) {
                    // Standard puts data from byte 1. Pdm2 puts data.Length in byte 1 and data
                    // from byte 2, and RadioModule puts 0x3e in byte 1 and data from byte 2. With
                    // a 65-byte report, data can be at most 64 bytes for Standard and 63 for the
                    // others, and longer data makes CopyTo throw ArgumentException. Null data
                    // sends just the report ID.
                    switch (this.communicationProtocolMode) {
                        case CommunicationProtocolMode.Standard:
                            data.CopyTo(outputReportBuffer, 1);
                            break;
                        case CommunicationProtocolMode.Pdm2:
                            // In the PDM2 protocol, the length of the following array is passed in this second byte.
                            // with maximum USB endpoint buffer size 64 the max array length is 64 - 1(report id) - 1(length field)
                            outputReportBuffer[1] = (byte)data.Length;
                            data.CopyTo(outputReportBuffer, 2);
                            break;
                        case CommunicationProtocolMode.RadioModule:
                            outputReportBuffer[1] = 0x3e;
                            data.CopyTo(outputReportBuffer, 2);
                            break;
                        default:
                            throw new NotImplementedException("CommunicationProtocolMode handling missing for " + Enum.GetName(typeof(CommunicationProtocolMode), this.communicationProtocolMode) + " in Hid.cs");
                    }
                }
                var outputReport = new OutputReportViaInterruptTransfer();

                // The report is sent through the overlapped interrupt-transfer writer on the write
                // handle, and its result is returned as is.
                success = outputReport.Write(outputReportBuffer, this.writeHandle);
            }
            return success;
        }
        #endregion Read/Write

        #region Support methods -------------------------------------------------------------------
        // Removes any input reports waiting in the buffer.
        internal bool FlushQueue(SafeFileHandle hidHandle) {
            try {
                return HidD_FlushQueue(hidHandle);
            } catch (Exception exception) {
                DisplayException(ModuleName, exception);
                throw;
            }
        }

        // Retrieves a Hid's Preparsed data and gets its capabilities:
        // number of input, output, and feature buffers, and the lengths of each report type.
        internal void GetDeviceCapabilities(SafeFileHandle hidHandle) {

            var preparsedData = new IntPtr();
            try {
                // Preparsed data is allocated by the driver and is released in finally whenever a
                // pointer came back.
                HidD_GetPreparsedData(hidHandle, ref preparsedData);
                // On a nonzero status, the lengths and counts land in this.capabilities, which
                // backs the report-length properties.
                if (HidP_GetCaps(preparsedData, ref this.capabilities) != 0) {

                    int valueCapsLength = this.capabilities.NumberInputValueCaps;
                    // Each HIDP_VALUE_CAPS structure written by HidP_GetValueCaps is 72 bytes.
                    var valueCaps = new byte[valueCapsLength * 72];
                    HidP_GetValueCaps(HidPInput, valueCaps, ref valueCapsLength, preparsedData);
                }
            } catch (Exception exception) {
                DisplayException(ModuleName, exception);
                throw;
            } finally {
                if (preparsedData != IntPtr.Zero) {
                    HidD_FreePreparsedData(preparsedData);
                }
            }
        }

        /// <summary>
        /// Reports the driver's input buffer count. On systems older than the version check below,
        /// it reports 2 without asking.
        /// </summary>
        internal bool GetNumberOfInputBuffers(SafeFileHandle hidDeviceObject, ref int numberOfInputBuffers) {
            try {
                bool success;
                if (!IsWindows98Gold()) {
                    success = HidD_GetNumInputBuffers(hidDeviceObject, ref numberOfInputBuffers);
                } else {
                    // This function isn't supported under Windows 98 Gold.
                    numberOfInputBuffers = 2;
                    success = true;
                }

                return success;
            } catch (Exception exception) {
                DisplayException(ModuleName, exception);
                throw;
            }
        }

        // Optionally sets the number of input buffers.
        internal bool SetNumberOfInputBuffers(SafeFileHandle hidDeviceObject, int numberBuffers) {
            // Returns false without calling hid.dll on those older systems.
            try {
                if (IsWindows98Gold()) {
                    return false;
                } else {
                    return HidD_SetNumInputBuffers(hidDeviceObject, numberBuffers);
                }
            } catch (Exception exception) {
                DisplayException(ModuleName, exception);
                throw;
            }
        }

        // Used only by SetNumberOfInputBuffers and GetNumberofInputBuffers.
        private bool IsWindows98Gold() {
            try {
                var operatingSystemInfo = Environment.OSVersion;

                // Any OS version below 4.10.2183 counts as old. Current Windows versions such as
                // 6.x and 10.x compare as newer, so the real hid.dll calls are used.
                var platformID98 = new Version(4, 10, 2183);

                bool isWindows98Gold;
                if (operatingSystemInfo.Version < platformID98) {
                    // Windows 98 Gold and earlier
                    isWindows98Gold = true;
                } else {
                    isWindows98Gold = false;
                }
                return isWindows98Gold;

            } catch (Exception exception) {
                DisplayException(ModuleName, exception);
                throw;
            }
        }

        /// <summary>
        /// It has no body, so every catch block in Hid and its nested report classes just rethrows
        /// the exception unchanged.
        /// </summary>
        private static void DisplayException(string moduleName, Exception exception) {
        }

        /// <summary>
        /// Accepts null and already-invalid handles, so callers can close the handles left by a
        /// partial setup.
        /// </summary>
        private static void CloseSafeHandle(SafeHandle handle) {
            if (handle != null) {
                if (!handle.IsInvalid) {
                    handle.Close();
                }
            }
        }
        #endregion Support methods
    }
}
