namespace Framework.Configuration
{
    /// <summary>
    /// How the program runs, and so which context its entries carry.
    /// </summary>
    public enum LoggingModeType
    {
        /// <summary>
        /// Not a service; the default.
        /// </summary>
        Client = 0,

        /// <summary>
        /// A WCF service.
        /// </summary>
        ClientService = 1,

        /// <summary>
        /// A service that receives from MSMQ queues.
        /// </summary>
        Global = 2,

        /// <summary>
        /// Both ClientService and Global.
        /// </summary>
        ClientServiceAndGlobal = 3,
    }
}
