namespace Framework.Configuration
{
    /// <summary>
    /// The switches of the config file's appSettings: "true" turns one on; missing means off.
    /// </summary>
    public static class ConfiguredSettings
    {
        public static bool EnableLogDebugs
        {
            get { return IsOn("EnableLogDebugs"); }
        }

        public static bool EnableLogErrors
        {
            get { return IsOn("EnableLogErrors"); }
        }

        public static bool EnableLogInformations
        {
            get { return IsOn("EnableLogInformations"); }
        }

        public static bool EnableLogWarnings
        {
            get { return IsOn("EnableLogWarnings"); }
        }

        public static bool EnableLogPubSubs
        {
            get { return IsOn("EnableLogPubSubs"); }
        }

        /// <summary>
        /// Gets a value indicating whether entries go to the monitoring store.
        /// </summary>
        public static bool EnableLoggingService
        {
            get { return IsOn("EnableLoggingService"); }
        }

        /// <summary>
        /// Gets a value indicating whether entries go to System.Diagnostics.Trace.
        /// </summary>
        public static bool EnableLoggingTrace
        {
            get { return IsOn("EnableLoggingTrace"); }
        }

        public static bool EnableTransactionLogging
        {
            get { return IsOn("EnableTransactionLogging"); }
        }

        private static bool IsOn(string key)
        {
            bool value;
            return bool.TryParse(ServiceConfiguration.GetSetting(key), out value) && value;
        }
    }
}
