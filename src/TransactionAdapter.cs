/*
 * Holds the transaction details that get logged: its information, wrapped in
 * TransactionInformationAdapter, and its isolation level.
 */
using Framework.Logging.Providers;
using System.Transactions;

namespace Framework.Logging
{
    /// <summary>
    /// This is a representation of the transaction properties that will be logged
    /// </summary>
    public class TransactionAdapter
    {
        public TransactionInformationAdapter TransactionInformation { get; set; }
        public IsolationLevel IsolationLevel { get; set; }

        public TransactionAdapter()
        {
        }

        /// <summary>
        /// A null transaction leaves TransactionInformation null and IsolationLevel at its default,
        /// the same as the parameterless constructor.
        /// </summary>
        public TransactionAdapter(Transaction transaction)
        {
            if (transaction == null)
            {
                return;
            }

            this.TransactionInformation = new TransactionInformationAdapter(transaction.TransactionInformation);
            this.IsolationLevel = transaction.IsolationLevel;
        }
    }
}
