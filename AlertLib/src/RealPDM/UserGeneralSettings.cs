/*
 * Flash-backed user settings for alarm levels, alarm type and the start and stop log thresholds,
 * tagged as members 0 to 3 of a segment. Write stores the segment and then records its CRC16 in
 * the shared PDM.VersionHandlers, which it also writes. WriteSkipCRC stores the segment alone.
 */
using VelroRia;

namespace AlertLib.RealPDM
{
    [MemSegment(typeof(ExternalFlashV1_03), 0x300)] 
    public class UserGeneralSettings : FlashSegment<UserGeneralSettings>
    {
        /// <summary>
        /// Holds ten entries by default, but the setter accepts an array of any length.
        /// </summary>
        ushort[] alarmLevels = new ushort[10];
        ushort alarmType;
        ushort logthreshold;
        ushort otherthreshold;
        [MemSegmentMember(0)]
        public ushort[] AlarmLevels { get { return alarmLevels; } set { alarmLevels = value; } }
        [MemSegmentMember(1)]
        public ushort AlarmType { get { return alarmType; } set { alarmType = value; } }
        [MemSegmentMember(2)]
        public ushort ThresholdStartLog { get { return logthreshold; } set { logthreshold = value; } }
        [MemSegmentMember(3)]
        public ushort ThresholdStopLog { get { return otherthreshold; } set { otherthreshold = value; } }

        public override void Write()
        {
            base.Write();

            // The CRC16 is read only after base.Write returns, and the version handlers are
            // written last.
            VersionHandlers versions = PDM.VersionHandlers;
            versions.UserSettingsCRC = this.CRC16;
            versions.Write();
        }

        /// <summary>
        /// Stores the segment without touching VersionHandlers.
        /// </summary>
        public void WriteSkipCRC()
        {
            base.Write();
        }
    }
}
