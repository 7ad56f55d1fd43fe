/*
 * Checks the text the logger writes to the monitoring channels and to Trace. Each test runs its
 * logging inside Observe.Logging, then compares the captured Monitor output line by line and the
 * Trace output by substring or count. Every expected line rests on Name, which is built from the
 * component name that the constructor sets.
 */
namespace Framework.Logging.Tests
{
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Text.RegularExpressions;

    using Framework.Configuration;

    using Xunit;

    /// <summary>
    /// The caller's own artifact kind.
    /// </summary>
    public enum OrderArtifact : short
    {
        OrderId = 1,
        Customer = 2,
    }

    public class LoggerTests
    {
        /// <summary>
        /// The name each entry carries: the component name, a hyphen, the machine name, and the
        /// program name in parentheses.
        /// </summary>
        internal static readonly string Name = "Orders-" + Environment.MachineName + "(Framework.Logging.Tests)";

        /// <summary>
        /// xUnit builds a new instance for each test, so this resets the name that
        /// ComponentName_OnTheClientSide_IsTheSetNameMachineAndProgram changes to Billing.
        /// </summary>
        public LoggerTests()
        {
            LoggingSettings.ComponentName = "Orders";
        }

        /// <summary>
        /// Empty entries are dropped, so the newline after the last monitoring line adds no empty
        /// element: "a", newline, "b", newline gives two lines.
        /// </summary>
        internal static string[] Lines(string text)
        {
            return text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Escaping makes the parentheses and dots in Name match literally, not as regex groups and
        /// wildcards.
        /// </summary>
        internal static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void LevelMessages_ReachTheMonitoringChannelOfTheirLevel_AndTrace_OnceEach()
        {
            var output = Observe.Logging(() =>
            {
                Logger.LogDebug("debug {0}", 1);
                Logger.LogInformation("information {0}", 2);
                Logger.LogWarning("disk {0}%", 91);
                Logger.LogError("error {0}", 4);
                Logger.LogPubSubReceive("received {0}", 5);
                Logger.Log(LogLevel.Information, ApplicationEventType.Information, "order {0}", 6);
                Logger.Log(LogLevel.Error, ApplicationEventType.Error, () => "built");
            });

            // Each call is expected to give exactly one monitoring line, on the channel of its
            // level and in call order; Log with format and args formats like the level methods,
            // and Log with a delegate logs the text the delegate returns.
            Assert.Equal(
                new[]
                {
                    "MonitorDebug: " + Name + " Debugging(1) | Message(1)=debug 1",
                    "MonitorInformation: " + Name + " Information(8000) | Message(1)=information 2",
                    "MonitorWarning: " + Name + " Warning(16000) | Message(1)=disk 91%",
                    "MonitorError: " + Name + " Error(32000) | Message(1)=error 4",
                    "MonitorPubSub: " + Name + " PubSubReceive(12999) | Message(1)=received 5",
                    "MonitorInformation: " + Name + " Information(8000) | Message(1)=order 6",
                    "MonitorError: " + Name + " Error(32000) | Message(1)=built",
                },
                Lines(output.Monitor));
            // The Warning call is expected in Trace exactly once, as a Warning event with its
            // level, event type and message.
            Assert.Equal(1, Count(output.Trace, " Warning: 0 : " + Name + "\r\nLogLevel: Warning\r\nEventType: Warning\r\nMessage: disk 91%;"));
            // Counts Trace entries by the name line that starts each one: all seven calls, not
            // only the Warning.
            Assert.Equal(7, Count(output.Trace, Name + "\r\nLogLevel: "));
        }

        [Fact]
        public void TraceTarget_UsesTheTraceCallOfEachLevel()
        {
            var output = Observe.Logging(() =>
            {
                Logger.LogInformation("i");
                Logger.LogPubSubReceive("p");
                Logger.LogWarning("w");
                Logger.LogError("e");
                Logger.LogDebug("d");
            });

            Assert.Contains(" Information: 0 : " + Name + "\r\nLogLevel: Information\r\nEventType: Information\r\nMessage: i;", output.Trace);
            // PubSub has no trace call of its own; the test expects it as an Information event.
            Assert.Contains(" Information: 0 : " + Name + "\r\nLogLevel: PubSub\r\nEventType: PubSubReceive\r\nMessage: p;", output.Trace);
            Assert.Contains(" Warning: 0 : " + Name + "\r\nLogLevel: Warning\r\nEventType: Warning\r\nMessage: w;", output.Trace);
            Assert.Contains(" Error: 0 : " + Name + "\r\nLogLevel: Error\r\nEventType: Error\r\nMessage: e;", output.Trace);
            // The debug entry, logged last, is expected at the very end of Trace, with no
            // Information, Warning or Error prefix before the name on its line.
            Assert.EndsWith("\n" + Name + "\r\nLogLevel: Debug\r\nEventType: Debugging\r\nMessage: d;\r\n" + Environment.NewLine, output.Trace);
        }

        [Fact]
        public void StructuredEntries_CarryTheCallersArtifacts()
        {
            var output = Observe.Logging(() =>
            {
                Logger.Log(LogLevel.Information, ApplicationEventType.Information, () => new[] { OrderArtifact.OrderId.ToArtifact(42) });
                Logger.Log(LogLevel.Warning, ApplicationEventType.Warning, OrderArtifact.OrderId.ToArtifact(43), OrderArtifact.Customer.ToArtifact("ann"));
                Logger.Log(LogLevel.Error, ApplicationEventType.Error, new InvalidOperationException("late"), OrderArtifact.OrderId.ToArtifact(44));
            });

            // The caller's artifacts come first, in order, then the exception's; the exception was
            // created but never thrown, so its stack trace and inner exception show as "(null)".
            Assert.Equal(
                new[]
                {
                    "MonitorInformation: " + Name + " Information(8000) | OrderId(1)=42",
                    "MonitorWarning: " + Name + " Warning(16000) | OrderId(1)=43 | Customer(2)=ann",
                    "MonitorError: " + Name + " Error(32000) | OrderId(1)=44 | ExceptionMessage(32762)=late | ExceptionType(32763)=System.InvalidOperationException | StackTrace(32764)=(null) | InnerException(2)=(null)",
                },
                Lines(output.Monitor));
            // Trace writes each artifact as its name, a colon and its value, one per line after
            // the event type.
            Assert.Contains("EventType: Warning\r\nOrderId: 43;\r\nCustomer: ann;\r\n", output.Trace);
        }

        [Fact]
        public void LogException_GivesMessageTypeStackTraceAndInnerException()
        {
            Exception thrown = null;

            // Throwing and catching gives the exception a stack trace, which the first assertion
            // expects to start in this class.
            try
            {
                throw new InvalidOperationException("outer", new ArgumentException("inner"));
            }
            catch (Exception ex)
            {
                thrown = ex;
            }

            var output = Observe.Logging(() =>
            {
                Logger.LogException(thrown);
                Logger.LogException(thrown, OrderArtifact.OrderId.ToArtifact(7));
            });

            var lines = Lines(output.Monitor);
            // One line per call; the second line puts the caller's artifact before the exception's
            // own.
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("MonitorError: " + Name + " Exception(32767) | ExceptionMessage(32762)=outer | ExceptionType(32763)=System.InvalidOperationException | StackTrace(32764)=  at Framework.Logging.Tests.LoggerTests.", lines[0]);
            Assert.EndsWith(" | InnerException(2)=System.ArgumentException: inner", lines[0]);
            Assert.StartsWith("MonitorError: " + Name + " Exception(32767) | OrderId(1)=7 | ExceptionMessage(32762)=outer | ", lines[1]);
            Assert.Equal(2, Count(output.Trace, " Error: 0 : " + Name + "\r\nLogLevel: Error\r\nEventType: Exception\r\n"));
        }

        /// <summary>
        /// The PubSub row expects no fault event type of its own: Unknown with id 0.
        /// </summary>
        [Theory]
        [InlineData(LogLevel.Debug, "MonitorDebug: {0} DebugLevelFault(767)")]
        [InlineData(LogLevel.Information, "MonitorInformation: {0} InformationLevelFault(8767)")]
        [InlineData(LogLevel.Warning, "MonitorWarning: {0} WarningLevelFault(16767)")]
        [InlineData(LogLevel.Error, "MonitorError: {0} ErrorLevelFault(31767)")]
        [InlineData(LogLevel.PubSub, "MonitorPubSub: {0} Unknown(0)")]
        public void LogFault_GivesTheLevelsFaultEventType_WithTheDetail(LogLevel level, string expected)
        {
            var fault = new FaultException<int>(42, "refused");

            var output = Observe.Logging(() => Logger.LogFault(level, fault, detail => "order " + detail));

            var line = Assert.Single(Lines(output.Monitor));
            // The fault's reason becomes the message and its full generic type name the type; the
            // detail 42 passes through the caller's delegate to give "order 42".
            Assert.StartsWith(string.Format(expected, Name) + " | ExceptionMessage(32762)=refused | ExceptionType(32763)=System.ServiceModel.FaultException`1[[System.Int32", line);
            Assert.EndsWith(" | FaultDetail(32756)=order 42", line);
        }

        [Fact]
        public void Configuration_ALevelTurnedOffWritesNothing_UntilTurnedOnAgain()
        {
            // ConfiguredSettings reads "false" as off, so warnings are expected to be off only
            // inside the action and to log again after it.
            Observe.WithSettings(
                () =>
                {
                    var off = Observe.Logging(() => Logger.LogWarning("hidden"));
                    Assert.Equal(string.Empty, off.Trace + off.Monitor);

                    // Only the level turned off is hidden; errors still reach both outputs.
                    var still = Observe.Logging(() => Logger.LogError("shown"));
                    Assert.Contains("Message: shown;", still.Trace);
                    Assert.Contains("Message(1)=shown", still.Monitor);
                },
                "EnableLogWarnings",
                "false");

            var on = Observe.Logging(() => Logger.LogWarning("back"));
            Assert.Contains("Message: back;", on.Trace);
            Assert.Contains("Message(1)=back", on.Monitor);
        }

        [Fact]
        public void ComponentName_OnTheClientSide_IsTheSetNameMachineAndProgram()
        {
            // An entry under Orders comes first, so the test shows that a later change of
            // ComponentName still reaches the next entry.
            Observe.Logging(() => Logger.LogInformation("first"));

            LoggingSettings.ComponentName = "Billing";
            var output = Observe.Logging(() => Logger.LogInformation("named"));

            Assert.StartsWith("MonitorInformation: Billing-" + Environment.MachineName + "(Framework.Logging.Tests) ", output.Monitor);
            Assert.Contains(" Information: 0 : Billing-" + Environment.MachineName + "(Framework.Logging.Tests)\r\n", output.Trace);
        }

        [Fact]
        public void MonitoringTraceListener_ForwardsTraceEventsAsEntries()
        {
            var source = new TraceSource("Orders", SourceLevels.All);
            var listener = new MonitoringTraceListener();
            // Clearing removes the default listener, so the monitoring listener is the only one
            // this source writes to.
            source.Listeners.Clear();
            source.Listeners.Add(listener);

            var output = Observe.Logging(() =>
            {
                source.TraceEvent(TraceEventType.Error, 1, "failed");
                source.TraceEvent(TraceEventType.Warning, 2, "slow {0}", 3);
                source.TraceEvent(TraceEventType.Information, 3, "started");
                // Verbose is expected to give no entry, and a plain WriteLine a debug entry: four
                // lines in all.
                source.TraceEvent(TraceEventType.Verbose, 4, "ignored");
                listener.WriteLine("plain");
            });

            var lines = Lines(output.Monitor);
            Assert.Contains("MonitorError: " + Name + " Error(32000) | Message(1)=failed", lines);
            Assert.Contains("MonitorWarning: " + Name + " Warning(16000) | Message(1)=slow 3", lines);
            Assert.Contains("MonitorInformation: " + Name + " Information(8000) | Message(1)=started", lines);
            Assert.Contains("MonitorDebug: " + Name + " Debugging(1) | Message(1)=plain", lines);
            Assert.DoesNotContain(lines, line => line.Contains("=ignored"));
            Assert.Equal(4, lines.Length);
        }

        [Fact]
        public void AMessageWithBracesAndNoArguments_IsLoggedAsWritten()
        {
            // With no args the message is expected as written; string.Format would throw on
            // "{order}", which is not a valid format item.
            var output = Observe.Logging(() => Logger.LogInformation("{order} and {0}"));

            Assert.EndsWith(" | Message(1)={order} and {0}", output.Monitor.Trim());
            Assert.Contains("Message: {order} and {0};", output.Trace);
        }
    }
}
