namespace Framework.ServiceBehaviors
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    using Framework.ServiceBehaviors.Adapters;

    /// <summary>
    /// Reads the current WCF operation's context.
    /// </summary>
    public static class OperationContextProvider
    {
        #region Fields

        private static Uri cachedEndpointUri;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current operation's endpoint address, kept once seen; null before any call.
        /// </summary>
        public static Uri CachedEndpointUri
        {
            get
            {
                var context = OperationContext.Current;

                if (context != null && context.EndpointDispatcher != null)
                {
                    cachedEndpointUri = context.EndpointDispatcher.EndpointAddress.Uri;
                }

                return cachedEndpointUri;
            }
        }

        /// <summary>
        /// Gets the incoming message's WS-Addressing MessageId; null without one or outside a call.
        /// </summary>
        public static string IncomingMessageId
        {
            get
            {
                var context = OperationContext.Current;

                if (context == null || context.IncomingMessageHeaders == null || context.IncomingMessageHeaders.MessageId == null)
                {
                    return null;
                }

                return context.IncomingMessageHeaders.MessageId.ToString();
            }
        }

        /// <summary>
        /// Gets the incoming message's MSMQ property; null when there is none.
        /// </summary>
        public static MsmqMessagePropertyAdapter IncomingMessageProperty
        {
            get
            {
                var context = OperationContext.Current;
                object property;

                if (context == null || !context.IncomingMessageProperties.TryGetValue(MsmqMessageProperty.Name, out property))
                {
                    return null;
                }

                return new MsmqMessagePropertyAdapter((MsmqMessageProperty)property);
            }
        }

        #endregion
    }
}
