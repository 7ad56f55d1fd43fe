namespace Framework.ServiceBehaviors
{
    using System;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// An operation behavior that wraps the operation's invoker in the one GetInvoker gives.
    /// </summary>
    public abstract class AbstractOperationBehaviorAttribute : Attribute, IOperationBehavior
    {
        #region Fields

        private readonly bool rethrows;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractOperationBehaviorAttribute"/> class.
        /// </summary>
        /// <param name="rethrows">if set to <c>true</c> an exception still reaches the caller.</param>
        protected AbstractOperationBehaviorAttribute(bool rethrows)
        {
            this.rethrows = rethrows;
        }

        #endregion

        #region Methods

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = this.GetInvoker(operationDescription, dispatchOperation.Invoker, this.rethrows);
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        /// <summary>
        /// Gets the invoker that wraps the operation's own.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="invoker">The invoker.</param>
        /// <param name="rethrows">if set to <c>true</c> an exception still reaches the caller.</param>
        /// <returns>An operation invoker</returns>
        protected abstract IOperationInvoker GetInvoker(OperationDescription description, IOperationInvoker invoker, bool rethrows);

        #endregion
    }
}
