/*
 * Runs an in-process service with the logging behaviors on a free loopback port, calls it through
 * a client channel, and checks the lines the logger wrote to the captured console. The calls are
 * nested as Observe.WithSettings around Observe.Logging around Host, so the rewritten config is
 * loaded before the host opens and capture covers both the service and client sides. The tests
 * share static state: the component name set in the constructor and the cached endpoint field,
 * which tests reset through reflection before they depend on it.
 */
namespace Framework.Logging.Tests
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Threading.Tasks;
    using System.Transactions;

    using Framework.Logging.Providers;
    using Framework.Logging.ServiceBehaviors;
    using Framework.ServiceBehaviors;

    using Xunit;

    /// <summary>
    /// Each operation exercises one logging path: a returned value, a void call, an unhandled
    /// exception, a declared fault and an operation-level override.
    /// </summary>
    [ServiceContract]
    public interface IOrders
    {
        [OperationContract]
        int Add(int a, int b);

        [OperationContract]
        void Ping();

        [OperationContract]
        void Fail();

        /// <summary>
        /// Declaring the string fault lets Refuse's typed fault reach the client as
        /// FaultException&lt;string&gt;, which the exception test expects not to be logged as an
        /// exception.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(string))]
        void Refuse();

        [OperationContract]
        void FailQuietly();
    }

    [LoggingServiceBehavior]
    public class OrdersService : IOrders
    {
        public int Add(int a, int b)
        {
            return a + b;
        }

        public void Ping()
        {
        }

        public void Fail()
        {
            throw new InvalidOperationException("out of stock");
        }

        public void Refuse()
        {
            throw new FaultException<string>("no", "refused");
        }

        /// <summary>
        /// The false argument is what lets the client call to FailQuietly complete without
        /// throwing, while the exception is still logged on the service side.
        /// </summary>
        [LoggingOperationBehavior(false)]
        public void FailQuietly()
        {
            throw new InvalidOperationException("quietly");
        }
    }

    public class ServiceTests
    {
        /// <summary>
        /// Expected component name once an endpoint is known: on a machine called BOX it is
        /// "Orders-BOX/Orders[Framework.Logging.Tests]", the same as "Orders-" plus
        /// GetEndpointAddressWithMachine of the hosted address.
        /// </summary>
        private static readonly string ServerName = "Orders-" + Environment.MachineName + "/Orders[Framework.Logging.Tests]";

        public ServiceTests()
        {
            // xUnit builds a new instance for each test, so this static name is set again before
            // every test.
            LoggingSettings.ComponentName = "Orders";
        }

        /// <summary>
        /// Hosts OrdersService at http://localhost:PORT/Orders/Service.svc over WS-Addressing and
        /// hands the calls a client. Mono's ServiceHost leaves a transaction on the thread that
        /// opens or closes it, so that happens on a thread of its own.
        /// </summary>
        private static void Host(Action<IOrders> calls)
        {
            // Port 0 makes the OS pick a free port, which is read back and released so the service
            // host can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var address = new Uri("http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port + "/Orders/Service.svc");
            free.Stop();

            // WS-Addressing puts a MessageID header on each request, which the context test
            // expects to see as a urn:uuid value.
            var binding = new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, Encoding.UTF8), new HttpTransportBindingElement());
            var host = new ServiceHost(typeof(OrdersService), address);
            // An empty relative address places the endpoint at the base address itself.
            host.AddServiceEndpoint(typeof(IOrders), binding, string.Empty);

            // Mono does not read the attribute off the service class.
            host.Description.Behaviors.Add(new LoggingServiceBehaviorAttribute());
            // Waiting blocks until the host is open, so the client never calls before the listener
            // exists.
            Task.Factory.StartNew(host.Open, TaskCreationOptions.LongRunning).Wait();

            try
            {
                var factory = new ChannelFactory<IOrders>(binding, new EndpointAddress(address));
                calls(factory.CreateChannel());
                // Abort tears down the client channels at once, without a close exchange with the
                // service.
                factory.Abort();
            }
            finally
            {
                // Closing in finally frees the port even when an assertion inside the calls fails.
                Task.Factory.StartNew(host.Close, TaskCreationOptions.LongRunning).Wait();
            }
        }

        private static void SetCachedEndpoint(Uri address)
        {
            // The field name must match exactly; otherwise GetField returns null and SetValue
            // throws a NullReferenceException.
            typeof(OperationContextProvider).GetField("cachedEndpointUri", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, address);
        }

        [Fact]
        public void ServiceBehavior_LogsEachOperationsBeginAndEnd_AtDebug()
        {
            var output = Observe.Logging(() => Host(orders =>
            {
                Assert.Equal(5, orders.Add(2, 3));
                orders.Ping();
            }));

            var lines = LoggerTests.Lines(output.Monitor);
            // Two operations each log one begin line and one end line at Debug, which gives four
            // lines.
            Assert.Equal(4, lines.Length);
            Assert.All(lines, line => Assert.StartsWith("MonitorDebug: ", line));
            // Parameters list each name with its value, and the result 5 is 2 + 3 from the call
            // above.
            Assert.EndsWith(" BeginMethod(7998) | MethodScope(3)=Int32 Add(Int32, Int32) | Parameters(4)=a = 2, b = 3", lines[0]);
            Assert.EndsWith(" EndMethod(7999) | MethodScope(3)=Int32 Add(Int32, Int32) | Result(5)=5", lines[1]);
            Assert.EndsWith(" BeginMethod(7998) | MethodScope(3)=Void Ping() | Parameters(4)=(none)", lines[2]);
            // A void operation logs its result as null, and a call with no parameters logs
            // "(none)".
            Assert.EndsWith(" EndMethod(7999) | MethodScope(3)=Void Ping() | Result(5)=null", lines[3]);
        }

        [Fact]
        public void OperationExceptions_AreLoggedOnceUnlessFaults_AndRethrownAsTheBehaviorSays()
        {
            var output = Observe.Logging(() => Host(orders =>
            {
                // ThrowsAny accepts FaultException or any subclass of it, which covers however the
                // server turns the plain exception into a fault.
                Assert.ThrowsAny<FaultException>(() => orders.Fail());
                Assert.Throws<FaultException<string>>(() => orders.Refuse());

                // The operation's own attribute does not rethrow, and wins over the class's.
                orders.FailQuietly();
            }));

            var exceptions = LoggerTests.Lines(output.Monitor).Where(line => line.Contains(" Exception(32767) ")).ToArray();
            // Only Fail and FailQuietly produce exception lines. Refuse's declared fault adds
            // none.
            Assert.Equal(2, exceptions.Length);
            Assert.Contains(" | ExceptionMessage(32762)=out of stock | ExceptionType(32763)=System.InvalidOperationException | ", exceptions[0]);
            Assert.Contains(" | ExceptionMessage(32762)=quietly | ExceptionType(32763)=System.InvalidOperationException | ", exceptions[1]);
        }

        [Fact]
        public void ServiceContext_CarriesTheMessageId_AndTheTransaction()
        {
            // Settings are given as key and value pairs: ClientService mode with transaction
            // logging turned on.
            Observe.WithSettings(
                () =>
                {
                    var call = Observe.Logging(() => Host(orders => orders.Ping()));
                    Assert.All(LoggerTests.Lines(call.Monitor), line => Assert.Contains(" | WcfMessageId(32761)=urn:uuid:", line));

                    string entry;
                    // The scope makes Transaction.Current ambient with the System.Transactions
                    // defaults, Active and Serializable, which the asserts below expect in the
                    // entry.
                    using (new TransactionScope())
                    {
                        entry = Observe.Logging(() => Logger.LogInformation("in a transaction")).Monitor;
                    }

                    Assert.Contains(" | TransactionCreationTime(3)=", entry);
                    Assert.Contains(" | TransactionIdentifier(5)=", entry);
                    Assert.Contains(" | TransactionStatus(6)=Active | TransactionIsolationLevel(7)=Serializable", entry);
                },
                "LoggingMode",
                "ClientService",
                "EnableTransactionLogging",
                "true");

            // Without ClientService mode the entry is expected to end at the message, with no
            // transaction fields, even though transaction logging is on.
            Observe.WithSettings(
                () =>
                {
                    using (new TransactionScope())
                    {
                        var entry = Observe.Logging(() => Logger.LogInformation("as a client")).Monitor;
                        Assert.EndsWith(" | Message(1)=as a client", entry.Trim());
                    }
                },
                "EnableTransactionLogging",
                "true");
        }

        [Fact]
        public void ComponentName_InAService_TakesTheEndpointOnceCalled_AndKeepsIt()
        {
            // Clearing the cache first makes "before" see no endpoint, whatever earlier tests
            // hosted.
            SetCachedEndpoint(null);

            Observe.WithSettings(
                () =>
                {
                    var before = Observe.Logging(() => Logger.LogInformation("before")).Monitor;
                    var during = Observe.Logging(() => Host(orders => orders.Ping())).Monitor;
                    var after = Observe.Logging(() => Logger.LogInformation("after")).Monitor;

                    Assert.StartsWith("MonitorInformation: " + LoggerTests.Name + " ", before);
                    Assert.All(LoggerTests.Lines(during), line => Assert.StartsWith("MonitorDebug: " + ServerName + " ", line));
                    // The entry logged after the host closed still carries the server name, so the
                    // cached endpoint outlives the service call.
                    Assert.StartsWith("MonitorInformation: " + ServerName + " ", after);
                },
                "LoggingMode",
                "ClientService");
        }

        [Theory]
        [InlineData("http://localhost:8080/Orders/Service.svc", "/Orders")]
        [InlineData("net.msmq://localhost/private/Billing/Receiver.svc", "/private/Billing")]
        public void EndpointAddressWithMachine_DropsTheServiceFile(string address, string path)
        {
            Assert.Equal(
                Environment.MachineName + path + "[Framework.Logging.Tests]",
                ComponentNameProvider.GetEndpointAddressWithMachine(new Uri(address)));
        }

        [Fact]
        public void NeedsUpdate_RefreshesMissingNames_AndClientNamesOnceAnEndpointIsKnown()
        {
            SetCachedEndpoint(null);
            // With no endpoint cached, only an empty name needs refreshing, and both the client
            // and server names stand.
            Assert.True(ContextManager.NeedsUpdate(string.Empty));
            Assert.False(ContextManager.NeedsUpdate(LoggerTests.Name));
            Assert.False(ContextManager.NeedsUpdate(ServerName));

            SetCachedEndpoint(new Uri("http://localhost/Orders/Service.svc"));
            // Once an endpoint is cached, the client name must be refreshed to a server name,
            // while a name already in server form is left alone.
            Assert.True(ContextManager.NeedsUpdate(LoggerTests.Name));
            Assert.False(ContextManager.NeedsUpdate(ServerName));
        }
    }
}
