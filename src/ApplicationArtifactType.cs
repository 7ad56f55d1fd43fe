namespace Framework.Logging
{
    /// <summary>
    ///     Defines the kinds of artifacts that a log may contain.
    /// </summary>
    public enum ApplicationArtifactType
    {
        /// <summary>
        ///     The state is unknown or default, do not use
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Represents a free form text message
        /// </summary>
        Message = 1,

        /// <summary>
        ///     Represents an inner exception.
        /// </summary>
        InnerException = 2,

        /// <summary>
        ///     Represents the time a transaction occurred.
        /// </summary>
        TransactionCreationTime = 3,

        /// <summary>
        ///     Represents a unique id for a distributed transaction.
        /// </summary>
        TransactionDistributedIdentifier = 4,

        /// <summary>
        ///     Represents the transaction id.
        /// </summary>
        TransactionIdentifier = 5,

        /// <summary>
        ///     Represents the transaction status.
        /// </summary>
        TransactionStatus = 6,

        /// <summary>
        ///     Represents the isolation level of a transaction.
        /// </summary>
        TransactionIsolationLevel = 7,

        /// <summary>
        ///     Represents the URL of a service.
        /// </summary>
        ServiceUri = 32767,

        /// <summary>
        ///     Represents the average time an action took.
        /// </summary>
        AverageExecutionDuration = 32766,

        /// <summary>
        ///     Represents the amount of work currently being processed.
        /// </summary>
        CurrentActiveWork = 32765,

        /// <summary>
        ///     Represents a stack trace.
        /// </summary>
        StackTrace = 32764,

        /// <summary>
        ///     Represents an exception type.
        /// </summary>
        ExceptionType = 32763,

        /// <summary>
        ///     Represents an exception's message.
        /// </summary>
        ExceptionMessage = 32762,

        /// <summary>
        ///     Represents a WCF message Id.
        /// </summary>
        WcfMessageId = 32761,

        /// <summary>
        ///     Represents the number of times a message was retired.
        /// </summary>
        NumberOfRetries = 32760,

        /// <summary>
        ///     Represents the number of times a transaction was aborted.
        /// </summary>
        AbortCount = 32759,

        /// <summary>
        ///     Represents a delivery failure of a message.
        /// </summary>
        DeliveryFailure = 32758,

        /// <summary>
        ///     Represents the delivery status of a message.
        /// </summary>
        DeliveryStatus = 32757,

        /// <summary>
        ///     Represents the fault detail of a message.
        /// </summary>
        FaultDetail = 32756,
    }
}
