/*
 * User role stored as a byte; Other is 254, outside the 1–3 range.
 */
namespace AlertLib.PAL
{
    public enum Function : byte
    {
        Doctor = 1,
        Nurse = 2,
        Technician = 3,
        Other = 254
    }
}
