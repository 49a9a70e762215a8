using System;

namespace VelroRia
{
	/// <summary>
	/// A span of addresses [Start, Start + Size).
	/// </summary>
	public class AddressRange
	{
		public AddressRange() { }
		public AddressRange(int start, int size) { Start = start; Size = size; }

		public int Start { get; set; }
		public int Size { get; set; }

		/// <summary>True when the whole span address..address+length-1 lies inside the range.</summary>
		public bool Contains(int address, int length)
		{
			return address >= Start && address + length <= Start + Size;
		}

		/// <summary>Index of the address inside the range.</summary>
		public int ToIndex(int address)
		{
			return address - Start;
		}

		public override bool Equals(object obj)
		{
			AddressRange other = obj as AddressRange;
			return other != null && other.Start == Start && other.Size == Size;
		}

		public override int GetHashCode()
		{
			return Start ^ (Size << 16);
		}
	}

	[Flags]
	public enum SegmentAccess { Read = 1, Write = 2, ReadWrite = Read | Write }

	public delegate void RefreshTargetHandeler(object sender, RefreshTargetEventArgs e);

	public class RefreshTargetEventArgs : EventArgs
	{
		public RefreshTargetEventArgs(MemorySegment segment) { Segment = segment; }

		/// <summary>The segment whose content changed; null when the whole buffer did.</summary>
		public MemorySegment Segment { get; private set; }
	}

	public class MemoryBufferParseException : Exception
	{
		public MemoryBufferParseException(string message) : base(message) { }
	}
}
