/*
 * Choices for a device log grid: the dose unit shown, µSv or nSv, and whether dose rates appear as
 * delta or unpacked HP10 values.
 */
using System.Windows.Forms;

using Janus.Windows.GridEX;

using AlertLib.RealPDM;

namespace AlertLib.Ctrls
{
    public enum DeviceLogGridDisplayUnit
    {
        µSv,
        nSv,
    }

    public enum DeviceLogGridDoseRate
    {
        DeltaHp10,
        UnpackedHp10,
    }
}
