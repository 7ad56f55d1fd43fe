namespace Framework.Logging
{
    /// <summary>
    /// The structured values for application events.
    /// </summary>
    public enum ApplicationEventType
    {
        /// <summary>
        /// The state CANT be unknown, currently we have no way to derive it if it is.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The event type corresponding to an attempt to log an exception.
        /// </summary>
        Exception = short.MaxValue,

        /// <summary>
        /// The event type corresponding to a debugging statement.
        /// </summary>
        Debugging = (short)LogLevel.Debug,

        /// <summary>
        /// The event type corresponding to information.
        /// </summary>
        Information = 8000,

        /// <summary>
        /// The event type corresponding to a warning.
        /// </summary>
        Warning = 16000,

        /// <summary>
        /// The event type corresponding to an Error.
        /// </summary>
        Error = 32000,

        /// <summary>
        /// The event type corresponding to thrown service faults that should only be debug (eg, validation faults).
        /// </summary>
        DebugLevelFault = 767,

        /// <summary>
        /// The event type corresponding to thrown service faults that should only be errors (eg, validation faults).
        /// </summary>
        ErrorLevelFault = 31767,

        /// <summary>
        /// The event type corresponding to thrown service faults that should only be information.
        /// </summary>
        InformationLevelFault = 8767,

        /// <summary>
        /// The event type corresponding to thrown service faults that should only be warnings (eg, validation faults).
        /// </summary>
        WarningLevelFault = 16767,

        /// <summary>
        /// The event type corresponding to receiving a message through a subscription.
        /// </summary>
        PubSubReceive = 12999,
    }
}
