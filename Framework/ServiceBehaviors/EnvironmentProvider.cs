namespace Framework.ServiceBehaviors
{
    using System;

    /// <summary>
    /// Names this machine and program.
    /// </summary>
    public static class EnvironmentProvider
    {
        #region Fields

        // Under Mono the process is "mono", so the program's name comes from the app domain.
        private static readonly string ProcessName = AppDomain.CurrentDomain.FriendlyName;

        private static readonly string ExecutingProcess = string.Format("{0}({1})", Environment.MachineName, ProcessName);

        #endregion

        #region Properties

        /// <summary>
        /// Gets the program's file name, such as Example.exe.
        /// </summary>
        public static string CachedProcessName
        {
            get { return ProcessName; }
        }

        /// <summary>
        /// Gets the machine and program, such as web01(Example.exe).
        /// </summary>
        public static string CachedExecutingProcess
        {
            get { return ExecutingProcess; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives the address with this machine's name as its host; a relative address stays as it is.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>The machine's address, or null for null.</returns>
        public static Uri ToMachineUri(Uri address)
        {
            if (address == null || !address.IsAbsoluteUri)
            {
                return address;
            }

            return new UriBuilder(address) { Host = Environment.MachineName }.Uri;
        }

        #endregion
    }
}
