/*
 * Exchanges ASCII text with a device over a DeviceSocket under the AsciiDebug main command.
 * Incoming frames arrive through the socket's IncomingFrame event. They are filtered there and,
 * while TextReceived has subscribers, decoded into strings and raised as events. Outgoing strings
 * go through the inherited Set call with sub-command 0x24, and the text of the reply is returned.
 */
using System;
using System.IO;
using System.Text;

using AlertLib.DeviceProtocol;
using AlertLib.RealPDM;

namespace AlertLib.DebugPDM
{
    [MainCommand(ApplicationCommandFrame.MainCommand.AsciiDebug)]
    public class AsciiDebug : CommandBase<AsciiDebug>
    {
        /// <summary>
        /// A wrapper type that gives Set a MemSegment with a single member serialized by
        /// AsciiStringSerializer.
        /// </summary>
        [MemSegment]
        class AsciiString
        {
            string text;

            [MemSegmentMember(0, Serializer=typeof(AsciiStringSerializer))]
            public string Text { get { return text; } set { this.text = value; } }
        }

        public event EventHandler<AsciiDebugEventArgs> TextReceived;

        public AsciiDebug(DeviceSocket socket) : base(socket)
        {
            socket.IncomingFrame += new FrameEventHandler(socket_IncomingFrame);
        }

        void socket_IncomingFrame(object sender, FrameEventArgs e)
        {
            // Frames for other main commands arrive through the same socket event and are ignored
            // here.
            if (e.Frame.Main != ApplicationCommandFrame.MainCommand.AsciiDebug)
                return;
            // Only a Start frame with sequence 0 is decoded. Any other sub-command or sequence
            // number is dropped without raising the event.
            if (e.Frame.Sub == ApplicationCommandFrame.SubCommand.Start && e.Frame.Sequence == 0)
            {
                // With no subscribers, nothing is decoded.
                if (TextReceived != null)
                {
                    using (MemoryStream stream = new MemoryStream(e.Frame.data))
                    {
                        // Takes DataSize bytes from the start of data. For example, DataSize 5
                        // yields a five-character string. Encoding.ASCII turns any byte above 127
                        // into '?'.
                        byte[] bytes = new byte[e.Frame.DataSize];

                        stream.Read(bytes, 0, e.Frame.DataSize);

                        string text = Encoding.ASCII.GetString(bytes);

                        TextReceived(this, new AsciiDebugEventArgs(text));                        
                    }
                }
            }
        }

        public string SendAsciiString(string s)
        {
            return this.Set<AsciiString,AsciiString>((ApplicationCommandFrame.SubCommand)0x24, new AsciiString() { Text = s }).Text;
        }
    }

    /// <summary>
    /// Carries the decoded text of one incoming frame; the text is read-only after construction.
    /// </summary>
    public class AsciiDebugEventArgs : EventArgs
    {
        string asciiDebugString;

        public string AsciiDebugString { get { return this.asciiDebugString; } }

        public AsciiDebugEventArgs(string asciiDebugString)
        {
            this.asciiDebugString = asciiDebugString;
        }
    }
}
