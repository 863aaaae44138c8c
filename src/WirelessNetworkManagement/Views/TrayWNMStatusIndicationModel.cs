/*
 * Exposes tray status flags, each derived from the current state of the shared IWNMProxy, for
 * binding. Nothing is cached: each getter reads the proxy when bindings ask. OnNavigatedTo
 * requests the radio state and subscribes to proxy change events. The handlers raise
 * PropertyChanged for the derived flags so bindings re-read them. OnNavigatedFrom detaches the
 * same handlers, so the two calls must be paired.
 */
using System;
using Atheros.Toolkit;
using Atheros.Toolkit.Navigability;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows.Interop;
using Brilerel.Infrastructure;
using Atheros.Toolkit.Diagnostics;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Wizards;
using Brilerel.WirelessNetworkManagement.Models;

namespace Brilerel.WirelessNetworkManagement.Views
{
    public class TrayWNMStatusIndicationModel : ObservableObject, INavigationAware
    {
        #region data service

        /// <summary>
        /// Resolved once in the constructor, and read by every property.
        /// </summary>
        private readonly IWNMProxy _configProxy;

        #endregion       

        public TrayWNMStatusIndicationModel()
        {          
            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();                   
        }

        public Boolean IsAvailble
        {
            get
            {
                // True only when the proxy is available and a card is in; if either is false, the
                // item reads as unavailable.
                return _configProxy.IsAvailable && _configProxy.IsCardIn;
            }
        }

        public Boolean IsHotSpotDisabled
        {
            get
            {
                // Logs all three inputs each time a binding reads the value.
                Logging.Info("hotspot get IsHotSpotDisabled _configProxy.IsHotSpotAutoConnect=" + _configProxy.IsHotSpotAutoConnect +
                                                            ",_configProxy.IsConneced=" + _configProxy.IsConneced + 
                                                            ",_configProxy.IsRadioOn=" + _configProxy.IsRadioOn);
                // Example: auto-connect off, not connected and radio on gives true. Turning on
                // auto-connect, connecting, or switching the radio off each makes it false.
                return _configProxy.IsHotSpotAutoConnect == false
                                && _configProxy.IsConneced == false
                                && _configProxy.IsRadioOn == true;
            }
        }

        public Boolean IsConnected
        {
            get
            {
                Logging.Info("hotspot get IsConnected _configProxy.IsConneced=" + _configProxy.IsConneced);
                return _configProxy.IsConneced;
            }
        }

        public Boolean IsRadioOff
        {
            get
            {
                Logging.Info("hotspot get IsRadioOff _configProxy.IsRadioOn=" + _configProxy.IsRadioOn + ",_configProxy.IsCardIn=" + _configProxy.IsCardIn);
                // True when either the radio is off or no card is present, so a removed card also
                // reads as radio off.
                return _configProxy.IsRadioOn == false ||_configProxy.IsCardIn == false;
            }
        }

        public Boolean CanInternetAccess
        {
            get
            {
                return _configProxy.CanInternetAccess;
            }
        }

        #region INavigationAware Members

        /// <summary>
        /// Subscribing twice without a matching OnNavigatedFrom would attach each handler twice and
        /// raise every notification twice.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _configProxy.GetRadio();
            _configProxy.IsRadioChanged += new EventHandler(_configProxy_IndicationChanged);
            _configProxy.IsConnectedChanged += new EventHandler(_configProxy_IndicationChanged);
            _configProxy.IsHotSpotAutoConnectChanged += new EventHandler(_configProxy_IndicationChanged);
            _configProxy.CanInternetAccessChanged += new EventHandler(_configProxy_CanInternetAccessChanged);
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removing a fresh delegate works because delegates made from the same method on the
            // same instance compare equal.
            _configProxy.IsRadioChanged -= new EventHandler(_configProxy_IndicationChanged);
            _configProxy.IsConnectedChanged -= new EventHandler(_configProxy_IndicationChanged);
            _configProxy.IsHotSpotAutoConnectChanged -= new EventHandler(_configProxy_IndicationChanged);
            _configProxy.CanInternetAccessChanged -= new EventHandler(_configProxy_CanInternetAccessChanged);
        }

        /// <summary>
        /// Radio, connection and auto-connect changes all feed the same three derived flags. So
        /// each change raises all three rather than working out which one moved.
        /// </summary>
        private void _configProxy_IndicationChanged(object sender, EventArgs e)
        {
            Logging.Info("hotspot _configProxy_IndicationChanged");
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("IsHotSpotDisabled");
            RaisePropertyChanged("IsRadioOff");
        }

        private void _configProxy_CanInternetAccessChanged(object sender, EventArgs e)
        {
            // Bindings are notified first, and then the proxy is asked for internet access again.
            RaisePropertyChanged("CanInternetAccess");
            _configProxy.GetInternetAccess();
        }        
        #endregion
    }
}
