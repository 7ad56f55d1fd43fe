// Stand-in for the monitoring store's client, which is another product: this file is not that client.
namespace Framework.Monitoring.Client.V2
{
    /// <summary>
    /// One artifact of a monitoring event: its numeric id, its value as text and its type name.
    /// </summary>
    public class ClientArtifact
    {
        #region Constructors

        public ClientArtifact()
        {
        }

        public ClientArtifact(short id, string value, string type)
        {
            this.Id = id;
            this.Value = value;
            this.Type = type;
        }

        #endregion

        #region Properties

        public short Id { get; set; }

        public string Value { get; set; }

        public string Type { get; set; }

        #endregion
    }
}
