namespace Framework.ServiceBehaviors
{
    using System;
    using System.Reflection;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// A synchronous invoker that calls BeforeInvoke, the inner invoker and AfterInvoke, and
    /// OnException when the call throws.
    /// </summary>
    public abstract class AbstractSyncOperationInvoker : IOperationInvoker
    {
        #region Fields

        private readonly IOperationInvoker inner;

        private readonly bool rethrows;

        #endregion

        #region Constructors

        protected AbstractSyncOperationInvoker(IOperationInvoker inner, OperationDescription description, bool rethrows)
        {
            this.inner = inner;
            this.Description = description;
            this.rethrows = rethrows;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the description of the operation.
        /// </summary>
        protected OperationDescription Description { get; private set; }

        public bool IsSynchronous
        {
            get { return true; }
        }

        #endregion

        #region Methods

        public object[] AllocateInputs()
        {
            return this.inner.AllocateInputs();
        }

        /// <summary>
        /// Invokes the operation; on an exception the result is null unless the exception is rethrown.
        /// </summary>
        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            try
            {
                this.BeforeInvoke(inputs);
                var result = this.inner.Invoke(instance, inputs, out outputs);
                this.AfterInvoke(result);
                return result;
            }
            catch (Exception ex)
            {
                // Mono's own invoker wraps what the operation throws.
                this.OnException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);

                if (this.rethrows)
                {
                    throw;
                }

                outputs = new object[0];
                return null;
            }
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            throw new NotSupportedException();
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        protected abstract void BeforeInvoke(object[] inputs);

        protected abstract void AfterInvoke(object result);

        protected abstract void OnException(Exception ex);

        #endregion
    }
}
