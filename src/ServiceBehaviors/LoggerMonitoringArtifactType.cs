/*
 * Short codes for monitoring log artifact kinds; ExceptionMessage, ExceptionType and StackTrace
 * reuse ApplicationArtifactType's values.
 */
namespace Framework.Logging.ServiceBehaviors
{
    internal enum LoggerMonitoringArtifactType : short
    {
        /// <summary>
        /// VALUES THAT CANT CHANGE
        /// </summary>
        Message = 0,
        Exception = 1,
        TypeScope = 2,
        MethodScope = 3,

        ExceptionMessage = 32762,
        ExceptionType = 32763,
        StackTrace = 32764,

        Parameters = 4,
        Result = 5,
    }
}
