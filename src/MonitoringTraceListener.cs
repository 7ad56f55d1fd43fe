using System.Diagnostics;

namespace Framework.Logging
{
    public class MonitoringTraceListener : TextWriterTraceListener
    {
        public MonitoringTraceListener()
        {
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Every plain WriteLine is forwarded as a debug log before the base writer gets it, so the
        /// text reaches both the logger and the listener's writer.
        /// </summary>
        public override void WriteLine(string message)
        {
            Logger.LogDebug(message);
            base.WriteLine(message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            // Only Error, Warning and Information are forwarded; Verbose, Critical and the
            // activity event types reach only the base listener.
            switch (eventType)
            {
                case TraceEventType.Error:
                    Logger.LogError(message);
                    break;
                case TraceEventType.Warning:
                    Logger.LogWarning(message);
                    break;
                case TraceEventType.Information:
                    Logger.LogInformation(message);
                    break;
            }

            base.TraceEvent(eventCache, source, eventType, id, message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // Format is applied before forwarding, so a format string that does not match its
            // arguments throws here.
            var message = string.Format(format, args);
            this.TraceEvent(eventCache, source, eventType, id, message);
        }
    }
}
