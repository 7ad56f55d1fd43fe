// The logger's state is static, so no two tests run at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.Logging.Tests
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;

    using Framework.Configuration;

    /// <summary>
    /// Watches both targets, and rewrites the config file for a test.
    /// </summary>
    internal static class Observe
    {
        /// <summary>
        /// Runs the action; gives what Trace received and what the monitoring stand-in printed.
        /// </summary>
        internal static (string Trace, string Monitor) Logging(Action action)
        {
            var trace = new StringWriter();
            var monitor = new StringWriter();
            var listener = new TextWriterTraceListener(trace);
            var stdout = Console.Out;
            Trace.Listeners.Add(listener);
            Console.SetOut(monitor);

            try
            {
                action();
            }
            finally
            {
                Console.SetOut(stdout);
                Trace.Listeners.Remove(listener);
                listener.Flush();
            }

            return (trace.ToString(), monitor.ToString());
        }

        /// <summary>
        /// Runs the action with appSettings changed in the config file, then restores the file.
        /// </summary>
        /// <param name="settings">Keys and values, in turn.</param>
        internal static void WithSettings(Action action, params string[] settings)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var original = File.ReadAllText(config.FilePath);

            try
            {
                for (int i = 0; i < settings.Length; i += 2)
                {
                    config.AppSettings.Settings.Remove(settings[i]);
                    config.AppSettings.Settings.Add(settings[i], settings[i + 1]);
                }

                config.Save();
                ServiceConfiguration.Reload();
                action();
            }
            finally
            {
                File.WriteAllText(config.FilePath, original);
                ServiceConfiguration.Reload();
            }
        }
    }
}
