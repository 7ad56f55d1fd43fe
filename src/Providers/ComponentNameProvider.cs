using System;
using Framework.Configuration;
using Framework.Extensions;
using Framework.ServiceBehaviors;

namespace Framework.Logging.Providers
{
    /// <summary>
    /// The Component Name needs to produce a unique name. 
    /// 
    /// Client side: ComponentName-ExecutingProcess
    /// 
    /// Server side: ComponentName-MachineHost/EndpointPath[ProcessName]
    /// </summary>
    internal static class ComponentNameProvider
    {
        /// <summary>
        /// The result always starts with the configured name and a dash when one is set, otherwise
        /// with nothing. For example, a client named "Orders" running in "app.exe" on "web01" gives
        /// "Orders-web01(app.exe)".
        /// </summary>
        internal static string GetComponentName()
        {
            var initialComponentName = string.IsNullOrWhiteSpace(LoggingSettings.ComponentName) ? string.Empty : LoggingSettings.ComponentName.AppendItems("-");
            var clientComponentName = initialComponentName.AppendItems(EnvironmentProvider.CachedExecutingProcess);

            if (!LoggingSettingCache.IsService)
            {
                return clientComponentName;
            }

            // A service with no known endpoint falls back to the client-style name.
            var address = OperationContextProvider.CachedEndpointUri;

            if(address == null)
            {
                return clientComponentName;
            }

            return initialComponentName.AppendItems(GetEndpointAddressWithMachine(address));
        }

        private static readonly string[] OmittedExtensions = { "/Service.svc", "/Receiver.svc" };

        internal static string GetEndpointAddressWithMachine(Uri address)
        {
            var machineUri = EnvironmentProvider.ToMachineUri(address);
            var responseName = string.Empty;

            if (machineUri == null)
            {
                // With no machine URI the name reduces to the process name in brackets.
                return responseName.AppendItems("[", EnvironmentProvider.CachedProcessName, "]");
            }

            // if we can't get an absolute URI then we just want the string form of the machine URI
            responseName = machineUri.IsAbsoluteUri ? String.Format("{0}{1}", machineUri.Host, address.LocalPath) :
                machineUri.ToSafeString();

            // we need to remove known extensions
            foreach (var omittedExtension in OmittedExtensions)
            {
                // The match is case-sensitive and trims only a trailing extension, so
                // "web01/Orders/Service.svc" becomes "web01/Orders".
                if (responseName.EndsWith(omittedExtension))
                {
                    responseName = responseName.Substring(0, responseName.LastIndexOf(omittedExtension, StringComparison.Ordinal));
                }
            }

            return responseName.AppendItems("[", EnvironmentProvider.CachedProcessName, "]");
        }
    }
}
