using Framework.Extensions;
using Framework.Logging.Providers;
using Framework.Monitoring.Client.V2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Logging.Targets
{
    /// <summary>
    /// This class takes calls from the InfrastructureLogging and sends them to the Monitoring Store.
    /// </summary>
    internal class MonitoringLoggingTarget : ILoggingTarget
    {
        public void Log<T>(LogLevel logLevel, T eventType, List<Artifact<ApplicationArtifactType>> contextArtifacts)
        {
            // The level check comes first so a disabled level costs nothing: no artifacts are
            // converted and no event is built.
            if(!logLevel.IsEnabled())
            {
                return;
            }

            // build out the artifacts
            var artifacts = contextArtifacts.ToClientArtifacts(eventType).ToArray();

            // use the event type as a part of the constructor
            short eventTypeId = Convert.ToInt16(eventType);
            // Convert.ToInt16 throws OverflowException for an event value outside the short range,
            // so event types must fit in 16 bits; ApplicationEventType keeps every value at or
            // below short.MaxValue.
            var eventTypeName = eventType.ToString();

            var clientEvent = new ClientEvent
            {
                ServiceName = LoggingSettingCache.ComponentName,
                EventType = eventTypeName,
                EventTypeId = eventTypeId,
                Artifacts = artifacts
            };

            this.WriteToMonitoringStore(logLevel, clientEvent);
        }

        public void Log<T>(LogLevel logLevel, T eventType, Func<string> constructString, Func<List<Artifact<ApplicationArtifactType>>> constructContextArtifacts)
        {
            // Checking the level before calling the factories means callers pay for building the
            // message and context only when the level is enabled.
            if (!logLevel.IsEnabled())
            {
                return;
            }

            // build out the log message artifact
            var logMessageArtifact = constructString().ToClientArtifact();

            // build out contextArtifacts
            var contextArtifacts = constructContextArtifacts().ToClientArtifacts(eventType);

            // append the list; the message artifact is placed ahead of the context artifacts
            var artifacts = logMessageArtifact.AppendList(contextArtifacts).ToArray();

            // use the event type as a part of the constructor
            short eventTypeId = Convert.ToInt16(eventType);
            var eventTypeName = eventType.ToString();

            var clientEvent = new ClientEvent
            {
                ServiceName = LoggingSettingCache.ComponentName,
                EventType = eventTypeName,
                EventTypeId = eventTypeId,
                Artifacts = artifacts
            };

            this.WriteToMonitoringStore(logLevel, clientEvent);
        }

        /// <summary>
        /// The logic artifacts come first, then the context artifacts; both are converted against
        /// the same event type.
        /// </summary>
        public void Log<T, V>(LogLevel logLevel, T eventType, Func<Artifact<V>[]> constructArtifacts, Func<List<Artifact<ApplicationArtifactType>>> constructContextArtifacts)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            // build out the logic artifacts
            var logicArtifacts = constructArtifacts().ToList().ToClientArtifacts(eventType);

            // build out contextArtifacts
            var contextArtifacts = constructContextArtifacts().ToClientArtifacts(eventType);

            // append the list
            var artifacts = logicArtifacts.AppendList(contextArtifacts).ToArray();

            // use the event type as a part of the constructor
            short eventTypeId = Convert.ToInt16(eventType);
            var eventTypeName = eventType.ToString();

            var clientEvent = new ClientEvent
            {
                ServiceName = LoggingSettingCache.ComponentName,
                EventType = eventTypeName,
                EventTypeId = eventTypeId,
                Artifacts = artifacts
            };

            this.WriteToMonitoringStore(logLevel, clientEvent);
        }

        internal void WriteToMonitoringStore(LogLevel logLevel, ClientEvent clientEvent)
        {
            var function = GetMonitoringFunction(logLevel);

            // call the monitor 
            function(clientEvent);
        }

        internal delegate void MonitoringFunction(ClientEvent clientEvent);

        /// <summary>
        /// Unknown, Debug and any undefined level fall to the default case and go to MonitorDebug.
        /// </summary>
        internal static MonitoringFunction GetMonitoringFunction(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Information:
                    return MonitoringClient.MonitorInformation;
                case LogLevel.Error:
                    return MonitoringClient.MonitorError;
                case LogLevel.Warning:
                    return MonitoringClient.MonitorWarning;
                // PubSub has its own monitoring channel here, while the trace target treats it as
                // information.
                case LogLevel.PubSub:
                    return MonitoringClient.MonitorPubSub;
                default:
                    return MonitoringClient.MonitorDebug;
            }
        }
    }
}
