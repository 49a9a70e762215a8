/*
 * Exposes a dosimeter's dose data through IDose, reading from the RealPDM given at construction.
 * Current asks the radio module connection for the live Hp10 dose under the device lock, wraps it
 * in a one-item collection, and raises progress 0 and 100 around the read. Logs builds one DoseLog
 * per log header. When caching is on and the record holds headers, both the headers and the
 * Hp10DeltaSecond payload come from the cached dosimeter record; otherwise the headers are read
 * from the device.
 */
using System;
using System.Linq;
using VelroRia;
using AlertLib.PAL;
using AlertLib.Commands;

namespace AlertLib.RealPDM
{
  public class Dose : IDose, IReportsProgress
  {
    private readonly RealPDM pdm;

    public Dose(RealPDM pdm)
    {
      this.pdm = pdm;
    }

    #region IDose Members

    public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged;

    public ICurrentDoseCollection Current
    {
      get
      {
        // Holding pdm.LockObject keeps this socket exchange from overlapping with other code that
        // takes the same lock.
        lock (pdm.LockObject)
        {
          ICurrentDoseCollection doseValues = new ICurrentDoseCollection();

          if (ProgressChanged != null)
            ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(0, "Reading current HP(10)"));

          RadioModuleConnection connection = new RadioModuleConnection(pdm.Socket) { PDM = pdm };
          var dose = new CurrentDose()
          {
            Type = RadiationType.Hp10,
            Value = connection.ConnectionStatus.Hp10Dose
          };


          doseValues.Add(dose);

          if (ProgressChanged != null)
            ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(100, null));

          return doseValues;
        }
      }
    }

    public IDoseLogCollection Logs
    {
      get
      {
        IDoseLogCollection doseLogs = new IDoseLogCollection();

        LogHeader[] headers = null;

        // The record is only synchronized when the headers parameter is changed,
        // so read from the record only if the header is up to date with the dosimeter memory.
        if (pdm.EnableCache && pdm.Record.Header.LogHeaders.Length != 0)
          headers = pdm.Record.Header.LogHeaders;
        else headers = LogHeaders;

        foreach (LogHeader header in headers)
        {
          DoseLog doseLog = new DoseLog(pdm, header);

          // Only the per-second Hp10 log gets its payload preloaded from the record; other logs
          // keep a null segment, so their Samples getter reads external flash the first time it is
          // used.
          if (pdm.EnableCache &&
            header.LogType == LogType.Hp10DeltaSecond &&
            pdm.Record.Header.LogHeaders.Length != 0)
            doseLog.MemorySegment = pdm.Record.Header.RecordEntries.GetDoseLog(header.LogType).MemorySegment;

          doseLogs.Add(doseLog);
        }

        return doseLogs;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Reads the LogHeaders segment from the device on every access, with no caching.
    /// </summary>
    public LogHeader[] LogHeaders
    {
      get
      {
        LogHeaders logHeaders = pdm.Read<LogHeaders>();
        return logHeaders.Headers;
      }
    }

    private void hpxLog_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
      if (ProgressChanged != null)
        ProgressChanged(sender, e);
    }

    #endregion
  }
}
