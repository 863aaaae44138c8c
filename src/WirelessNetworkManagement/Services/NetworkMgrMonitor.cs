/*
 * Shows a tray balloon tip each time the proxy raises its hotspot-detection change event. The
 * constructor looks up IWNMProxy from the service locator and subscribes at once, so the proxy
 * must already be registered when this class is built. Nothing here unsubscribes.
 */
using System;
using Atheros.Toolkit;
using Atheros.Toolkit.Diagnostics;
using System.Windows;
using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Services
{
    /// <summary>
    /// Has no members; it serves only as the key the monitor is registered under.
    /// </summary>
    interface INetworkMgrMonitor
    { 
   
    }

    class NetworkMgrMonitor : INetworkMgrMonitor
    {
        #region proxy service
        public NetworkMgrMonitor()
        {
            IWNMProxy configProxy = ServiceLocator.GetInstance<IWNMProxy>();
            configProxy.IsDetectedHotSpotChanged += new EventHandler(Proxy_IsDetectedHotSpotChanged);
        }
        private void Proxy_IsDetectedHotSpotChanged(object sender, EventArgs e)
        {
            // The handler ignores sender and event data, so every raise of the event shows the
            // tip.
            PopIndication();    
        }        
        #endregion        

        private void PopIndication()
        {
            // The tray service and both localized strings are resolved on every call rather than
            // cached.
            ITrayDataService trayDataService = ServiceLocator.GetInstance<ITrayDataService>();
            String title = ResourceManager.GetLocalizationString("WirelessNetworkManagement/WNWDetectHotSpotTitle");
            String content = ResourceManager.GetLocalizationString("WirelessNetworkManagement/WNWDetectHotSpotInfo");

            trayDataService.ShowBalloonTip(1000, title, content, System.Windows.Forms.ToolTipIcon.Info);
            
        }   

    }
}
