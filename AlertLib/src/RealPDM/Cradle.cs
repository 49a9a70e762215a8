/*
 * Watches a cradle port for a dosimeter and reports when one docks or leaves. The port-name
 * constructor opens a DeviceSocketManager link and starts a background worker, which builds the
 * dosimeter object, hooks its events and polls it in a loop until cancelled. Changes to the
 * dosimeter's State property become PDMConnected or PDMDisconnected events, and its progress is
 * forwarded as a "Communicating" progress event. Refresh and the worker loop share pollLock and
 * the PollConnection flag, so a poll does not run while Refresh swaps the dosimeter. Dispose
 * cancels the worker and closes the link.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using AlertLib.DeviceProtocol;
using AlertLib.PAL;
using VelroRia;

namespace AlertLib.RealPDM
{
  public class PDMEventArgs<T> : EventArgs where T : RealPDM
  {
    private T pdm;

    public T PDM
    {
      get { return pdm; }
      set { pdm = value; }
    }

    public PDMEventArgs()
    { }

    public PDMEventArgs(T pdm)
    {
      this.PDM = pdm;
    }
  }

  /// <summary>
  /// Watches a cradle port on a background worker, polls the dosimeter and turns its State changes
  /// into connect and disconnect events.
  /// </summary>
  public class Cradle<T> : IDisposable, IReportsProgress where T : RealPDM, new()
  {
    public delegate T CreatePDMDelegate();

    protected BackgroundWorker cradleWorker;

    private T pdm;

    private readonly object pollLock = new object();

    protected DeviceSocketManager socketManager = new DeviceSocketManager(new FtdiCradleDataLink());

    public T PDM
    {
      get
      {
        return pdm;
      }
      set
      {
        // Assigning the same instance does nothing, which avoids subscribing the handlers twice.
        if (pdm == value)
          return;
        if (pdm != null)
        {
          pdm.ProgressChanged -= pdm_ProgressChanged;
          pdm.PropertyChanged -= pdm_PropertyChanged;
        }
        // The value must not be null, because its events are subscribed right after this
        // assignment.
        pdm = value;
        pdm.ProgressChanged += pdm_ProgressChanged;
        pdm.PropertyChanged += pdm_PropertyChanged;
      }
    }

    public CreatePDMDelegate CreatePDM
    { get; set; }

    public bool IsOpen
    {
      get { return socketManager.DataLink.IsOpen; }
      set
      {
        // Setting any value toggles the port: an open port is closed and a closed one is opened,
        // whatever value was assigned.
        if (IsOpen)
        {
          if (cradleWorker != null)
            cradleWorker.CancelAsync();
          socketManager.DataLink.Close();
        }
        else
        {
          socketManager.DataLink.Open();
          // The IsBusy check matters because RunWorkerAsync throws if the worker is still running.
          if (cradleWorker != null && !cradleWorker.IsBusy)
            cradleWorker.RunWorkerAsync();
        }
      }
    }

    public string PortName
    { get; set; }

    /// <summary>
    /// Index 0 is the same socket that the worker and Refresh attach to the dosimeter.
    /// </summary>
    public DeviceSocket Socket
    { get { return socketManager.GetDeviceSocket(0u); } }

    public bool PollConnection
    { get; set; } = true;

    /// <summary>
    /// This constructor leaves cradleWorker null, so no polling ever runs and IsOpen only opens or
    /// closes the link.
    /// </summary>
    public Cradle()
    { }

    public Cradle(string portName)
    {
      PortName = portName;
      // Port names containing "COM" use the serial cradle link; other names keep the default FTDI
      // link.
      if (portName.Contains("COM")) socketManager = new DeviceSocketManager(new CradleDataLink());
      socketManager.DataLink.PortName = portName;
      socketManager.DataLink.Open();
      socketManager.ResponseTimeout = 5000;

      cradleWorker = new BackgroundWorker();
      cradleWorker.DoWork += new DoWorkEventHandler(cradleWorker_DoWork);
      cradleWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(cradleWorker_RunWorkerCompleted);
      cradleWorker.WorkerSupportsCancellation = true;
      cradleWorker.RunWorkerAsync();
    }

    public void Refresh()
    {
      // Background polling is paused while the dosimeter object is swapped, so the worker does not
      // poll a half-set-up instance.
      PollConnection = false;

      lock (pollLock)
      {
        if (pdm != null)
        {
          pdm.PropertyChanged -= pdm_PropertyChanged;
          pdm.ProgressChanged -= pdm_ProgressChanged;
        }

        pdm = (CreatePDM != null)
          ? CreatePDM()
          : new T();

        // The new instance is attached to socket 0 with 3 retries, the same setup the worker uses.
        pdm.Socket = socketManager.GetDeviceSocket(0u);
        pdm.PropertyChanged += pdm_PropertyChanged;
        pdm.ProgressChanged += pdm_ProgressChanged;
        pdm.Socket.SetRetries(3);
        // Starts a poll at once instead of waiting for the worker's next pass, which can be up to
        // 4 seconds away.
        pdm.PollConnection();

        PollConnection = true;
      }
    }

    protected void cradleWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // Only a worker that ended with an exception counts as a disconnect; cancellation or a
      // normal end raises nothing.
      if (e.Error == null) return;

      // A non-null Error means DoWork threw, for example from CreatePDM or a poll. The loop has
      // then ended and is not restarted here.
      if (PDMDisconnected != null)
        PDMDisconnected(this, new PDMEventArgs<T>(pdm));
    }

    protected void cradleWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      DeviceSocket deviceSocket = socketManager.GetDeviceSocket(0u);
      deviceSocket.SetRetries(3);

      // Each run of the worker, including a restart through IsOpen, builds a fresh dosimeter from
      // CreatePDM or from T's parameterless constructor.
      pdm = (CreatePDM != null) ? CreatePDM() : new T();
      pdm.Socket = deviceSocket;

      pdm.PropertyChanged += pdm_PropertyChanged;
      pdm.ProgressChanged += pdm_ProgressChanged;

      // CancelAsync only sets CancellationPending, so the loop sees it after the current sleep and
      // poll. A docked dosimeter can therefore delay the stop by about 4 seconds.
      while (!cradleWorker.CancellationPending)
      {
        // A docked dosimeter is polled every 4 seconds, otherwise every second.
        Thread.Sleep(((PDM.State == PDMState.InCradle) ? 4000 : 1000));
        lock (pollLock)
          if (PollConnection)
            pdm.PollConnection();
      }
    }

    private void pdm_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Other property names are ignored, and states other than InCradle and Disconnected raise
      // nothing.
      if (e.PropertyName == "State")
      {
        if (PDM.State == PDMState.InCradle)
        {
          if (PDMConnected != null)
            PDMConnected(this, new PDMEventArgs<T>(pdm));
        }
        else if (PDM.State == PDMState.Disconnected)
        {
          if (PDMDisconnected != null)
            PDMDisconnected(this, new PDMEventArgs<T>(pdm));
        }
      }
    }

    private void pdm_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      if (ProgressChanged != null)
        ProgressChanged(this, new ProgressChangedEventArgs(e.ProgressPercentage, "Communicating"));
    }

    public event ProgressChangedEventHandler ProgressChanged;

    public event EventHandler<PDMEventArgs<T>> PDMConnected;

    public event EventHandler<PDMEventArgs<T>> PDMDisconnected;

    #region IDisposable Members

    /// <summary>
    /// CancelAsync only requests a stop and does not wait for the loop to exit. Any exception from
    /// disposing the worker or closing the link is swallowed.
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (cradleWorker != null)
        {
          if (cradleWorker.IsBusy)
            cradleWorker.CancelAsync();
          cradleWorker.Dispose();
        }
        if (socketManager != null)
          socketManager.DataLink.Close();
      }
      catch { }
    }

    #endregion
  }
}
