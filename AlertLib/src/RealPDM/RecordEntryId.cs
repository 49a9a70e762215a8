/*
 * Ushort ids for record entries; Invalid is zero and the others are fixed codes.
 */
namespace AlertLib.RealPDM
{
    public enum RecordEntryId : ushort
    {
        Invalid = 0,
        DosimeterId = 2,
        AlertViewVersion = 5,
        BaseStationVersion = 6,
        DosimeterCommand = 16,
        CradleSyncOccasion = 4096,
        LogHeader = 4112,
        DoseLog = 4128
    }
}
