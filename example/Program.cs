namespace Example
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Transactions;

    using Framework.Logging;
    using Framework.Logging.ServiceBehaviors;

    /// <summary>
    /// The example's own artifact kind.
    /// </summary>
    public enum OrderArtifact : short
    {
        OrderId = 1,
        Quantity = 2,
    }

    [ServiceContract]
    public interface IOrders
    {
        [OperationContract]
        int PlaceOrder(string item, int quantity);

        [OperationContract]
        void CancelOrder(int orderId);
    }

    /// <summary>
    /// Every operation is logged: BeginMethod, EndMethod, and any exception.
    /// </summary>
    [LoggingServiceBehavior]
    public class OrdersService : IOrders
    {
        public int PlaceOrder(string item, int quantity)
        {
            return 1001;
        }

        public void CancelOrder(int orderId)
        {
            throw new InvalidOperationException("Order " + orderId + " has shipped.");
        }
    }

    public static class Program
    {
        public static void Main()
        {
            LoggingSettings.ComponentName = "Orders";

            Logger.LogDebug("Debug entry {0}", 1);
            Logger.LogInformation("Information entry {0}", 2);
            Logger.LogWarning("Disk {0}% full", 91);
            Logger.LogError("Error entry {0}", 4);
            Logger.LogPubSubReceive("Received order {0}", 1001);

            // A structured entry; the transaction adds its own artifacts.
            using (new TransactionScope())
            {
                Logger.Log(LogLevel.Information, ApplicationEventType.Information, OrderArtifact.OrderId.ToArtifact(1001), OrderArtifact.Quantity.ToArtifact(3));
            }

            try
            {
                throw new InvalidOperationException("Stock count failed", new TimeoutException("Warehouse did not answer"));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            Logger.LogFault(LogLevel.Warning, new FaultException<int>(1001, "Order refused"), orderId => "order " + orderId);

            var source = new TraceSource("Orders", SourceLevels.All);
            source.Listeners.Add(new MonitoringTraceListener());
            source.TraceEvent(TraceEventType.Warning, 0, "Queue is {0} deep", 250);

            HostOrders();
        }

        /// <summary>
        /// Hosts OrdersService on localhost and calls it twice. Nothing is logged on this thread
        /// after Close: Mono's ServiceHost leaves a completed transaction on it.
        /// </summary>
        private static void HostOrders()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var address = new Uri("http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/Orders/Service.svc");
            free.Stop();

            // A binding with WS-Addressing, so each call carries a MessageId.
            var binding = new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8), new HttpTransportBindingElement());
            var host = new ServiceHost(typeof(OrdersService), address);
            host.AddServiceEndpoint(typeof(IOrders), binding, string.Empty);

            // Mono does not read the attribute off the service class.
            host.Description.Behaviors.Add(new LoggingServiceBehaviorAttribute());
            host.Open();

            var orders = new ChannelFactory<IOrders>(binding, new EndpointAddress(address)).CreateChannel();
            orders.PlaceOrder("chair", 3);

            try
            {
                orders.CancelOrder(1001);
            }
            catch (FaultException)
            {
            }

            host.Close();
        }
    }
}
