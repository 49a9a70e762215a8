using System.Collections.Specialized;
using System.Configuration;

namespace DoseViewer.Properties
{
    /// <summary>
    /// The user's settings: the cache files of the dosimeters loaded, newest first, and the program
    /// language.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public StringCollection RecentDosimeters
        {
            get { return (StringCollection)this["RecentDosimeters"]; }
            set { this["RecentDosimeters"] = value; }
        }

        /// <summary>
        /// A culture name such as "en-US"; it takes effect at the next start.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("en-US")]
        public string UserCulture
        {
            get { return (string)this["UserCulture"]; }
            set { this["UserCulture"] = value; }
        }
    }
}
