using System.Diagnostics;

namespace Framework.Logging
{
    public class MonitoringTraceListener : TextWriterTraceListener
    {
        /// <summary>
        /// Set while the base listener writes a trace event, so that its lines are not forwarded
        /// again as debug logs.
        /// </summary>
        private bool writingTraceEvent;

        public MonitoringTraceListener()
        {
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Every plain WriteLine is forwarded as a debug log before the base writer gets it, so the
        /// text reaches both the logger and the listener's writer. The lines of a trace event are
        /// written by the base listener only.
        /// </summary>
        public override void WriteLine(string message)
        {
            if (!this.writingTraceEvent)
            {
                Logger.LogDebug(message);
            }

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

            this.writingTraceEvent = true;

            try
            {
                base.TraceEvent(eventCache, source, eventType, id, message);
            }
            finally
            {
                this.writingTraceEvent = false;
            }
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
