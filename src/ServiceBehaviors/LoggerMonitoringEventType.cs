/*
 * Short monitoring event codes; Debugging reuses LogLevel.Debug, and method begin/end sit just
 * below Information.
 */
namespace Framework.Logging.ServiceBehaviors
{
    public enum LoggerMonitoringEventType : short
    {
        Debugging = (short)LogLevel.Debug,

        Information = 8000,

        Warning = 16000,

        Error = 32000,

        BeginMethod = 7998,
        EndMethod = 7999,
    }
}
