/*
 * Ushort record entry types; Unknown is zero and SyncOccasion is 4.
 */
using System;

namespace AlertLib.RealPDM
{
    public enum RecordEntryTypeId : ushort
    {
        Unknown = 0,
        Version = 1,
        Text = 2,
        SyncOccasion = 4
    }
}
