namespace Framework.Logging.ServiceBehaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.Text;

    using Framework.Configuration;

    using Framework.ServiceBehaviors;

    /// <summary>
    /// Logging operation behavior attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LoggingOperationBehaviorAttribute : AbstractOperationBehaviorAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingOperationBehaviorAttribute"/> class.
        /// </summary>
        /// <param name="rethrows">if set to <c>true</c> [rethrows].</param>
        public LoggingOperationBehaviorAttribute(bool rethrows) : base(rethrows)
        {   
        }

        /// <summary>
        /// Gets the invoker.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="invoker">The invoker.</param>
        /// <returns>An operation invoker</returns>
        protected override IOperationInvoker GetInvoker(OperationDescription description, IOperationInvoker invoker, bool rethrows)
        {
            // Each operation gets its own invoker that wraps the existing one, so the original
            // dispatch still runs inside it.
            return new LoggingOperationInvoker(description, invoker, rethrows);
        }
    }

    /// <summary>
    /// Log invoker.
    /// </summary>
    internal class LoggingOperationInvoker : AbstractSyncOperationInvoker
    {
        #region Constructor

        public LoggingOperationInvoker(OperationDescription operationDescription, IOperationInvoker invoker, bool rethrows)
            : base(invoker, operationDescription, rethrows)
        {
            // The sync method is cached because FormatParameters takes parameter names from it.
            this.Method = base.Description.SyncMethod;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        private MethodBase Method { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Before invoke.
        /// </summary>
        /// <param name="inputs">The inputs.</param>
        protected override void BeforeInvoke(object[] inputs)
        {
            this.LogInvokeBegin(inputs);
        }

        /// <summary>
        /// Logs the end of the invoke.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void AfterInvoke(object result)
        { 
            this.LogInvokeEnd(result);
        }

        /// <summary>
        /// Logs the exception unless it is a fault exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        protected override void OnException(Exception ex)
        {
            // FaultException and its generic subclasses reach the client as faults and are not
            // logged here; every other exception goes to LogException.
            if (!(ex is FaultException))
            {
                Logger.LogException(ex);
            }
        }

        #endregion

        #region LogInvoke

        /// <summary>
        /// Logs the beginning of the invoke.
        /// </summary>
        /// <param name="inputs">The inputs.</param>
        internal void LogInvokeBegin(object[] inputs)
        {
            // The artifacts are built in a lambda, so the parameter text is only produced when
            // debug logging is on and a target calls the lambda.
            Logger.Log(
                LogLevel.Debug,
                LoggerMonitoringEventType.BeginMethod,
                () => new[]
                {
                    LoggerMonitoringArtifactType.MethodScope.ToArtifact(this.Method),
                    LoggerMonitoringArtifactType.Parameters.ToArtifact(GetParameters(inputs))
                });
        }

        /// <summary>
        /// Logs the end of the invoke.
        /// </summary>
        /// <param name="result">The result.</param>
        internal void LogInvokeEnd(object result)
        {
            Logger.Log(
                LogLevel.Debug,
                LoggerMonitoringEventType.EndMethod,
                () => new[]
                {
                    LoggerMonitoringArtifactType.MethodScope.ToArtifact(this.Method),
                    LoggerMonitoringArtifactType.Result.ToArtifact(GetResult(result))
                });
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <param name="inputs">The inputs.</param>
        /// <returns>Parameters as a string.</returns>
        internal string GetParameters(object[] inputs)
        {
            StringBuilder parametersBuilder = new StringBuilder();

            // An empty input array is logged as "(none)" instead of an empty string.
            if (inputs.Length > 0)
            {
                parametersBuilder.Append(String.Join(", ", this.FormatParameters(inputs)));
            }
            else
            {
                parametersBuilder.Append("(none)");
            }

            return parametersBuilder.ToString();
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>Result as a string.</returns>
        internal string GetResult(object result)
        {
            StringBuilder resultBuilder = new StringBuilder();

            if (result != null)
            {
                // This appends result.ToString(), so a type without an override is logged by its
                // type name.
                resultBuilder.Append(result);
            }
            else
            {
                resultBuilder.Append("null");
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Formats the parameters.
        /// </summary>
        /// <param name="inputs">The inputs.</param>
        /// <returns>A list of Strings descriing the parameters passed into this method.</returns>
        internal string[] FormatParameters(object[] inputs)
        {
            List<string> result = new List<string>();

            // Inputs are matched to the parameters by position.
            ParameterInfo[] parameters = Method.GetParameters();

            for (int i = 0; i < inputs.Length; i++)
            {
                ParameterInfo parameter = parameters[i];
                object value = inputs[i];

                result.Add(FormatParameter(parameter, value));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Format one parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>A string.</returns>
        internal static string FormatParameter(ParameterInfo parameter, object value)
        {
            StringBuilder parameterBuilder = new StringBuilder();
            parameterBuilder.Append(parameter.Name);
            parameterBuilder.Append(" = ");

            // A null value is written as the text "null".
            if (value != null)
            {
                parameterBuilder.Append(value);
            }
            else
            {
                parameterBuilder.Append("null");
            }

            return parameterBuilder.ToString();
        }

        #endregion
    }
} 
