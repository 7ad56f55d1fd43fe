namespace Framework.ServiceBehaviors
{
    using System;
    using System.Collections.ObjectModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;

    /// <summary>
    /// A service behavior that gives every operation of every endpoint an operation behavior.
    /// </summary>
    public abstract class AbstractServiceBehaviorAttribute : Attribute, IServiceBehavior
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether an exception still reaches the caller.
        /// </summary>
        protected bool Rethrows { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the operation behaviors before any dispatch behavior is applied, so theirs still runs.
        /// An operation that already has a behavior of that type keeps its own.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
            foreach (var endpoint in serviceDescription.Endpoints)
            {
                foreach (var operation in endpoint.Contract.Operations)
                {
                    if (!operation.Behaviors.Contains(this.GetOperationBehaviorType()))
                    {
                        operation.Behaviors.Add(this.GetOperationBehavior(this.Rethrows));
                    }
                }
            }
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// Gets the operation behavior that each operation receives.
        /// </summary>
        /// <param name="rethrows">if set to <c>true</c> an exception still reaches the caller.</param>
        /// <returns>An operation behavior.</returns>
        protected abstract IOperationBehavior GetOperationBehavior(bool rethrows);

        /// <summary>
        /// Gets the type of the behavior that GetOperationBehavior creates.
        /// </summary>
        protected abstract Type GetOperationBehaviorType();

        #endregion
    }
}
