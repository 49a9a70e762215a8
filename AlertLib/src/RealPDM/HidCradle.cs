/*
 * Sets up a cradle that talks to dosimeters over an HID data link; the constructor configures the
 * socket manager and port name, then starts the background cradle worker right away.
 */
using AlertLib.DeviceProtocol;

namespace AlertLib.RealPDM
{
  public class HidCradle<T> : Cradle<T>
    where T : RealPDM, new()
  {
    public HidCradle()
      : this("HID")
    {
    }

    public HidCradle(string portName)
    {
      PortName = portName;
      socketManager = new DeviceSocketManager(new HidPdmDataLink());
      socketManager.ResponseTimeout = 2000;

      socketManager.DataLink.PortName = portName;
      cradleWorker = new System.ComponentModel.BackgroundWorker();
      cradleWorker.DoWork += cradleWorker_DoWork;
      cradleWorker.RunWorkerCompleted += cradleWorker_RunWorkerCompleted;
      cradleWorker.WorkerSupportsCancellation = true;
      cradleWorker.RunWorkerAsync();
    }
  }
}
