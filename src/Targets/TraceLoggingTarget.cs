/*
 * Turns log calls into multi-line text and writes it through System.Diagnostics.Trace, choosing
 * the Trace method from the log level. Each Log overload first returns when the level is disabled,
 * so any factory delegates it receives run only for enabled levels. It then builds a header of
 * component name, level and event type, adds the message or artifacts, and passes the text to
 * WriteTrace, which gets its writer from GetTraceFunction.
 */
using Framework.Extensions;
using Framework.Logging.Providers;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Framework.Logging.Targets
{
    /// <summary>
    /// This class takes calls from the InfrastructureLogging and sends them to the Trace class.
    /// </summary>
    internal class TraceLoggingTarget : ILoggingTarget
    {
        /// <summary>
        /// Windows line break used between the header lines and as the separator for joined
        /// artifacts.
        /// </summary>
        const string Delimiter = "\r\n";

        public void Log<T>(LogLevel logLevel, T eventType, List<Artifact<ApplicationArtifactType>> contextArtifacts)
        {
            if(!logLevel.IsEnabled())
            {
                return;
            }

            // This overload has no message text, so the context artifacts follow the event type
            // line directly.
            var loggedText = LoggingSettingCache.ComponentName.AppendItems(Delimiter, "LogLevel: ", logLevel, Delimiter, "EventType: ", eventType, Delimiter, 
                contextArtifacts.ToJoinedString(Delimiter));

            this.WriteTrace(logLevel, loggedText);
        }

        public void Log<T>(LogLevel logLevel, T eventType, Func<string> constructString, Func<List<Artifact<ApplicationArtifactType>>> constructContextArtifacts)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            var artifactCollection = constructContextArtifacts().ToJoinedString(Delimiter);

            // The message sits between the header and the context artifacts, with a delimiter of
            // its own after it.
            var loggedText = LoggingSettingCache.ComponentName.AppendItems(Delimiter, "LogLevel: ", logLevel, Delimiter, "EventType: ", eventType, Delimiter, 
                constructString(), Delimiter, artifactCollection);

            this.WriteTrace(logLevel, loggedText);
        }

        public void Log<T, V>(LogLevel logLevel, T eventType, Func<Artifact<V>[]> constructArtifacts, Func<List<Artifact<ApplicationArtifactType>>> constructContextArtifacts)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            // build out the logic artifacts
            var logicArtifactCollection = constructArtifacts().ToJoinedString(Delimiter);

            // build out the context artifacts
            var contextArtifactCollection = constructContextArtifacts().ToJoinedString(Delimiter);
            
            // Each joined artifact ends with the delimiter, so the first context artifact starts
            // on a line of its own.
            var loggedText = LoggingSettingCache.ComponentName.AppendItems(Delimiter, "LogLevel: ", logLevel, Delimiter, "EventType: ", eventType, Delimiter, 
                logicArtifactCollection, contextArtifactCollection);

            this.WriteTrace(logLevel, loggedText);
        }

        internal delegate void TraceFunction(string message);

        /// <summary>
        /// All three overloads end here, so the mapping from level to Trace method lives only in
        /// GetTraceFunction.
        /// </summary>
        internal void WriteTrace(LogLevel logLevel, string loggedText)
        {
            var function = GetTraceFunction(logLevel);

            // call the Trace
            function(loggedText);
        }

        /// <summary>
        /// PubSub shares TraceInformation with Information; Debug, Unknown and any other value fall
        /// back to Trace.WriteLine, which passes no event type.
        /// </summary>
        internal static TraceFunction GetTraceFunction(LogLevel level)
        {
            switch(level)
            {
                case LogLevel.Information:
                case LogLevel.PubSub:
                    return str => Trace.TraceInformation(str);
                case LogLevel.Warning:
                    return str => Trace.TraceWarning(str);
                case LogLevel.Error:
                    return str => Trace.TraceError(str);
                default:
                    return str => Trace.WriteLine(str);
            }
        }
    }
}
