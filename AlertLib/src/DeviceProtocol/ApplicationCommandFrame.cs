/*
 * Builds, parses and serializes command frames laid out as a type byte, four address bytes only
 * when the type is RemoteFrame, a main byte, a sub byte and then the payload. The sub byte packs
 * the sub command in bits 0-5, the operation in bit 6 and the sequence in bit 7, and each property
 * masks only its own bits. Sizes are kept as either a frame size or a data size, and the other is
 * derived through a header overhead of 3 or 7 bytes. The fixed 256-byte data array is shared by
 * the indexer, the struct helpers, CRC and AsBytes.
 */
namespace AlertLib.DeviceProtocol
{
using System;
using System.Runtime.InteropServices;

    // Public Enums - FrameType, FrameOperation, FrameSequence, MainCommand, SubCommand
    // Public Methodes - Operation members, sequence members etc. Framebuilding.
    // --------------------------------------------------------------------
    // OPERATION=BIT of the 7, SEQUENCE=BIT of the 8
    // Request = bit.7=0
    // Response = bit.7=1
    // --------------------------------------------------------------------

    public partial class ApplicationCommandFrame
    {
        private const int mainmask = 0xff;
        /// <summary>
        /// Masks for the sub byte: 0x3f keeps the sub command, 0x40 is the Get bit and 0x80 the
        /// Response bit; typemask keeps the low 4 bits of the type byte.
        /// </summary>
        private const int submask = 0x3f;
        private const int operationmask = 0x40;
        private const int sequencemask = 0x80;
        private const int typemask = 0x0f;

        /// <summary>
        /// These values are the literal low bits of the type byte; only RemoteFrame makes an
        /// address follow.
        /// </summary>
        public enum FrameType { LocalFrame = 7, RemoteFrame = 10 }
        public enum FrameOperation { Set = 0, Get = operationmask }
        public enum FrameSequence { Request = 0, Response = sequencemask }

        public FrameDirection TRx;
        public TransferStatus txstatus;

        private uint address = 0;
        private int type = (int)FrameType.LocalFrame;
        /// <summary>
        /// -1 means unset for both sizes; at most one of them is normally set, and the other is
        /// derived from it.
        /// </summary>
        private int framesize = -1;
        private int datasize = -1;
        private int main = 0;
        private int sub = 0;
        public byte[] data = new byte[256];

        public ApplicationCommandFrame() { }
        public ApplicationCommandFrame(byte[] buffer) { FromBytes(buffer, 0, buffer.Length); }
        public ApplicationCommandFrame(byte[] buffer, int offset, int count) { FromBytes(buffer, offset, count); }
        public ApplicationCommandFrame(FrameOperation op, MainCommand main, SubCommand sub) : this(true, op, main, sub, null) { }
        public ApplicationCommandFrame(FrameOperation op, MainCommand main, SubCommand sub, ApplicationFrameData data) : this(true, op, main, sub, data.AsBin) { }
        public ApplicationCommandFrame(FrameOperation op, MainCommand main, SubCommand sub, byte[] data) : this(true, op, main, sub, data) { }
        /// <summary>
        /// The bool only gives this overload a distinct signature. Address 0 forces a local frame,
        /// and framesize stays -1, so FrameSize is derived from DataSize. A payload longer than 256
        /// bytes makes CopyTo throw.
        /// </summary>
        private ApplicationCommandFrame(bool baseconstructor, FrameOperation op, MainCommand main, SubCommand sub, byte[] data)
        {
            this.DataSize = (data != null) ? data.Length : 0;
            this.Address = 0U; // The non-zero version is the exception!
            this.Main = main;
            this.Sub = sub;
            this.Operation = op;
            this.Sequence = FrameSequence.Request;
            if (data != null && data.Length > 0) data.CopyTo(this.data, 0);
        }

        /// <summary>
        /// Header overhead: type, main and sub make 3 bytes, and a remote frame adds 4 address
        /// bytes, giving 7.
        /// </summary>
        private int framedatasizedif { get { return this.IsRemoteFrame ? 7 : 3; } }
        /// <summary>
        /// An explicit framesize wins; otherwise it is datasize plus the overhead. For example,
        /// DataSize 5 gives 8 locally and 12 remotely, so changing Address after setting only
        /// DataSize changes this value.
        /// </summary>
        public int FrameSize // Minimal 4 bytes
        {
            get
            {
                if (framesize >= 0)
                    return framesize;
                else if (datasize >= 0)
                    return datasize + framedatasizedif;
                else
                    return 0;
            }
            set
            {
                // Throws only once both sizes are already set, so a cleared frame accepts one of
                // each before locking.
                if (framesize >= 0 && datasize >= 0) throw new ArgumentException("length can not be set, when datasize is defined");
                framesize = value;
            }
        }
        /// <summary>
        /// Derived as framesize minus overhead when only the frame size is known, e.g. a 12-byte
        /// remote frame holds 5 data bytes.
        /// </summary>
        public int DataSize // 0-252 bytes
        {
            get
            {
                if (datasize >= 0)
                    return datasize;
                else if (framesize >= 0)
                    return framesize - framedatasizedif;
                else
                    return 0;
            }
            set
            {
                if (framesize >= 0 && datasize >= 0) throw new ArgumentException("datasize can not be set, when length is defined");
                datasize = value;
            }
        }

        public int BinSize { get { return this.FrameSize; } }

        /// <summary>
        /// Compares only the low 6 bits of sub, so the operation and sequence bits do not affect
        /// the match.
        /// </summary>
        public bool IsCommand(MainCommand maincommand, SubCommand subcommand){ return (this.Main == maincommand && this.Sub == subcommand); }
        public bool IsRemoteFrame{ get { return (this.Type == FrameType.RemoteFrame); } }
        /// <summary>
        /// True when bit 7 is clear, which is the same condition as Sequence being Request.
        /// </summary>
        public bool IsEventFrame{ get { return ((this.sub & sequencemask) == 0); } }
        /// <summary>
        /// Reads the first payload byte and does not check DataSize.
        /// </summary>
        public bool IsOk{ get { return this[0] == 1; } }
        /// <summary>
        /// The setter replaces only the low 4 bits and keeps any higher bits of the stored type
        /// byte.
        /// </summary>
        public FrameType Type{ get { return (FrameType)(this.type & typemask); } set { this.type = ((int)value & typemask) | (this.type & ~typemask); } }
        public FrameOperation Operation{ get { return (FrameOperation)(this.sub & operationmask); } set { this.sub = (value == FrameOperation.Get) ? this.sub | operationmask : this.sub & ~operationmask; } }
        public FrameSequence Sequence{ get { return (FrameSequence)(this.sub & sequencemask); } set
            { this.sub = (value == FrameSequence.Response) ? this.sub | sequencemask : this.sub & ~sequencemask; } }
        /// <summary>
        /// Setting the address also switches Type, with 0 giving LocalFrame. FromBytes writes the
        /// fields directly, so a parsed remote frame keeps its type even when its address is 0.
        /// </summary>
        public uint Address { get { return this.address; } set { this.address = value; this.Type=(value == 0) ? FrameType.LocalFrame : FrameType.RemoteFrame; } }
        /// MainCommand - 1 byte
        public MainCommand Main { get { return (MainCommand)(byte)this.main; } set { this.main = (byte)value; } }
        public SubCommand Sub { get { return (SubCommand)(byte)(this.sub & submask); } set { this.sub = ((byte)value & submask) | (this.sub & ~submask); } }
        /// <summary>
        /// Indexes the whole 256-byte array, not just the first DataSize bytes.
        /// </summary>
        public byte this[int dataindex] { get { return this.data[dataindex]; } set { this.data[dataindex] = value; } }

        /// <summary>
        /// A cleared frame, or one left cleared by a rejected FromBytes, has Main and Sub of 0 and
        /// is therefore not valid; Sub counts only bits 0-5.
        /// </summary>
        public bool Valid // Framedata is optional
        {
            get
            {
                bool vok = true;
                if (vok) vok &= this.FrameSize >= 0;
                if (vok) vok &= (byte)this.Main > 0;
                if (vok) vok &= (byte)this.Sub > 0;
                return vok;
            }
        }

        /// <summary>
        /// Sums the full type byte, the four address bytes of a remote frame, main, the full sub
        /// byte and DataSize payload bytes, then keeps 16 bits. For example, type 7, main 0x40 and
        /// sub 0x61 with no data give 7+64+97=168.
        /// </summary>
        public int CRC
        {
            get
            {
                int crc = 0;
                crc += this.type;
                if (this.IsRemoteFrame) for (int n = 0; n < 32; n += 8) crc += (byte)((this.Address >> n) & 0xFF);
                crc += this.main;
                crc += this.sub;
                for (int n = 0; n < this.DataSize; n++) crc += this.data[n];
                return crc & 0xFFFF;
            }
        }

        public void Clear()
        {
            this.address = 0;
            this.type = (int)FrameType.LocalFrame;
            this.framesize = -1;
            this.datasize = -1;
            this.main = 0;
            this.sub = 0;
            Array.Clear(this.data, 0, this.data.Length);
        }

        /// <summary>
        /// Clears first, so input outside 4-255 bytes, or a count that exceeds the buffer, leaves
        /// an empty invalid frame. A remote frame shorter than 7 bytes gives a negative DataSize,
        /// and Array.Copy then throws. For example, bytes 07 40 61 01 parse as local, main 0x40,
        /// Get, sub 0x21, with one data byte.
        /// </summary>
        public void FromBytes(byte[] buffer, int offset, int count)
        {
            this.Clear();
            if (count > 3 && count < 256 && buffer.Length >= offset + count) // Minimal frame is 4 bytes
            {
                int s = offset; // s=source index
                // Only framesize is set, so DataSize becomes count minus the overhead once the
                // type is known.
                this.FrameSize = count;
                this.type = buffer[s++];
                if (this.IsRemoteFrame)
                {
                    // The address is read in the machine's byte order, matching
                    // BitConverter.GetBytes in AsBytes.
                    this.address = BitConverter.ToUInt32(buffer, s);
                    s += 4;
                }
                this.main = buffer[s++];
                this.sub = buffer[s++];
                Array.Copy(buffer, s, this.data, 0, this.DataSize);
            }
        }

        /// <summary>
        /// Mirrors FromBytes: the array is BinSize long and receives the full type and sub bytes,
        /// the address only for a remote type, and DataSize payload bytes.
        /// </summary>
        public byte[] AsBytes
        {
            get
            {
                int o = 0;
                byte[] buffer = new byte[this.BinSize];
                buffer[o++] = (byte)this.type;
                if (this.Type == FrameType.RemoteFrame) { BitConverter.GetBytes(this.address).CopyTo(buffer, o); o += 4; }
                buffer[o++] = (byte)this.main;
                buffer[o++] = (byte)this.sub;
                Array.Copy(this.data, 0, buffer, o, this.DataSize);
                return buffer;
            }
        }

        /// <summary>
        /// Pins the data array so its address is stable while the struct is marshalled to its
        /// start; DataSize is not changed here.
        /// </summary>
        public void WriteStruct(object item) // Put the data into data array as struct
        {
            GCHandle ha = GCHandle.Alloc(this.data, GCHandleType.Pinned);
            Marshal.StructureToPtr(item, ha.AddrOfPinnedObject(), false);
            ha.Free();
        }

        /// <summary>
        /// Same as above, but writes at payload offset index.
        /// </summary>
        public void WriteStruct(object item, int index) // Put the data into data array as struct
        {
            GCHandle ha = GCHandle.Alloc(this.data, GCHandleType.Pinned);
            Marshal.StructureToPtr(item, Marshal.UnsafeAddrOfPinnedArrayElement(this.data, index), false);
            ha.Free();
        }

        /// <summary>
        /// Marshals T from the start of the payload under T's own layout rules, whatever DataSize
        /// says.
        /// </summary>
        public T ReadStruct<T>() // Assume the data array is a packed type T and retrieve it
        {
            GCHandle ha = GCHandle.Alloc(this.data, GCHandleType.Pinned);
            T item = (T)Marshal.PtrToStructure(ha.AddrOfPinnedObject(), typeof(T));
            ha.Free();
            return item;
        }

        /// <summary>
        /// Same as above, but reads from payload offset index.
        /// </summary>
        public T ReadStruct<T>(int index) // Assume the data array is a packed type T and retrieve it
        {
            GCHandle ha = GCHandle.Alloc(this.data, GCHandleType.Pinned);
            T item = (T)Marshal.PtrToStructure(Marshal.UnsafeAddrOfPinnedArrayElement(this.data, index), typeof(T));
            ha.Free();
            return item;
        }
    }
}
