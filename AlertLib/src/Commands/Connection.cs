/*
 * Defines the radio module's connection command: the records that PDM connection start and stop
 * frames decode into, the event-argument wrappers that carry them, and RadioModuleConnection,
 * which listens for incoming frames and sends queries. Incoming RemoteConnection frames are routed
 * by sub-command into the ConnectionStart or ConnectionStop event after SegmentSerializer
 * deserializes their payload. Queries for connection info, status, connected PDM ids and version
 * go through FrameHandler or the base Get. Most of them use device socket 0 of the socket manager;
 * the static status query uses a socket the caller passes in. The version is fetched once and then
 * cached.
 */
using System;
using System.Net.NetworkInformation;

using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;



namespace AlertLib.Commands
{
    //Log Channel 
    public enum LogChannel : byte
    {
        /// <summary>
        /// Byte-backed: values 1 to 4 name single channels, 5 a calculated sum and 6 HP10B, while 0
        /// is Unknown.
        /// </summary>
        Unknown = 0,
        Channel1 = 1,
        Channel2 = 2,
        Channel3 = 3,
        Channel4 = 4,
        CalculatedSum = 5,
        HP10B = 6,
    }

    /// <summary>
    /// Flags combine by bit: AlarmLevel is bit 0, Threshold bit 3 and AlwaysSend bit 4, so
    /// AlarmLevel | AlwaysSend is 0x11; bits 1, 2 and 5 to 7 have no name.
    /// </summary>
    [Flags]
    public enum DoseFlags : byte
    {
        Empty = 0,
        AlarmLevel = 0x01, // Alarm on b0
        Threshold = 8, // Threshold on b3
        AlwaysSend = 0x10, // Always ON i.e b4
    }

    /// <summary>
    /// Payload of a connection-start frame, filled by SegmentSerializer.Deserialize in
    /// SocketManager_IncomingFrame. Members are numbered 0 to 6 in declaration order, the timestamp
    /// uses UTCDateTimeSerializer and Name is declared with a fixed length of 31.
    /// </summary>
    [MemSegment]
    public class PDMConnection
    {
        private byte index;
        private ConnectionState connectionState;
        private sbyte rssiRm;
        private sbyte rssiPdm;
        private DateTime timeStamp;
        private byte operatingMode;
        private string name;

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
        public sbyte RSSIRM
        {
            get { return rssiRm; }
            set { rssiRm = value; }
        }

        [MemSegmentMember(3)]
        public sbyte RSSIPDM
        {
            get { return rssiPdm; }
            set { rssiPdm = value; }
        }

        [MemSegmentMember(4, Serializer = typeof(UTCDateTimeSerializer))]
        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }

        [MemSegmentMember(5)]
        public byte OperatingMode
        {
            get { return operatingMode; }
            set { operatingMode = value; }
        }

        [MemSegmentMember(6, FixedLength = 31)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }

    /// <summary>
    /// Holds the decoded connection record and the PDM id; the handler takes that id from the
    /// frame's Address, not from the payload.
    /// </summary>
    public class PDMConnectionEventArgs : EventArgs
    {
        PDMConnection connection;
        UInt32 pdmId;

        public PDMConnection Connection
        {
            get { return connection; }
        }

        public UInt32 PDMID
        {
            get { return pdmId; }
        }

        public PDMConnectionEventArgs(PDMConnection connection, UInt32 pdmId)
        {
            this.connection = connection;
            this.pdmId = pdmId;
        }
    }
    
    /// <summary>
    /// Wraps only the decoded stop record; no separate id is passed, because the record carries its
    /// own ID field.
    /// </summary>
    public class PDMDisconnectionEventArgs : EventArgs
    {
        PDMDisconnection connection;

        public PDMDisconnection Connection
        {
            get { return connection; }
        }

        public PDMDisconnectionEventArgs(PDMDisconnection connection)
        {
            this.connection = connection;
        }
    }

    /// <summary>
    /// Bound to the RemoteConnection main command by its attribute; the sub-command codes cast from
    /// numbers select the individual queries.
    /// </summary>
    [MainCommand(ApplicationCommandFrame.MainCommand.RemoteConnection)]
    public class RadioModuleConnection : CommandBase<RadioModuleConnection>
    {
        /// <summary>
        /// Stays null when the instance is built from a bare DeviceSocket, so members that go
        /// through SocketManager need the manager constructor.
        /// </summary>
        DeviceSocketManager socketManager;
        /// <summary>
        /// Cache for the Version property; null until the first successful read.
        /// </summary>
        private Version version;

        public RadioModuleConnection(DeviceSocket socket)
            : base(socket)
        {
            // Subscribes to the socket's frames only when a socket is given; with null the
            // instance raises no events.
            if (socket != null)
            {
                Socket.IncomingFrame += SocketManager_IncomingFrame;
            }

        }

        public RadioModuleConnection(DeviceSocketManager socketManager)
            : base(socketManager.GetDeviceSocket(0))
        {
            this.socketManager = socketManager;

            if (socketManager != null)
            {
                // Listens on the manager's IncomingFrame rather than on a single socket's.
                SocketManager.IncomingFrame += new FrameEventHandler(SocketManager_IncomingFrame);
            }
        }

        /// <summary>
        /// Ignores frames of other main commands and any sub-command other than Start and Stop. A
        /// payload is deserialized only when the matching event has a subscriber; otherwise the
        /// frame is dropped unread.
        /// </summary>
        void SocketManager_IncomingFrame(object sender, FrameEventArgs e)
        {
            if (e.Frame.Main == ApplicationCommandFrame.MainCommand.RemoteConnection)
            {
                using (var memStream = new System.IO.MemoryStream(e.Frame.data))
                {
                    switch (e.Frame.Sub)
                    {
                        case ApplicationCommandFrame.SubCommand.Start:
                            if (ConnectionStart != null)
                            {
                                // The PDM id comes from the frame address, not from the
                                // PDMConnection payload.
                                ConnectionStart(this, new PDMConnectionEventArgs(SegmentSerializer.Deserialize<PDMConnection>(memStream), e.Frame.Address));
                            }
                            break;
                        case ApplicationCommandFrame.SubCommand.Stop:
                            if (ConnectionStop != null)
                            {
                                ConnectionStop(this, new PDMDisconnectionEventArgs(SegmentSerializer.Deserialize<PDMDisconnection>(memStream)));
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Requests one connection record by slot index: the index goes out as a single-byte
        /// payload with sub-command 0x21, and the reply is deserialized into PDMConnectionInfo.
        /// </summary>
        public PDMConnectionInfo GetConnectionInfo(byte index)
        {
            return FrameHandler.Get<RadioModuleConnection, ValueTypeMemSegment<byte>, PDMConnectionInfo>(
                SocketManager.GetDeviceSocket(0),
                (ApplicationCommandFrame.SubCommand)0x21,
                new ValueTypeMemSegment<byte>(index));
        }

        /// <summary>
        /// Static form of ConnectionStatus for a caller that holds only a socket; both use
        /// sub-command 0x23.
        /// </summary>
        public static PDMConnectionStatus GetConnectionStatus(DeviceSocket socket)
        {
            return FrameHandler.Get<RadioModuleConnection, PDMConnectionStatus>(
                socket, 
                (ApplicationCommandFrame.SubCommand)0x23);
        }

        /// <summary>
        /// Asks the device on every read; nothing is cached.
        /// </summary>
        public PDMConnectionStatus ConnectionStatus
        {
            get
            {
                return Get<PDMConnectionStatus>((ApplicationCommandFrame.SubCommand)0x23);
            }
        }

        /// <summary>
        /// Clears the manager's LastException before sending a request with no payload.
        /// </summary>
        public UInt32[] GetConnectedPDMs()
        {
            SocketManager.LastException = null;
            byte[] data;
            SocketManager.GetDeviceSocket(0).TryGetCmd((ApplicationCommandFrame.MainCommand)0x21,
                    (ApplicationCommandFrame.SubCommand)0x27,
                    null, out data, SocketManager.ResponseTimeout);
            UInt32[] indexes = null;
            if (data != null)
            {
                // The reply is split into 4-byte ids, read by BitConverter in the machine's byte
                // order. A 10-byte reply gives two ids and drops the last two bytes; when no data
                // comes back the result is null, not an empty array.
                indexes = new UInt32[data.Length / 4];
                for (int i = 0; i < indexes.Length; i++)
                {
                    indexes[i] = BitConverter.ToUInt32(data, i * 4);
                }
            }
            return indexes;
        }

        public event EventHandler<PDMConnectionEventArgs> ConnectionStart;
        public event EventHandler<PDMDisconnectionEventArgs> ConnectionStop;

        /// <summary>
        /// Fetched with sub-command 0x20 on the first read and kept for the life of the instance; a
        /// null result is fetched again on the next read.
        /// </summary>
        public Version Version
        {
            get
            {
                if (version == null)
                {
                    version = FrameHandler.Get<RadioModuleConnection, Version>(
                        SocketManager.GetDeviceSocket(0),
                        (ApplicationCommandFrame.SubCommand)0x20);
                }
                return version;
            }
        }

        public DeviceSocketManager SocketManager
        {
            get { return socketManager; }
        }
    }
}
