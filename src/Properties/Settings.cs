using System.Configuration;

namespace BelmeNo.Properties
{
    /// <summary>
    /// The user's settings: PracticeKey is kept per user by Save().
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PracticeKey
        {
            get { return (string)this["PracticeKey"]; }
            set { this["PracticeKey"] = value; }
        }
    }
}
