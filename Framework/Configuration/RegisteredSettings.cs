namespace Framework.Configuration
{
    using System;

    /// <summary>
    /// How the program runs, from the appSettings key LoggingMode.
    /// </summary>
    public static class RegisteredSettings
    {
        /// <summary>
        /// Gets the logging mode; Client when the key is missing.
        /// </summary>
        public static LoggingModeType LoggingMode
        {
            get
            {
                LoggingModeType mode;
                return Enum.TryParse(ServiceConfiguration.GetSetting("LoggingMode"), out mode) ? mode : LoggingModeType.Client;
            }
        }
    }
}
