namespace AlertLib.RealPDM
{
    /// <summary>
    /// Asic3 is 0 and Asic4 follows implicitly as 1; inserting a member would shift that value.
    /// </summary>
    public enum AsicVersion
    {
        Asic3 = 0,       // Based on ASIC3
        Asic4            // Based on ASIC4
    }
}
