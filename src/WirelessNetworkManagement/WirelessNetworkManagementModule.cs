/*
 * Sets up the module when Initialize is called. It creates the TCP port, registers the proxy and
 * then the monitor, and starts the socket server.
 */
using Atheros.Toolkit;
using Atheros.Toolkit.Diagnostics;
using Atheros.Toolkit.Modularity;
using Atheros.Toolkit.Navigability;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.SocektServer.Services;

namespace Brilerel.WirelessNetworkManagement
{
    [ModuleRegistration("WirelessNetworkManagement")]
    public class WirelessNetworkManagementModule : IModuleAware
    {
        #region IModuleAware Members

        public void Initialize(IModuleProperties properties)
        {            
            TCPPortProxy.CreateTCPPort();            
            ServiceKit.Register<IWNMProxy>(new WNMProxy());
            // The proxy is registered first because the monitor's constructor looks up IWNMProxy
            // and subscribes to it straight away.
            ServiceKit.Register<INetworkMgrMonitor>(new NetworkMgrMonitor());
            StartSocketServer.StartSocketServerInstance();
        }
        #endregion
    }
}
