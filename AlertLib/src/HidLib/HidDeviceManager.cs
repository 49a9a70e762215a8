/*
 * The devices dictionary is the state that Start and the timer callback share, and both touch it
 * only under its lock. Start runs the first poll on the caller's thread, so devices present at
 * that moment raise DeviceConnected there, before the timer exists. Every handler runs while the
 * lock is held. Later polls compare the paths SetupAPI lists now with the dictionary's keys, and
 * each path is added or removed once.
 */
namespace HidLib {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Watches for HID devices with the vendor id and one of the product ids. Every second the
    /// present HID interfaces are listed through SetupAPI; a new matching device raises
    /// DeviceConnected and a vanished one DeviceDisconnected, on a pool thread. Where SetupAPI or
    /// hid.dll is missing (not Windows) no device is ever found.
    /// </summary>
    internal class HidDeviceManager {
        private const int DIGCF_PRESENT = 0x02;
        private const int DIGCF_DEVICEINTERFACE = 0x10;

        /// <summary>
        /// These are handed unchanged to every HidDevice the poll creates.
        /// </summary>
        private readonly ushort vid;
        private readonly ushort[] pids;
        private readonly CommunicationProtocolMode mode;
        /// <summary>
        /// Every interface path seen; null for devices that are not ours.
        /// </summary>
        private readonly Dictionary<string, HidDevice> devices = new Dictionary<string, HidDevice>();
        /// <summary>
        /// Stays null until a first poll succeeds, so repeated Start calls never create a second
        /// timer.
        /// </summary>
        private Timer timer;

        public event EventHandler<EventArgsLinkConnectivity> DeviceConnected;
        public event EventHandler<EventArgsLinkConnectivity> DeviceDisconnected;

        public HidDeviceManager(ushort vid, ushort[] pids, CommunicationProtocolMode mode) {
            this.vid = vid;
            this.pids = pids;
            this.mode = mode;
        }

        public void Start() {
            lock (devices) {
                // If the first poll fails because a library is missing, no timer is made, and a
                // later Start tries again.
                if (timer == null && Poll()) {
                    // The first tick comes after 1000 ms and then every 1000 ms. The lock keeps an
                    // overlapping tick or a Start call from changing the dictionary at the same
                    // time.
                    timer = new Timer(state => { lock (devices) Poll(); }, null, 1000, 1000);
                }
            }
        }

        /// <summary>
        /// Returns false when the Windows device libraries are missing.
        /// </summary>
        private bool Poll() {
            Dictionary<string, string> present;
            try {
                present = DevicePaths();
            } catch (DllNotFoundException) {
                return false;
            } catch (EntryPointNotFoundException) {
                return false;
            }

            // The new paths are copied with ToList first, because the loop adds to devices while
            // enumerating. A path whose device is not connected is stored as null, so it is not
            // opened again each second while it stays present.
            foreach (var path in present.Keys.Where(path => !devices.ContainsKey(path)).ToList()) {
                var device = new HidDevice(path, vid, pids, mode, present[path]);
                devices.Add(path, device.Connected ? device : null);
                if (device.Connected && DeviceConnected != null) {
                    DeviceConnected(this, new EventArgsLinkConnectivity(device));
                }
            }
            // Paths stored as null are dropped silently. Only real devices raise
            // DeviceDisconnected.
            foreach (var path in devices.Keys.Where(path => !present.ContainsKey(path)).ToList()) {
                var device = devices[path];
                devices.Remove(path);
                if (device != null && DeviceDisconnected != null) {
                    DeviceDisconnected(this, new EventArgsLinkConnectivity(device));
                }
            }
            return true;
        }

        /// <summary>
        /// The device paths of the present HID interfaces, each with its device instance id.
        /// </summary>
        private static Dictionary<string, string> DevicePaths() {
            var paths = new Dictionary<string, string>();
            var hidGuid = Guid.Empty;
            // HidD_GetHidGuid fills in the HID interface class guid used to list the interfaces.
            Hid.HidD_GetHidGuid(ref hidGuid);
            // These flags list only interfaces of devices that are attached now.
            IntPtr set = SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
            // One 1024-byte buffer is reused for every interface's detail data and freed in the
            // finally block.
            IntPtr detail = Marshal.AllocHGlobal(1024);
            try {
                var interfaceData = new SpDeviceInterfaceData { cbSize = Marshal.SizeOf(typeof(SpDeviceInterfaceData)) };
                // The loop ends when the call fails for an index past the last interface.
                for (int index = 0; SetupDiEnumDeviceInterfaces(set, IntPtr.Zero, ref hidGuid, index, ref interfaceData); index++) {
                    var infoData = new SpDevinfoData { cbSize = Marshal.SizeOf(typeof(SpDevinfoData)) };
                    int size = 0;
                    // SP_DEVICE_INTERFACE_DETAIL_DATA_W: cbSize (8 on 64 bit, 6 on 32 bit), then the path.
                    Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
                    // An interface whose detail does not fit in 1024 bytes, or cannot be read, is
                    // skipped.
                    if (!SetupDiGetDeviceInterfaceDetail(set, ref interfaceData, detail, 1024, ref size, ref infoData)) {
                        continue;
                    }
                    var instanceId = new StringBuilder(256);
                    // The return value is not checked, so if the lookup fails the builder's text
                    // is stored as it stands.
                    SetupDiGetDeviceInstanceId(set, ref infoData, instanceId, instanceId.Capacity, out size);
                    // The UTF-16 path starts right after the 4-byte cbSize field. A path seen
                    // twice keeps the last instance id.
                    paths[Marshal.PtrToStringUni(detail + 4)] = instanceId.ToString();
                }
            } finally {
                Marshal.FreeHGlobal(detail);
                SetupDiDestroyDeviceInfoList(set);
            }
            return paths;
        }

        #region SetupAPI
        /// <summary>
        /// Marshalled mirror of SP_DEVICE_INTERFACE_DATA. cbSize must hold its marshalled size
        /// before the call.
        /// </summary>
        private struct SpDeviceInterfaceData {
            internal int cbSize;
            internal Guid InterfaceClassGuid;
            internal int Flags;
            internal IntPtr Reserved;
        }

        /// <summary>
        /// Marshalled mirror of SP_DEVINFO_DATA, filled in by the detail call and then used to look
        /// up the instance id.
        /// </summary>
        private struct SpDevinfoData {
            internal int cbSize;
            internal Guid ClassGuid;
            internal int DevInst;
            internal IntPtr Reserved;
        }

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr hwndParent, int flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid interfaceClassGuid, int memberIndex, ref SpDeviceInterfaceData deviceInterfaceData);

        /// <summary>
        /// The explicit W entry point makes the path UTF-16, which matches PtrToStringUni.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true, EntryPoint = "SetupDiGetDeviceInterfaceDetailW")]
        private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SpDeviceInterfaceData deviceInterfaceData, IntPtr deviceInterfaceDetailData, int deviceInterfaceDetailDataSize, ref int requiredSize, ref SpDevinfoData deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "SetupDiGetDeviceInstanceIdW")]
        private static extern bool SetupDiGetDeviceInstanceId(IntPtr deviceInfoSet, ref SpDevinfoData deviceInfoData, StringBuilder deviceInstanceId, int deviceInstanceIdSize, out int requiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
        #endregion
    }
}
