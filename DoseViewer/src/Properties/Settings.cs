using System.Collections.Specialized;
using System.Configuration;

namespace DoseViewer.Properties
{
    /// <summary>
    /// The user's settings: the cache files of the dosimeters loaded, newest first, the program
    /// language and the password of the dosimeter settings.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Mono writes a setting that still holds its default value as an empty value, which is
        /// what it reads at the next start: the text settings are set first so that they are
        /// written as they read.
        /// </summary>
        public override void Save()
        {
            this.UserCulture = this.UserCulture;
            this.Password = this.Password;
            base.Save();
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

        /// <summary>
        /// The MD5 of the password that locks the dosimeter settings (PasswordUtils.CalculateMD5);
        /// the default, the hash of an empty text, means that no password is set.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("d41d8cd98f00b204e9800998ecf8427e")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
    }
}
