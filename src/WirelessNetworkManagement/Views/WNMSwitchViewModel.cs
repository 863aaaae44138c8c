/*
 * Exposes the availability and auto-connect settings of the IWNMProxy to a switch view. Every
 * property reads straight through to the proxy. The setter forwards to SetHotSpotAutoConnect
 * without raising a change itself. Bound views learn new values from the proxy's events, which are
 * subscribed only between OnNavigatedTo and OnNavigatedFrom.
 */
using System;
using System.Threading;
using Atheros.Toolkit;
using Atheros.Toolkit.Navigability;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Services;

namespace Brilerel.WirelessNetworkManagement.Views {
    public class WNMSwitchViewModel : ObservableObject, INavigationAware {

        #region Default Constructor
        public WNMSwitchViewModel() {
            SynchronizationContext = SynchronizationContext.Current;
            _iHotSpotProxy = ServiceLocator.GetInstance<IWNMProxy>();
        }
        #endregion //Default Constructor

        #region Properties
        /// <summary>
        /// Needs both the proxy's availability and the card-present flag to be true.
        /// </summary>
        public bool IsHotSpotAvailable {
            get {
                return _iHotSpotProxy.IsAvailable && _iHotSpotProxy.IsCardIn;
            }
        }

        public bool IsHotSpotAutoConnectEnabled {
            get {
                Logging.Info("IsHotSpotAutoConnectEnabled=" + _iHotSpotProxy.IsHotSpotAutoConnectEnabled);
                return _iHotSpotProxy.IsHotSpotAutoConnectEnabled;
            }
        }

        public bool IsHotSpotAutoConnect {
            get {
                Logging.Info("IsHotSpotAutoConnect=" + _iHotSpotProxy.IsHotSpotAutoConnect);
                return _iHotSpotProxy.IsHotSpotAutoConnect;
            }
            // Raises nothing here; the refresh comes from the proxy's IsHotSpotAutoConnectChanged
            // event while navigated to.
            set {
                _iHotSpotProxy.SetHotSpotAutoConnect(value);
            }
        }
        private void RaiseHotSpotAutoConect() {
            RaisePropertyChanged("IsHotSpotAutoConnectEnabled");
            RaisePropertyChanged("IsHotSpotAutoConnect");
        }
        #endregion //Properties

        #region Fields
        readonly IWNMProxy _iHotSpotProxy;
        readonly SynchronizationContext SynchronizationContext;


        #endregion //Fields

        #region INavigationAware Members
        public void OnNavigatedTo(NavigationContext navigationContext) {
            _iHotSpotProxy.IsAvailbleChanged += _iHotSpotProxy_IsCardPlugOutOrInAndAvailbleChanged;
            _iHotSpotProxy.IsCardPlugOutOrInChanged += _iHotSpotProxy_IsCardPlugOutOrInAndAvailbleChanged;
            _iHotSpotProxy.IsHotSpotAutoConnectChanged += _iHotSpotProxy_IsHotSpotAutoConnectChanged;
            // Raised on arrival so views pick up any change made while no handlers were attached.
            RaiseHotSpotAutoConect();
            RaisePropertyChanged("IsHotSpotAvailable");
        }

        public void OnNavigatedFrom(NavigationContext navigationContext) {
            _iHotSpotProxy.IsAvailbleChanged -= _iHotSpotProxy_IsCardPlugOutOrInAndAvailbleChanged;
            _iHotSpotProxy.IsCardPlugOutOrInChanged -= _iHotSpotProxy_IsCardPlugOutOrInAndAvailbleChanged;
            _iHotSpotProxy.IsHotSpotAutoConnectChanged -= _iHotSpotProxy_IsHotSpotAutoConnectChanged;
        }
        #endregion //INavigationAware Members

        void _iHotSpotProxy_IsHotSpotAutoConnectChanged(object sender, EventArgs e) {
            RaiseHotSpotAutoConect();
        }

        /// <summary>
        /// One handler serves both the availability and the card events, because IsHotSpotAvailable
        /// depends on both proxy flags.
        /// </summary>
        void _iHotSpotProxy_IsCardPlugOutOrInAndAvailbleChanged(object sender, EventArgs e) {
            RaisePropertyChanged("IsHotSpotAvailable");
        }
    }
}
