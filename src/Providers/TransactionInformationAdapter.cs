/*
 * Holds a settable copy of a TransactionInformation's creation time, distributed and local
 * identifiers, and status. The properties can be set directly or filled from a real transaction.
 */
namespace Framework.Logging.Providers
{
    using System;
    using System.Transactions;

    public class TransactionInformationAdapter
    {   
        public TransactionInformationAdapter() { }

        public TransactionInformationAdapter(TransactionInformation information)
        {
            // A null argument, like the parameterless constructor, leaves every property at its
            // default: an empty Guid, a null identifier and the minimum DateTime.
            if (information != null)
            {
                this.CreationTime = information.CreationTime;
                this.DistributedIdentifier = information.DistributedIdentifier;
                this.LocalIdentifier = information.LocalIdentifier;
                this.Status = information.Status;
            }
        }

        public DateTime CreationTime { get; set; }

        public Guid DistributedIdentifier { get; set; }

        public string LocalIdentifier { get; set; }

        public TransactionStatus Status { get; set; }
    }
}
