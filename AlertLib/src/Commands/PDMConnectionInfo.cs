/*
 * Holds one connection slot's record, as returned by RadioModuleConnection.GetConnectionInfo: slot
 * index, state, a signed RSSI, a filler byte and the PDM id.
 */
using System;
using System.Net.NetworkInformation;
using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    [MemSegment]
    public class PDMConnectionInfo
    {
        private byte index;
        private ConnectionState connectionState;
        private sbyte rssi;
        private byte dummy;
        private uint id;

        [MemSegmentMember(0)]
        public byte Index
        {
            get { return index; }
            set { index = value; }
        }

        [MemSegmentMember(1)]
        public ConnectionState ConnectionState
        {
            get { return connectionState; }
            set { connectionState = value; }
        }

        [MemSegmentMember(2)]
        public sbyte RSSI
        {
            get { return rssi; }
            set { rssi = value; }
        }

        /// <summary>
        /// A filler byte that is still a full member, number 3, read and written between RSSI and
        /// ID like the others.
        /// </summary>
        [MemSegmentMember(3)]
        public byte Dummy
        {
            get { return dummy; }
            set { dummy = value; }
        }

        [MemSegmentMember(4)]
        public uint ID
        {
            get { return id; }
            set { id = value; }
        }
    }
}
