namespace Framework.Logging.ServiceBehaviors
{
    using System;

    using System.ServiceModel.Description;

    using Framework.ServiceBehaviors;

    /// <summary>
    /// Attribute for logging service behaviors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class LoggingServiceBehaviorAttribute : AbstractServiceBehaviorAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingServiceBehaviorAttribute"/> class.
        /// </summary>
        public LoggingServiceBehaviorAttribute() : base()
        {   
            // A service-level attribute always rethrows, and the operation behaviors made from it
            // receive true.
            base.Rethrows = true;
        }

        /// <summary>
        /// Gets the operation behavior.
        /// </summary>
        /// <param name="rethrows">if set to <c>true</c> [rethrows].</param>
        /// <returns>An Operation behavior.</returns>
        protected override IOperationBehavior GetOperationBehavior(bool rethrows)
        {
            return new LoggingOperationBehaviorAttribute(rethrows);
        }  

        /// <summary>
        /// This reports the behavior type that GetOperationBehavior creates.
        /// </summary>
        protected override Type GetOperationBehaviorType()
        {
            return typeof(LoggingOperationBehaviorAttribute);
        }
    }
} 
