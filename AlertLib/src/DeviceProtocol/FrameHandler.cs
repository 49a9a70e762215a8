/*
 * Static helpers that turn a command class's MainCommandAttribute, a sub command and an optional
 * typed payload into one exchange over a DeviceSocket. The payload is serialized with
 * SegmentSerializer. Get and the bool-returning Set go through TryGetCmd and TrySetCmd, while the
 * Set overloads that return RX build an ApplicationCommandFrame, wait for the reply with
 * TryDuplexIO and decode its data as RX. Each exchange first clears socket.LastException and
 * afterwards rethrows whatever the socket recorded, so callers see socket failures as exceptions
 * even when a result came back.
 */
using System;
using System.IO;

namespace AlertLib.DeviceProtocol
{
    public static class FrameHandler
    {
        /// <summary>
        /// Sends a Get with no payload by passing a null byte? as TX. A null socket yields
        /// default(RX) without contacting a device.
        /// </summary>
        public static RX Get<FRM, RX>(DeviceSocket socket, ApplicationCommandFrame.SubCommand subCommand)
            where RX : new()
        {
            return socket == null ? default(RX) : Get<FRM, byte?, RX>(socket, subCommand, null);
        }

        public static RX Get<FRM, TX, RX>(DeviceSocket socket, ApplicationCommandFrame.SubCommand subCommand, TX txValue)
            where TX : new()
            where RX : new()
        {
            if (socket == null) return default(RX);

            var mainAttributeType = typeof(FRM);
            // Attribute lookup includes inherited attributes and takes the first match. Each
            // overload that talks to the socket repeats it and throws ArgumentException when the
            // frame type lacks one.
            object[] mainAttributes = mainAttributeType.GetCustomAttributes(typeof(MainCommandAttribute), true);

            if (mainAttributes.Length == 0)
                throw new ArgumentException(string.Format("The frame type \"{0}\" doesn't have a MainCommandAttribute", mainAttributeType));

            var mainAttribute = mainAttributes[0] as MainCommandAttribute;

            // Cleared before the exchange so that only an exception recorded by the socket during
            // this call is rethrown below.
            socket.LastException = null;

            byte[] rxBytes;

            // byte? is the no-payload marker. When TX is byte?, nothing is serialized and a null
            // payload is sent, so an actual byte? value cannot be transmitted through this path.
            if (typeof(TX) != typeof(byte?))
            {
                using (var ms = new MemoryStream())
                {
                    SegmentSerializer.Serialize(txValue, ms);
                    socket.TryGetCmd(mainAttribute.MainCommand, subCommand, ms.ToArray(), out rxBytes, socket.ResponseTimeout);
                }
            }
            else
            {
                socket.TryGetCmd(mainAttribute.MainCommand, subCommand, null, out rxBytes, socket.ResponseTimeout);
            }

            var result = default(RX);

            // When TryGetCmd produced no bytes, the result stays default(RX). A recorded socket
            // exception still wins over whatever was decoded.
            if (rxBytes != null)
                using (var ms = new MemoryStream(rxBytes))
                {
                    result = SegmentSerializer.Deserialize<RX>(ms);
                }

            if (socket.LastException != null)
                throw socket.LastException;

            return result;
        }

        /// <summary>
        /// Set with no payload. The bool is TrySetCmd's result, unless the socket recorded an
        /// exception, which is thrown instead.
        /// </summary>
        public static bool Set<FRM>(DeviceSocket socket, ApplicationCommandFrame.SubCommand subCommand)
        {
            return Set<FRM, byte?>(socket, subCommand, null);
        }

        public static bool Set<FRM, TX>(DeviceSocket socket, ApplicationCommandFrame.SubCommand subCommand, TX txValue)
            where TX : new()
        {
            var mainAttributeType = typeof(FRM);
            object[] mainAttributes = mainAttributeType.GetCustomAttributes(typeof(MainCommandAttribute), true);

            if (mainAttributes.Length == 0)
                throw new ArgumentException(string.Format("The frame type \"{0}\" doesn't have a MainCommandAttribute", mainAttributeType));

            var mainAttribute = mainAttributes[0] as MainCommandAttribute;

            socket.LastException = null;

            bool result;

            if (typeof(TX) != typeof(byte?))
            {
                using (var ms = new MemoryStream())
                {
                    SegmentSerializer.Serialize(txValue, ms);
                    result = socket.TrySetCmd(mainAttribute.MainCommand, subCommand, ms.ToArray(), socket.ResponseTimeout);
                }
            }
            else
            {
                result = socket.TrySetCmd(mainAttribute.MainCommand, subCommand, null, socket.ResponseTimeout);
            }

            if (socket.LastException != null)
                throw socket.LastException;

            return result;
        }

        /// <summary>
        /// Sends a Set frame with no data through TryDuplexIO and decodes the reply's data as RX. A
        /// null reply is reported as a timeout. A reply whose main or sub command differs from the
        /// request is rejected before decoding.
        /// </summary>
        public static RX Set<FRM, RX>(DeviceSocket socket, ApplicationCommandFrame.SubCommand subCommand)
            where RX : new()
        {
            var mainAttributeType = typeof(FRM);
            object[] mainAttributes = mainAttributeType.GetCustomAttributes(typeof(MainCommandAttribute), true);

            if (mainAttributes.Length == 0)
                throw new ArgumentException(string.Format("The frame type \"{0}\" doesn't have a MainCommandAttribute", mainAttributeType));

            var mainAttribute = mainAttributes[0] as MainCommandAttribute;

            socket.LastException = null;

            var ackframe = socket.TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Set, mainAttribute.MainCommand, subCommand), socket.ResponseTimeout);

            if (ackframe == null)
                throw new DeviceProtocolException(string.Format("Time out when asking for main: {0} sub: {1}.", mainAttribute.MainCommand, subCommand));

            if (ackframe.Main != mainAttribute.MainCommand || ackframe.Sub != subCommand)
                throw new DeviceProtocolException("Problem communicating with device, responded with wrong frame");

            if (socket.LastException != null)
                throw socket.LastException;

            return SegmentSerializer.Deserialize<RX>(new MemoryStream(ackframe.data));
        }

        public static RX Set<FRM, TX, RX>(DeviceSocket socket, ApplicationCommandFrame.SubCommand subCommand, TX txValue)
            where TX : new()
            where RX : new()
        {
            var mainAttributeType = typeof(FRM);
            object[] mainAttributes = mainAttributeType.GetCustomAttributes(typeof(MainCommandAttribute), true);

            if (mainAttributes.Length == 0)
                throw new ArgumentException(string.Format("The frame type \"{0}\" doesn't have a MainCommandAttribute", mainAttributeType));

            var mainAttribute = mainAttributes[0] as MainCommandAttribute;

            socket.LastException = null;

            RX result;

            if (typeof(TX) != typeof(byte?))
            {
                using (var ms = new MemoryStream())
                {
                    SegmentSerializer.Serialize(txValue, ms);
                    // Copies exactly ms.Length bytes out of the stream's internal buffer, which
                    // can be larger than what was written, so no unused capacity is sent.
                    byte[] txbytes = new byte[ms.Length];

                    Array.Copy(ms.GetBuffer(), txbytes, ms.Length);

                    var ackframe = socket.TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Set, mainAttribute.MainCommand, subCommand, txbytes), socket.ResponseTimeout);

                    if (ackframe == null)
                        throw new DeviceProtocolException(string.Format("Time out when asking for Main: {0} (0x{1:X2}) Sub: {2} (0x{3:X2}).", mainAttribute.MainCommand, (byte)mainAttribute.MainCommand, subCommand, (byte)subCommand));

                    result = SegmentSerializer.Deserialize<RX>(new MemoryStream(ackframe.data));
                }
            }
            else
            {
                var ackframe = socket.TryDuplexIO(new ApplicationCommandFrame(ApplicationCommandFrame.FrameOperation.Set, mainAttribute.MainCommand, subCommand), socket.ResponseTimeout);

                if (ackframe == null)
                    throw new DeviceProtocolException(string.Format("Time out when asking for main: {0} sub: {1}.", mainAttribute.MainCommand, subCommand));

                result = SegmentSerializer.Deserialize<RX>(new MemoryStream(ackframe.data));
            }

            // A socket exception recorded during the exchange overrides the decoded result.
            if (socket.LastException != null)
                throw socket.LastException;

            return result;
        }
    }
}
