/*
 * Copies the move count, abort count, delivery failure and delivery status of a WCF
 * MsmqMessageProperty into settable properties; the parameterless constructor leaves them all at
 * their defaults.
 */
namespace Framework.ServiceBehaviors.Adapters
{
    using System.ServiceModel.Channels;

    /// <summary>
    /// The queue details of an incoming MSMQ message that the logging reads.
    /// </summary>
    public class MsmqMessagePropertyAdapter
    {
        public MsmqMessagePropertyAdapter() { }

        public MsmqMessagePropertyAdapter(MsmqMessageProperty property)
        {
            // With a null property both counts stay zero and both statuses stay null.
            if (property != null)
            {
                this.MoveCount = property.MoveCount;
                this.AbortCount = property.AbortCount;
                this.DeliveryFailure = property.DeliveryFailure;
                this.DeliveryStatus = property.DeliveryStatus;
            }
        }

        public int MoveCount { get; set; }

        public int AbortCount { get; set; }

        public DeliveryFailure? DeliveryFailure { get; set; }

        public DeliveryStatus? DeliveryStatus { get; set; }
    }
}
