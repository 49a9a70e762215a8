/*
 * Keeps per-user settings for the device bar list through the .NET application settings system.
 * Each property is read and written by name in the settings store and is saved in binary form. The
 * constructors only pass the owner and the settings key on to the base.
 */
using System.Configuration;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;

namespace AlertLib
{
    public class DeviceBarListPersist : ApplicationSettingsBase
    {
        public DeviceBarListPersist() { }

        /// <summary>
        /// The settings key keeps the stored values of several instances apart.
        /// </summary>
        public DeviceBarListPersist(string settingsKey) : base(settingsKey) { }

        public DeviceBarListPersist(IComponent owner) : base(owner) { }

        public DeviceBarListPersist(IComponent owner, string settingsKey) : base(owner, settingsKey) { }

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public int Min
        {
            get { return ((int)(this["Min"])); }
            set { this["Min"] = value; }
        }

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public int Max
        {
            get { return ((int)(this["Max"])); }
            set { this["Max"] = value; }
        }

        /// <summary>
        /// Binary serialization of these collections needs their element types to be serializable.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public List<DevicesBarList.StatusBarLevel> StatusBarLevels
        {
            get { return ((List<DevicesBarList.StatusBarLevel>)(this["StatusBarLevels"])); }
            set { this["StatusBarLevels"] = value; }
        }

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public int SplitterDistanceMain
        {
            get { return ((int)(this["SplitterDistanceMain"])); }
            set { this["SplitterDistanceMain"] = value; }
        }

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public Size ControlSize
        {
            get { return ((Size)(this["ControlSize"])); }
            set { this["ControlSize"] = value; }
        }

        /// <summary>
        /// BaseBindingList is used so that restored items are passed through SetItem again after
        /// loading.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public BaseBindingList<DevicesBarList.AlertLevelSettings> LevelSettings
        {
            get { return ((BaseBindingList<DevicesBarList.AlertLevelSettings>)(this["LevelSettings"])); }
            set { this["LevelSettings"] = value; }
        }
    }
}
