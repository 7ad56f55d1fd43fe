/*
 * Static front end that fans log calls out to a set of targets. The static constructor creates the
 * target collection, and UpdateTargets refills it from the monitoring and trace flags in
 * LoggingSettingCache. Every logging method first asks IsEnabled whether its level is on. It then
 * calls Log on each target with its own artifacts: a formatted Message artifact plus context from
 * ContextManager, or delegates that the target invokes itself. LoggerLock guards only
 * UpdateTargets; the logging methods read LoggingTargets without taking it.
 */
namespace Framework.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Framework.Logging.Providers;
    using Framework.Logging.Targets;

    public static class Logger
    {
        #region Delegates

        /// <summary>
        /// Used by LogFault to turn the typed detail of a FaultException into the text of the
        /// FaultDetail artifact.
        /// </summary>
        public delegate string ToDisplayString<in T>(T item);

        #endregion

        #region Fields

        /// <summary>
        /// Serializes the clear-and-refill in UpdateTargets, so two refills cannot interleave and
        /// add targets to a half-cleared collection.
        /// </summary>
        private static readonly object LoggerLock;

        #endregion

        #region Constructors

        static Logger()
        {
            // Both fields must be set before UpdateTargets runs, because that call locks on
            // LoggerLock and clears LoggingTargets. It may also re-enter Logger through
            // LoggingSettingCache's static constructor, which calls UpdateTargets again.
            LoggerLock = new object();

            LoggingTargets = new KeyedByTypeCollection<ILoggingTarget>();

            UpdateTargets();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the logging targets.
        /// </summary>
        internal static KeyedByTypeCollection<ILoggingTarget> LoggingTargets { get; set; }

        #endregion

        #region Methods


        #region Public Methods



        /// <summary>
        /// Creates the Logging Targets.
        /// </summary>
        internal static void UpdateTargets()
        {
            // Clearing first makes each call rebuild from the current flags, so a target whose
            // flag was turned off is dropped. AddExactlyOnce swallows the duplicate-type error, so
            // the collection holds at most one target per type.
            lock (LoggerLock)
            {
                LoggingTargets.Clear();

                // The first read of LoggingSettingCache runs its static constructor. That
                // constructor loads the settings before this flag is returned.
                if (LoggingSettingCache.UseMonitoring)
                {
                    LoggingTargets.AddExactlyOnce(new MonitoringLoggingTarget());
                }

                if (LoggingSettingCache.UseTrace)
                {
                    LoggingTargets.AddExactlyOnce(new TraceLoggingTarget());
                }
            }
        }
        /// <summary>
        /// Log a debug.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        public static void LogDebug(string message, params object[] args)
        {
            // IsEnabled loads the setting cache on first use and returns false for levels it does
            // not map. Returning here skips message formatting and context gathering.
            if (!LogLevel.Debug.IsEnabled())
            {
                return;
            }

            // The artifact list is built inside the loop, so each target gets its own list.
            // Contextual artifacts are gathered once per target, and with no targets nothing is
            // formatted.
            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(
                    LogLevel.Debug,
                    ApplicationEventType.Debugging,
                    message.ToArtifacts(args).AddContextualArtifacts());
            }
        }

        /// <summary>
        /// Log an information.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        public static void LogInformation(string message, params object[] args)
        {
            if (!LogLevel.Information.IsEnabled())
            {
                return;
            }

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(
                    LogLevel.Information,
                    ApplicationEventType.Information,
                    message.ToArtifacts(args).AddContextualArtifacts());
            }
        }

        /// <summary>
        /// Log a pubsub receive.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        public static void LogPubSubReceive(string message, params object[] args)
        {
            if (!LogLevel.PubSub.IsEnabled())
            {
                return;
            }

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(
                    LogLevel.PubSub,
                    ApplicationEventType.PubSubReceive,
                    message.ToArtifacts(args).AddContextualArtifacts());
            }
        }

        /// <summary>
        /// Log a warning.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        public static void LogWarning(string message, params object[] args)
        {
            if (!LogLevel.Warning.IsEnabled())
            {
                return;
            }

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(
                    LogLevel.Warning,
                    ApplicationEventType.Warning,
                    message.ToArtifacts(args).AddContextualArtifacts());
            }
        }

        /// <summary>
        /// Log an error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        public static void LogError(string message, params object[] args)
        {
            if (!LogLevel.Error.IsEnabled())
            {
                return;
            }

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(
                    LogLevel.Error,
                    ApplicationEventType.Error, 
                    message.ToArtifacts(args).AddContextualArtifacts());
            }
        }

        /// <summary>
        /// Logs the exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static void LogException(Exception ex)
        {
            // An empty array typed as object binds to the generic overload. With no artifacts,
            // that overload logs only the exception's own artifacts.
            LogException(ex, new Artifact<object>[0]);
        }

        /// <summary>
        /// Logs the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="artifacts">Additional artifacts to associate with the fault. The
        /// artifacts could be message information, message id, etc..</param>        
        public static void LogException<T>(Exception ex, params Artifact<T>[] artifacts)
        {
            if (!LogLevel.Error.IsEnabled())
            {
                return;
            }

            // Unlike the message methods, this one returns early when there are no targets, so the
            // exception is never turned into artifacts.
            if (LoggingTargets.Count == 0)
            {
                return;
            }

            // With no caller artifacts, the exception's four artifacts (message, type, stack
            // trace, inner exception) become the payload, and context is added through the params
            // overload. Otherwise the caller's artifacts are the payload, and the exception's
            // artifacts are appended to the context list instead.
            if (!artifacts.Any())
            {
                Logger.Log(LogLevel.Error, ApplicationEventType.Exception, ex.ToArtifacts());
            }
            else
            {
                Logger.Log(LogLevel.Error, ApplicationEventType.Exception, ex, artifacts);
            }
        }

        /// <summary>
        /// Logs a fault at a caller-chosen level. GetFaultEventType maps Debug, Information,
        /// Warning and Error to their fault event types and any other level, such as PubSub, to
        /// Unknown.
        /// </summary>
        public static void LogFault<T>(LogLevel logLevel, FaultException<T> ex, ToDisplayString<T> toDisplayString)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            if (LoggingTargets.Count == 0)
            {
                return;
            }

            // The display delegate runs only after the level and target checks pass, so a costly
            // detail rendering is skipped when nothing would log it.
            var faultExtraDetail = toDisplayString(ex.Detail);

            // AddItems copies the exception's array into a new list, appends the FaultDetail
            // artifact, and the result is turned back into an array for the params overload.
            Logger.Log(logLevel, logLevel.GetFaultEventType(), ex.ToArtifacts().AddItems(ApplicationArtifactType.FaultDetail.ToArtifact(faultExtraDetail)).ToArray());
        }

        /// <summary>
        /// Log.
        /// </summary>
        /// <param name="logLevel">The log level.</param>
        /// <param name="eventType">The event type.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">The args.</param>
        public static void Log<T>(LogLevel logLevel, T eventType, string message, params object[] args)
        {
            // Same flow as the level-specific methods, except the caller picks the event type.
            // That type is passed to the targets unchanged.
            if (!logLevel.IsEnabled())
            {
                return;
            }                 

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(logLevel, eventType, message.ToArtifacts(args).AddContextualArtifacts());
            }
        }

        /// <summary>
        /// Generic logging API for an EventType and string built on a function.
        /// </summary>
        /// <typeparam name="T">EventType</typeparam>
        /// <param name="eventType">EventType</param>
        /// <param name="constructString">Function that returns a string</param>
        public static void Log<T>(LogLevel logLevel, T eventType, Func<string> constructString)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            // constructString is invoked inside the loop, once per target. With two targets it
            // runs twice, and with none it never runs.
            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log(logLevel, eventType, constructString().ToArtifacts().AddContextualArtifacts());
            }
        }

        public static void Log<TEvent, TArtifact>(LogLevel logLevel, TEvent eventType, Func<Artifact<TArtifact>[]> constructArtifacts)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            // Both the artifact factory and the context lookup are passed as delegates, so each
            // target decides whether and when to build them.
            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                LoggingTargets[i].Log<TEvent, TArtifact>(logLevel, eventType, constructArtifacts, ContextManager.GetContextualArtifacts);
            }
        }

        public static void Log<TEvent, TArtifact>(LogLevel logLevel, TEvent eventType, params Artifact<TArtifact>[] artifacts)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                // The fixed array is wrapped in a lambda to fit the delegate-based target API.
                // Every target receives the same array instance.
                LoggingTargets[i].Log<TEvent, TArtifact>(logLevel, eventType, () => artifacts, ContextManager.GetContextualArtifacts);
            }
        }

        public static void Log<TEvent, TArtifact>(LogLevel logLevel, TEvent eventType, Exception ex, params Artifact<TArtifact>[] artifacts)
        {
            if (!logLevel.IsEnabled())
            {
                return;
            }

            for (int i = 0; i < LoggingTargets.Count; i++)
            {
                // The context delegate appends the exception's artifacts to the contextual list.
                // This keeps the caller's artifacts separate from the exception details.
                LoggingTargets[i].Log<TEvent, TArtifact>(
                    logLevel,
                    eventType,
                    () => artifacts,
                    () => ContextManager.GetContextualArtifacts().AddItems(ex.ToArtifacts()).ToList());
            }
        }

        #endregion



        #endregion
    }
} 
