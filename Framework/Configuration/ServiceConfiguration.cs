namespace Framework.Configuration
{
    using System;
    using System.Configuration;

    /// <summary>
    /// Holds the appSettings of the program's config file until the next Reload.
    /// </summary>
    public static class ServiceConfiguration
    {
        #region Fields

        private static KeyValueConfigurationCollection appSettings;

        #endregion

        #region Events

        /// <summary>
        /// Raised after Reload has read the config file afresh.
        /// </summary>
        public static event Action ConfigurationReloaded;

        #endregion

        #region Methods

        /// <summary>
        /// Opens the config file afresh and raises ConfigurationReloaded.
        /// </summary>
        public static void Reload()
        {
            appSettings = Open();

            var handler = ConfigurationReloaded;

            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Gets the value of an appSettings key, or null when the key is missing.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value.</returns>
        internal static string GetSetting(string key)
        {
            // The file is opened on first use; Mono's ConfigurationManager.AppSettings never reads it again.
            var element = (appSettings ?? (appSettings = Open()))[key];
            return element == null ? null : element.Value;
        }

        private static KeyValueConfigurationCollection Open()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
        }

        #endregion
    }
}
