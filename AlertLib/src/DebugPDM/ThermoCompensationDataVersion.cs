/*
 * Names the two versions of thermo-compensation data, V1 and V2, numbered 0 and 1.
 */
using System.Windows.Forms;
using Janus.Windows.GridEX;

using AlertLib.RealPDM;
namespace AlertLib.DebugPDM
{
    public enum ThermoCompensationDataVersion
    {
        V1,
        V2
    }
}
