using System.ComponentModel;

namespace VelroRia
{
    /// <summary>
    /// An object that reports the progress of its long operations.
    /// </summary>
    public interface IReportsProgress
    {
        event ProgressChangedEventHandler ProgressChanged;
    }
}
