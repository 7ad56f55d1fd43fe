namespace Framework.Logging
{
    /// <summary>
    ///     Represents the information we want to log.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Unknown is the default value. Any level outside Information, Warning, Error and PubSub
        /// is routed like Debug by both targets.
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Use this level for Debug + General or Extraneous (Non-Critical) logging
        /// </summary>
        Debug = 1,
        /// <summary>
        ///     Use this for Information logging, the routing of a message process, or milestone events.
        /// </summary>
        Information = 2,

        /// <summary>
        ///     Use this for Warning logging, possibly about to break event (temporal, machine limitations)
        /// </summary>
        Warning = 3,

        /// <summary>
        ///     Use this for Errors, an exception or somesuch, that cannot complete the desired operation.
        /// </summary>
        Error = 4,

        /// <summary>
        ///     Add to Level if you want an operation for Publish-Subscribe
        /// </summary>
        PubSub = 5,
    }
}
