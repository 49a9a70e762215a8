/*
 * ASIC6A pulse-channel fields packed into the one-byte base buffer with BitInt, with B fixed to
 * false.
 */
namespace AlertLib.RealPDM
{
	using AlertLib.Util;

	[MemSegment]
	public class ASIC6APulseChannel : ASIC6PulseChannel
	{

		public override bool B
		{
			get { return false; }
		}

		public byte PreampCurr
		{
			// Fields at positions 0, 2, 4, 6 and 7 with widths 2, 2, 2, 1 and 1 fill positions 0
			// to 7 with no gaps or overlap.
			get { return (byte)BitInt.Get(RawData, 0, 2); }
			set { BitInt.Set(RawData, 0, 2, value); }
		}

		public byte MainAmpCurrent
		{
			get { return (byte)BitInt.Get(RawData, 2, 2); }
			set { BitInt.Set(RawData, 2, 2, value); }
		}

		public override byte CompCurr
		{
			get { return (byte)BitInt.Get(RawData, 4, 2); }
			set { BitInt.Set(RawData, 4, 2, value); }
		}

		public byte PreampRes
		{
			get { return (byte)BitInt.Get(RawData, 6, 1); }
			set { BitInt.Set(RawData, 6, 1, value); }
		}
		public byte CountRes
		{
			get { return (byte)BitInt.Get(RawData, 7, 1); }
			set { BitInt.Set(RawData, 7, 1, value); }
		}
	}
}
