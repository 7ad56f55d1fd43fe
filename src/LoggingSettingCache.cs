namespace Framework.Logging
{
    using Framework.Configuration;

    internal static class LoggingSettingCache
    {
        #region Constructors

        /// <summary>
        /// The handler is subscribed before the first load, so later reloads of the configuration
        /// refresh these flags.
        /// </summary>
        static LoggingSettingCache()
        {
            // Add expecting behaviors
            ServiceConfiguration.ConfigurationReloaded += ReloadSettingsFromCentralConfig;

            // Load 
            ReloadSettingsFromCentralConfig();

            // Targets are rebuilt after the first load; later reloads change the flags but not the
            // target list.
            Logger.UpdateTargets();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LoggingSettingCache"/> is cache loaded.
        /// </summary>
        internal static bool CacheLoaded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [error on].
        /// </summary>
        internal static bool ErrorOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [warning on].
        /// </summary>
        internal static bool WarningOn { get; set; }

        internal static bool PubSubOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [information on].
        /// </summary>
        internal static bool InformationOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [debug on].
        /// </summary>
        internal static bool DebugOn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LoggingSettingCache"/> is monitoring.
        /// </summary>
        internal static bool UseMonitoring { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [trace on].
        /// </summary>
        internal static bool UseTrace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is service].
        /// </summary>
        internal static bool IsService { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is MSMQ.
        /// </summary>
        internal static bool IsMsmq { get; set; }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        internal static string ComponentName { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reloads the settings from central config.
        /// </summary>
        internal static void ReloadSettingsFromCentralConfig()
        {
            // A reload updates only these values; LoggingTargets changes only when UpdateTargets
            // runs.
            DebugOn = ConfiguredSettings.EnableLogDebugs;
            ErrorOn = ConfiguredSettings.EnableLogErrors;
            InformationOn = ConfiguredSettings.EnableLogInformations;
            WarningOn = ConfiguredSettings.EnableLogWarnings;
            PubSubOn = ConfiguredSettings.EnableLogPubSubs;
            
            UseMonitoring = ConfiguredSettings.EnableLoggingService;
            UseTrace = ConfiguredSettings.EnableLoggingTrace;

            // IsService is true for three modes, and IsMsmq only for Global, which is one of them.
            IsService = RegisteredSettings.LoggingMode == LoggingModeType.ClientService
                           || RegisteredSettings.LoggingMode == LoggingModeType.Global
                           || RegisteredSettings.LoggingMode == LoggingModeType.ClientServiceAndGlobal;

            IsMsmq = RegisteredSettings.LoggingMode == LoggingModeType.Global;
        }

        #endregion
    }
} 
