/*
 * Ushort codes that name where extra data comes from.
 */
namespace AlertLib.RealPDM
{ 
    public enum ExtraDataSource : ushort
    {
        BaseStation = 21314,
        AlertView = 22081
    }
}
