namespace Framework.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;
    using System.Text;
    using System.Transactions;
    
    using Framework.Configuration;
    using Framework.Extensions;
    using Framework.Monitoring.Client.V2;
    using Framework.ServiceBehaviors;
    using Framework.ServiceBehaviors.Adapters;
    
    /// <summary>
    /// Internal class for all logging-related actions.
    /// </summary>
    internal static class ContextManager
    {
        /// <summary>
        /// Get all of the artifacts associated with the current context.
        /// </summary>
        /// <returns>All artifacts found in the current context.</returns>
        internal static List<Artifact<ApplicationArtifactType>> GetContextualArtifacts()
        {
            // The list starts empty, so a process not running as a service gets an empty list and
            // callers add nothing from it.
            var contextArtifacts = new List<Artifact<ApplicationArtifactType>>();

            // This runs before the service check, so the component name is refreshed for client
            // processes too.
            UpdateComponentName();

            if (LoggingSettingCache.IsService)
            {
                // Message id, transaction and queue details come from the current call, so they
                // are gathered only when the settings mark this process as a service.
                AddMessageId(contextArtifacts);

                if (ConfiguredSettings.EnableTransactionLogging)
                {
                    AddTransactionProperties(contextArtifacts);
                }

                // IsMsmq is true only in the Global logging mode, so queue properties are read
                // only there.
                if (LoggingSettingCache.IsMsmq)
                {
                    AddMessageQueueProperty(contextArtifacts);
                }
            }

            return contextArtifacts;
        }

        /// <summary>
        /// Updates the component name if needed.
        /// </summary>
        internal static void UpdateComponentName()
        {
            // The name is looked up again only when NeedsUpdate reports the cached value as stale.
            if (NeedsUpdate(LoggingSettingCache.ComponentName))
            {
                LoggingSettingCache.ComponentName = Providers.ComponentNameProvider.GetComponentName();
            }
        }

        /// <summary>
        /// Determines whether the component name needs to be updated.
        /// </summary>
        /// <param name="name">The name of the component.</param>
        /// <returns>True if the component name should be updated; otherwise, false.</returns>
        internal static bool NeedsUpdate(string name)
        {
            // A null, empty or whitespace name always forces a lookup.
            if (name.IsNullOrWhiteSpace())
            {
            return true;
            }

            // If the component name already happens to exist but it then gets an endpoint, we want to retrieve a new component name
            if (OperationContextProvider.CachedEndpointUri != null && !name.EndsWith("]"))
            {
                // A name ending in ")" is also refreshed here once an endpoint is cached, because
                // only a trailing "]" skips this branch.
                return true;
            }

            // Only update if updating is needed.
            return !name.EndsWith(")")
                && !name.EndsWith("]");
        }


        /// <summary>
        /// Adds the incoming messageId.
        /// </summary>
        /// <param name="artifactsRelatedToTheEvent">The artifacts related to the event.</param>
        internal static void AddMessageId(List<Artifact<ApplicationArtifactType>> artifactsRelatedToTheEvent)
        {
            // A blank id adds nothing rather than an empty artifact.
            string messageId = OperationContextProvider.IncomingMessageId;

            if (messageId.IsNullOrWhiteSpace())
            {
            return;
            }

            artifactsRelatedToTheEvent.Add(ApplicationArtifactType.WcfMessageId.ToArtifact(messageId));
        }

        /// <summary>
        /// Adds information about the MSMQ Transport if the message came from an MSMQ Endpoint.
        /// </summary>
        /// <param name="artifactsRelatedToTheEvent">The artifacts related to the event.</param>
        internal static void AddMessageQueueProperty(List<Artifact<ApplicationArtifactType>> artifactsRelatedToTheEvent)
        {
            // This is null when the incoming message has no queue property, and then nothing is
            // added.
            MsmqMessagePropertyAdapter mqProp = OperationContextProvider.IncomingMessageProperty;

            if (mqProp == null)
            {
                return;
            }

            // The move count is halved to give the retries, so a move count of 6 is reported as 3
            // retries.
            int numberOfRetries = mqProp.MoveCount / 2;

            // The test uses the raw move count, so a move count of 1 still adds a retries artifact
            // with the value 0.
            if (mqProp.MoveCount > 0)
            {
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.NumberOfRetries.ToArtifact(numberOfRetries));
            }

            // Zero counts and missing delivery values are left out of the entry.
            if (mqProp.AbortCount > 0)
            {
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.AbortCount.ToArtifact(mqProp.AbortCount));
            }

            if (mqProp.DeliveryFailure.HasValue)
            {
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.DeliveryFailure.ToArtifact(mqProp.DeliveryFailure.Value));
            }

            if (mqProp.DeliveryStatus.HasValue)
            {
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.DeliveryStatus.ToArtifact(mqProp.DeliveryStatus.Value));
            }
        }

        /// <summary>
        /// Adds information about the active Transaction.
        /// </summary>
        /// <param name="artifactsRelatedToTheEvent">The artifacts related to the event.</param>
        internal static void AddTransactionProperties(List<Artifact<ApplicationArtifactType>> artifactsRelatedToTheEvent)
        {
            // Transaction.Current is wrapped whether or not a transaction exists; a null
            // TransactionInformation is what skips the block below.
            var transaction = new TransactionAdapter(Transaction.Current);

            Providers.TransactionInformationAdapter transactionInformation = transaction.TransactionInformation;

            // The isolation level is read before the null check, even when no artifacts end up
            // being added.
            IsolationLevel transactionIsolationLevel = transaction.IsolationLevel;

            if (transactionInformation != null)
            {
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.TransactionCreationTime.ToArtifact(transactionInformation.CreationTime));

                // Guid.Empty means the transaction was never promoted to a distributed one, so it
                // is not logged.
                if (transactionInformation.DistributedIdentifier != Guid.Empty)
                {
                    artifactsRelatedToTheEvent.Add(ApplicationArtifactType.TransactionDistributedIdentifier.ToArtifact(transactionInformation.DistributedIdentifier));
                }

                if (!transactionInformation.LocalIdentifier.IsNullOrWhiteSpace())
                {
                    artifactsRelatedToTheEvent.Add(ApplicationArtifactType.TransactionIdentifier.ToArtifact(transactionInformation.LocalIdentifier));
                }

                // Status and isolation level are always added once information exists, unlike the
                // two identifiers.
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.TransactionStatus.ToArtifact(transactionInformation.Status));
                artifactsRelatedToTheEvent.Add(ApplicationArtifactType.TransactionIsolationLevel.ToArtifact(transactionIsolationLevel));                
            }
            
        }
    }

    /// <summary>
    /// Extension methods for logging.
    /// </summary>
    public static class LoggingExtensions
    {
        /// <summary>
        /// Converts an object to an artifact.
        /// </summary>
        /// <typeparam name="T">Type of ArtifactType.</typeparam>
        /// <param name="artifactType">Artifact Type.</param>
        /// <param name="value">Value of the artifact.</param>
        /// <returns>An artifact.</returns>
        public static Artifact<T> ToArtifact<T>(this T artifactType, object value)
        {
            // The value is stored as given, including null; ToClientArtifacts later shows a null
            // value as "(null)".
            return new Artifact<T> { ArtifactType = artifactType, Value = value };
        }
    }

    /// <summary>
    /// Internal extension methods for Logging.
    /// </summary>
    internal static class InternalExtensions
    {
        /// <summary>
        /// Gets the fault event type.
        /// </summary>
        /// <param name="logLevel">The log level.</param>
        /// <returns>An application event type.</returns>
        internal static ApplicationEventType GetFaultEventType(this LogLevel logLevel)
        {
            // Only these four levels map to fault events; PubSub and any other level give Unknown.
            switch (logLevel)
            {
                case LogLevel.Debug:
                    return ApplicationEventType.DebugLevelFault;
                case LogLevel.Error:
                    return ApplicationEventType.ErrorLevelFault;
                case LogLevel.Information:
                    return ApplicationEventType.InformationLevelFault;
                case LogLevel.Warning:
                    return ApplicationEventType.WarningLevelFault;
                default:
                    return ApplicationEventType.Unknown;
            }
        }

        /// <summary>
        /// Adds the item exactly once.
        /// </summary>
        /// <typeparam name="T">The type of item you're adding.</typeparam>
        /// <param name="list">The list.</param>
        /// <param name="item">The item.</param>
        internal static void AddExactlyOnce<T>(this KeyedByTypeCollection<T> list, T item)
        {
            // KeyedByTypeCollection throws ArgumentException for a second item of the same type;
            // that case is swallowed, so the first instance is kept.
            try
            {
                list.Add(item);
            }
            catch (ArgumentException ex)
            {
                // The exception is matched on its message text, so other argument errors are still
                // rethrown.
                if (!ex.Message.Contains("This collection only supports one instance of each type"))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified log level is enabled.
        /// </summary>
        /// <param name="logLevel">The log level.</param>
        /// <returns>Whether the log level is enabled.</returns>
        internal static bool IsEnabled(this LogLevel logLevel)
        {
            // If the cache has not been loaded, load it!
            if (!LoggingSettingCache.CacheLoaded)
            {
                // Settings load on the first level check; the flag then stops later checks from
                // reloading.
                LoggingSettingCache.ReloadSettingsFromCentralConfig();
                LoggingSettingCache.CacheLoaded = true;
            }

            // Any level not listed here counts as disabled.
            switch (logLevel)
            {
                case LogLevel.Debug:
                    return LoggingSettingCache.DebugOn;
                case LogLevel.Error:
                    return LoggingSettingCache.ErrorOn;
                case LogLevel.Warning:
                    return LoggingSettingCache.WarningOn;
                case LogLevel.Information:
                    return LoggingSettingCache.InformationOn;
                case LogLevel.PubSub:
                    return LoggingSettingCache.PubSubOn;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts CorrelationTrackingArtifacts to ClientArtifacts.
        /// </summary>
        /// <typeparam name="TArtifactType">Type of ArtifactType.</typeparam>
        /// <typeparam name="TEventType">Type of EventType.</typeparam>
        /// <param name="artifacts">The correlation tracking artifacts.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <returns>A list of client artifacts..</returns>
        internal static List<ClientArtifact> ToClientArtifacts<TArtifactType, TEventType>(
            this List<Artifact<TArtifactType>> artifacts, 
            TEventType eventType)
        {
            var clientArtifacts = new List<ClientArtifact>();

            // Null entries are skipped, so the result can be shorter than the input.
            for (int i = 0; i < artifacts.Count; i++)
            {
                if (artifacts[i] != null)
                {
                    var artifact = artifacts[i];

                    // Id is the enum's numeric value passed through Convert.ToInt16, so a value
                    // outside the Int16 range throws OverflowException; Type keeps the enum name.
                    clientArtifacts.Add(
                        new ClientArtifact
                        {
                            Id = Convert.ToInt16(artifact.ArtifactType),
                            Value = string.Format("{0}", artifact.Value ?? "(null)"),
                            Type = artifact.ArtifactType.ToString()
                        });
                }
            }

            return clientArtifacts;
        }

        /// <summary>
        /// Converts to joined string.
        /// </summary>
        /// <typeparam name="V">The type of the Artifact Type.</typeparam>
        /// <param name="artifacts">The artifacts.</param>
        /// <param name="delimiter">The delimiter.</param>
        /// <returns>A string.</returns>
        internal static string ToJoinedString<V>(this IEnumerable<Artifact<V>> artifacts, string delimiter = null)
        {
            // Null artifacts are skipped; each remaining one gets its type, ": ", its value, ";"
            // and the delimiter passed to AppendItems in that order.
            var returnString = new StringBuilder();

            foreach (var artifact in artifacts)
            {
                if (artifact != null)
                {
                    returnString.Append(
                        StringExtensions.AppendItems(artifact.ArtifactType, ": ", artifact.Value, ";", delimiter));
                }
            }

            return returnString.ToString();
        }

        /// <summary>
        /// Converts a message to an artifact.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        /// <returns>An artifact representing the message.</returns>
        internal static ClientArtifact ToClientArtifact(this string message, params object[] args)
        {
            var formattedMessage = message.GetFormattedString(args);
            // The id is the numeric value of ApplicationArtifactType.Message cast to short.
            return new ClientArtifact((short)ApplicationArtifactType.Message, formattedMessage, ApplicationArtifactType.Message.ToString());
        }

        /// <summary>
        /// Converts a message to an artifact.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        /// <returns>A list of artifacts representing the message.</returns>
        internal static List<Artifact<ApplicationArtifactType>> ToArtifacts(this string message, params object[] args)
        {
            // The message is formatted right away, giving a one-item list that
            // AddContextualArtifacts may extend.
            var formattedMessage = message.GetFormattedString(args);
            return new List<Artifact<ApplicationArtifactType>> { ApplicationArtifactType.Message.ToArtifact(formattedMessage) };
        }

        internal static List<Artifact<ApplicationArtifactType>> AddContextualArtifacts(this List<Artifact<ApplicationArtifactType>> artifacts)
        {
            // The given list is changed in place and returned, so calls can be chained.
            var contextualList = ContextManager.GetContextualArtifacts();

            if (contextualList.Count > 0)
            {
                artifacts.AddRange(contextualList);
            }

            return artifacts;
        }

        /// <summary>
        /// This always gives four entries; the inner exception is stored as an object, and the
        /// stack trace is null for an exception that was never thrown.
        /// </summary>
        internal static Artifact<ApplicationArtifactType>[] ToArtifacts(this Exception ex)
        {
            Artifact<ApplicationArtifactType>[] artifacts =
            {
                ApplicationArtifactType.ExceptionMessage.ToArtifact(ex.Message),
                ApplicationArtifactType.ExceptionType.ToArtifact(ex.GetType().FullName),
                ApplicationArtifactType.StackTrace.ToArtifact(ex.StackTrace),
                ApplicationArtifactType.InnerException.ToArtifact(ex.InnerException)
            };

            return artifacts;
        }

        internal static IEnumerable<T> AddItems<T>(this IEnumerable<T> enumerable, params T[] items)
        {
            // A List argument is changed in place and returned; any other sequence is copied
            // first, so the source stays unchanged.
            var list = enumerable as List<T> ?? enumerable.ToList();
            list.AddRange(items);
            return list;
        }
    }
}
