namespace VelroRia.Controls
{
    /// <summary>The unit TimeSpanControl shows its time span in; Default counts as Minutes.</summary>
    public enum TimeInterval { Default, Seconds, Minutes, Hours, Days }
}
