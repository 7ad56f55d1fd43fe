// Stand-in for the monitoring store's client, which is another product: this file is not that client.
namespace Framework.Monitoring.Client.V2
{
    /// <summary>
    /// One event sent to the monitoring store.
    /// </summary>
    public class ClientEvent
    {
        public string ServiceName { get; set; }

        public string EventType { get; set; }

        public short EventTypeId { get; set; }

        public ClientArtifact[] Artifacts { get; set; }
    }
}
