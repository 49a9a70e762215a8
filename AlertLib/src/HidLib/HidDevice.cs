/*
 * Adapts Hid to ILinkDevice and uses the device path as its address. Constructing one opens the
 * device at once, so Connected should be checked before Read or Write. Disconnect releases its
 * handles.
 */
namespace HidLib {
    using System.Collections.Generic;

    internal class HidDevice : ILinkDevice {
        private readonly Hid hid;
        public string PathName { get; private set; }
        public string HidHierarchyId { get; private set; }

        public ushort VendorId => this.hid.VendorId;
        public ushort ProductId => this.hid.ProductId;
        public byte[] InputReportBuffer => this.hid.InputReportBuffer;
        public short InputReportByteLength => this.hid.InputReportByteLength;

        public short OutputReportByteLength => this.hid.OutputReportByteLength;
        public bool Connected => this.hid.Connected;
        public void Disconnect() => this.hid.Disconnect();

        /// <summary>
        /// The arguments go straight to Hid, whose validation may throw. HidHierarchyId is stored
        /// as given and not passed to Hid.
        /// </summary>
        internal HidDevice(string devicePathName, ushort vid, IEnumerable<ushort> pids, CommunicationProtocolMode protocolMode, string hidHierarchyId) {
            this.HidHierarchyId = hidHierarchyId;
            this.hid = new Hid(devicePathName, vid, pids, protocolMode);
            this.PathName = devicePathName;
        }

        #region ILinkDevice ---------------------------------------------------------------------

        public string Address => this.PathName;

        /// <summary>
        /// The timeout is in milliseconds and bounds the overlapped input read.
        /// </summary>
        public bool Read(int timeout) => this.hid.Read(timeout);

        public bool Write(byte[] data) => this.hid.Write(data);
        #endregion

    }

}
