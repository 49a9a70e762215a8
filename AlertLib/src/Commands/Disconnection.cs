/*
 * Defines the connection-state and disconnect-reason codes and the PDMDisconnection record. That
 * record is the payload of a connection-stop frame, which RadioModuleConnection deserializes and
 * passes to its ConnectionStop event.
 */
using System;
using System.Net.NetworkInformation;

using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.Commands
{
    /// <summary>
    /// Signed byte so the full state can be -1; values 0 to 3 step through idle, in progress,
    /// connected and waiting for a data ack.
    /// </summary>
    public enum ConnectionState : sbyte
    {
        Idle = 0,
        ConnectionInProgress = 1,
        Connected = 2,
        WaitingForDataAck = 3,
        ConnectionStateFull = -1,
    }

    /// <summary>
    /// No underlying type is given, so this enum is int-backed, unlike the byte-sized enums around
    /// it.
    /// </summary>
    public enum DisconnectReason
    {
        RadioTimeout = 0,
        CradleConnect = 1,
        BatteryLow = 2,
        Roaming = 3,
    }

    /// <summary>
    /// Members are numbered 0 to 5. Here both RSSI values are unsigned bytes, and the PDM id
    /// travels in the payload as ID.
    /// </summary>
    [MemSegment]
    public class PDMDisconnection
    {
        private byte index;
        private ConnectionState connectionState;
        private byte rssiRm;
        private byte rssiPdm;
        private uint id;
        private DisconnectReason reason;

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
        public byte RSSIRM
        {
            get { return rssiRm; }
            set { rssiRm = value; }
        }

        [MemSegmentMember(3)]
        public byte RSSIPDM
        {
            get { return rssiPdm; }
            set { rssiPdm = value; }
        }

        [MemSegmentMember(4)]
        public uint ID
        {
            get { return id; }
            set { id = value; }
        }

        [MemSegmentMember(5)]
        public DisconnectReason Reason
        {
            get { return reason; }
            set { reason = value; }
        }
    }
}
