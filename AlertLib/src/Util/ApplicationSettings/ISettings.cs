using System.Collections;

namespace AlertLib.Util.ApplicationSettings
{
    /// <summary>
    /// A control whose settings are kept as strings in a hashtable, under keys of its own.
    /// </summary>
    public interface ISettings
    {
        Hashtable GetSettings();
        /// <summary>
        /// Adds the settings to the table passed in and returns it.
        /// </summary>
        Hashtable GetSettings(Hashtable settings);
        void ApplySettings(Hashtable settings);
    }
}
