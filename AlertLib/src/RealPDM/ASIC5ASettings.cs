/*
 * Specializes the ASIC5X settings block with ASIC5APulseChannel and adds flat, numbered properties
 * for the preamp and main-amp currents of its four pulse channels.
 */
namespace AlertLib.RealPDM
{
	public class ASIC5ASettings : ASIC5XSettings<ASIC5ASettings, ASIC5APulseChannel>
	{
		[System.ComponentModel.Category("ASIC Count")]
		public byte PreampCurr_1
		{
			// Numbering runs backwards: PreampCurr_1 is PulseChannels[3] and PreampCurr_4 is
			// PulseChannels[0], which matches the base class's CRef_n and CompCurr_n.
			get { return PulseChannels[3].PreampCurr; }
			set { PulseChannels[3].PreampCurr = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte PreampCurr_2
		{
			get { return PulseChannels[2].PreampCurr; }
			set { PulseChannels[2].PreampCurr = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte PreampCurr_3
		{
			get { return PulseChannels[1].PreampCurr; }
			set { PulseChannels[1].PreampCurr = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte PreampCurr_4
		{
			get { return PulseChannels[0].PreampCurr; }
			set { PulseChannels[0].PreampCurr = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte MainAmpCurr_1
		{
			// The same reversed mapping applies here. MainAmpCurr_1 edits channel 3's RawData and
			// MainAmpCurr_4 edits channel 0's. Each channel has its own buffer, so these
			// properties never touch one another.
			get { return PulseChannels[3].MainAmpCurrent; }
			set { PulseChannels[3].MainAmpCurrent = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte MainAmpCurr_2
		{
			get { return PulseChannels[2].MainAmpCurrent; }
			set { PulseChannels[2].MainAmpCurrent = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte MainAmpCurr_3
		{
			get { return PulseChannels[1].MainAmpCurrent; }
			set { PulseChannels[1].MainAmpCurrent = value; }
		}

		[System.ComponentModel.Category("ASIC Count")]
		public byte MainAmpCurr_4
		{
			get { return PulseChannels[0].MainAmpCurrent; }
			set { PulseChannels[0].MainAmpCurrent = value; }
		}
	}
}
