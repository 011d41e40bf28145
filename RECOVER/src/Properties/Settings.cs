using System.Configuration;

namespace RECOVER.Properties
{
    /// <summary> The user's settings, kept between runs </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary> Name of the language chosen last </summary>
        [UserScopedSetting]
        [DefaultSettingValue("English")]
        public string LastLanguageUsed
        {
            get { return (string)this["LastLanguageUsed"]; }
            set { this["LastLanguageUsed"] = value; }
        }
    }
}
