using System;
using System.Runtime.InteropServices;

namespace AlertLib.DeviceProtocol
{
    /// <summary>
    /// The data part of a command frame; AsBin gives its bytes, little-endian.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public abstract class ApplicationFrameData
    {
        public abstract byte[] AsBin { get; }

        /// <summary>
        /// A range's bytes followed by count bytes of data taken from data[srcIndex].
        /// </summary>
        protected static byte[] Append(byte[] range, byte[] data, int srcIndex, int count)
        {
            byte[] bin = new byte[range.Length + count];
            range.CopyTo(bin, 0);
            Array.Copy(data, srcIndex, bin, range.Length, count);
            return bin;
        }
    }

    /// <summary>
    /// An external flash range: 4-byte address, 2-byte length (the header of every flash reply).
    /// </summary>
    public class ExternalFlashRange : ApplicationFrameData
    {
        private readonly int address;
        protected readonly ushort count;

        public ExternalFlashRange(int address, ushort count)
        {
            this.address = address;
            this.count = count;
        }

        public override byte[] AsBin
        {
            get
            {
                byte[] bin = new byte[6];
                BitConverter.GetBytes(address).CopyTo(bin, 0);
                BitConverter.GetBytes(count).CopyTo(bin, 4);
                return bin;
            }
        }
    }

    /// <summary>
    /// An external flash range followed by count bytes of data taken from data[srcIndex].
    /// </summary>
    public class ExternalFlashData : ExternalFlashRange
    {
        private readonly byte[] data;
        private readonly int srcIndex;

        public ExternalFlashData(int address, ushort count, byte[] data, int srcIndex)
            : base(address, count)
        {
            this.data = data;
            this.srcIndex = srcIndex;
        }

        public override byte[] AsBin
        {
            get { return Append(base.AsBin, data, srcIndex, count); }
        }
    }

    /// <summary>
    /// An internal flash range: 2-byte address, 2-byte length; also read back from replies with
    /// ReadStruct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class InternalFlashRange : ApplicationFrameData
    {
        public ushort Address;
        public ushort Lenght;

        public InternalFlashRange() { }

        public InternalFlashRange(ushort address, ushort lenght)
        {
            Address = address;
            Lenght = lenght;
        }

        public override byte[] AsBin
        {
            get
            {
                byte[] bin = new byte[4];
                BitConverter.GetBytes(Address).CopyTo(bin, 0);
                BitConverter.GetBytes(Lenght).CopyTo(bin, 2);
                return bin;
            }
        }
    }

    /// <summary>
    /// An internal flash range followed by count bytes of data taken from data[srcIndex].
    /// </summary>
    public class InternalFlashData : InternalFlashRange
    {
        private readonly byte[] data;
        private readonly int srcIndex;

        public InternalFlashData(ushort address, ushort count, byte[] data, int srcIndex)
            : base(address, count)
        {
            this.data = data;
            this.srcIndex = srcIndex;
        }

        public override byte[] AsBin
        {
            get { return Append(base.AsBin, data, srcIndex, Lenght); }
        }
    }
}
