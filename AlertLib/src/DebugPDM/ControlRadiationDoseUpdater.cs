/*
 * Debug-side enums: per-channel enable flags, the radio frequency band and the log mode.
 */
namespace AlertLib.DebugPDM
{
    /// <summary>
    /// Bits 0 to 3 enable counts and bits 4 to 7 enable current for channels 1 to 4. The Editor
    /// attribute lets a property grid edit the combination through VelroRia.FlagsEnumTypeEditor.
    /// </summary>
    [System.ComponentModel.Editor(typeof(VelroRia.FlagsEnumTypeEditor),
                           typeof(System.Drawing.Design.UITypeEditor))]
    [System.Flags]
    public enum ChannelEnable : byte
    {
        None     = 0,
        Counts1  = (1 << 0),
        Counts2  = (1 << 1),
        Counts3  = (1 << 2),
        Counts4  = (1 << 3),
        Current1 = (1 << 4),
        Current2 = (1 << 5),
        Current3 = (1 << 6),
        Current4 = (1 << 7),
    }

    public enum RadioFrequency : byte
    {
        [System.ComponentModel.Description("EU")]
        F868_3 = 0,
        [System.ComponentModel.Description("US")]
        F918_3 = 1,
        [System.ComponentModel.Description("Japan")]
        F927_9 = 2,
        /// <summary>
        /// 255 marks a band that is not initialized, outside the defined values 0 to 2.
        /// </summary>
        [System.ComponentModel.Description("Not initialized")]
        NotInitialized = 255,
    }

    public enum LogMode : byte
    {
        None = 0,
        C1 = 1,
        C2 = 2, 
        C3 = 3,
        C4 = 4,
        CountSum = 5,
        HP10_1b = 6
    }
}
