// Stand-in for the monitoring store's client, which is another product: this file is not that client.
// It sends nothing to a store; each event is written as one line to standard output.
namespace Framework.Monitoring.Client.V2
{
    using System;
    using System.Text;

    /// <summary>
    /// One channel for each level; each writes the event it is given.
    /// </summary>
    public static class MonitoringClient
    {
        public static void MonitorDebug(ClientEvent clientEvent)
        {
            Write("MonitorDebug", clientEvent);
        }

        public static void MonitorInformation(ClientEvent clientEvent)
        {
            Write("MonitorInformation", clientEvent);
        }

        public static void MonitorWarning(ClientEvent clientEvent)
        {
            Write("MonitorWarning", clientEvent);
        }

        public static void MonitorError(ClientEvent clientEvent)
        {
            Write("MonitorError", clientEvent);
        }

        public static void MonitorPubSub(ClientEvent clientEvent)
        {
            Write("MonitorPubSub", clientEvent);
        }

        /// <summary>
        /// Writes the channel, service name, event type and id, then each artifact's type, id and value.
        /// </summary>
        private static void Write(string channel, ClientEvent clientEvent)
        {
            var line = new StringBuilder();
            line.AppendFormat("{0}: {1} {2}({3})", channel, clientEvent.ServiceName, clientEvent.EventType, clientEvent.EventTypeId);

            foreach (var artifact in clientEvent.Artifacts)
            {
                line.AppendFormat(" | {0}({1})={2}", artifact.Type, artifact.Id, artifact.Value);
            }

            Console.WriteLine(line);
        }
    }
}
