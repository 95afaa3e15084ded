using System.Configuration;

namespace IQLogger.Properties
{
    /// <summary>
    /// The program's settings; each can be changed in IQLogger.dll.config beside the program.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("100")]
        public int MaximumRecordBatchSizeToPost => (int)this[nameof(MaximumRecordBatchSizeToPost)];

        /// <summary>
        /// The hub for HubURL.Production; by default the hub stand-in on this machine.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:5080/")]
        public string ProductionHubURL => (string)this[nameof(ProductionHubURL)];

        /// <summary>
        /// Which tool Connect makes: V1 or Prototype.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("V1")]
        public string MouseVersion => (string)this[nameof(MouseVersion)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("3000")]
        public int ReadTimeout => (int)this[nameof(ReadTimeout)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("support@example.com")]
        public string SupportEmail => (string)this[nameof(SupportEmail)];
    }
}
