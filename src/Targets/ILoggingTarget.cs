using System;
using System.Collections.Generic;

namespace Framework.Logging.Targets
{
    /// <summary>
    /// The infrastructure logging target associates calls from a ILoggingTarget (like the MonitoringLoggingTarget) 
    /// to the InfrastructureLog class.
    ///     This class takes calls from the InfrastructureLog and sends them, with respect for logging level settings, to the LoggingTarget.     
    /// </summary>
    internal interface ILoggingTarget
    {
        /// <summary>
        /// This overload takes ready-built context, so the caller pays for building it even when
        /// the level is disabled.
        /// </summary>
        void Log<T>(LogLevel logLevel, T eventType, List<Artifact<ApplicationArtifactType>> contextArtifacts);

        /// <summary>
        /// The factories are lazy so that the implementations in this file call them only after the
        /// level check passes.
        /// </summary>
        void Log<T>(LogLevel logLevel, T eventType, Func<string> constructString,
            Func<List<Artifact<ApplicationArtifactType>>> constructContextArtifacts);

        /// <summary>
        /// V is the caller's own artifact kind; the context artifacts always use
        /// ApplicationArtifactType.
        /// </summary>
        void Log<T, V>(LogLevel logLevel, T eventType, Func<Artifact<V>[]> constructArtifacts, Func<List<Artifact<ApplicationArtifactType>>> constructContextArtifacts);
    }
}
