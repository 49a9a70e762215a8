/*
 * Reads identity and settings segments from a dosimeter on demand through RealPDM.Read, with no
 * caching, so every property access queries the device again. User, Assignment and MiscSettings
 * raise ProgressChanged at 0 with a message before their read and at 100 after it; Dosimeter reads
 * without reporting progress.
 */
using VelroRia;
using AlertLib.PAL;
using AlertLib.Commands;
using AlertLib.DebugPDM;

namespace AlertLib.RealPDM
{
  public class Info : IInfo, IReportsProgress
  {
    private readonly RealPDM pdm;

    public Info(RealPDM pdm)
    {
      this.pdm = pdm;
    }

    #region IInfo Members

    public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged;

    public PDMInfo Dosimeter
    {
      get { return pdm.Read<PDMInfo>(); }
    }

    public IUserInfo User
    {
      get
      {
        if (ProgressChanged != null)
          ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(0, "Reading user info"));

        var info = pdm.Read<UserInfo>();

        if (ProgressChanged != null)
          ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(100, null));

        // The as cast returns null instead of throwing if the object read does not implement
        // IUserInfo.
        return info as IUserInfo;
      }
    }

    public IOwnerInfo Owner
    {
      get { return null; }
    }

    public IAssignmentInfo Assignment
    {
      get
      {
        if (ProgressChanged != null)
          ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(0, "Reading assignment info"));

        var info = pdm.Read<AssignmentInfo>();

        if (ProgressChanged != null)
          ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(100, null));

        return info as IAssignmentInfo;
      }
    }
    
    #endregion

    public MiscSettings MiscSettings
    {
      get
      {
        if (ProgressChanged != null)
          ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(0, "Reading misc settings"));

        var info = pdm.Read<MiscSettings>();

        if (ProgressChanged != null)
          ProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(100, null));

        return info;
      }
    }
  }
}
