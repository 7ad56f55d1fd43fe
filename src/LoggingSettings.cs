namespace Framework.Logging
{
    using System.Diagnostics;
    using System.Configuration;

    [DebuggerNonUserCode()]
    public static class LoggingSettings
    {
        /// <summary>
        /// Gets the default.
        /// </summary>
        public static ApplicationSettingsBase Default
        {
            get
            {
                // Exposes the synchronized settings instance that the generated class creates.
                return Settings.Default;
            }
        }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        public static string ComponentName
        {
            get
            {
                return Settings.Default.ComponentName;
            }

            set
            {
                // Writing through the indexer raises PropertyChanged, whose handler copies the
                // name into LoggingSettingCache.ComponentName.
                Settings.Default["ComponentName"] = value;
            }
        }
    }
}
