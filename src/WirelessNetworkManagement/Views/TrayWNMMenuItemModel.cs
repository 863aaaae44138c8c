/*
 * A tray menu view model with two commands that switch hotspot auto-connect on and off through an
 * IWNMProxy taken from the service locator. Each command is enabled only while the proxy is
 * available, a card is in and auto-connect may be changed, and then only when the current setting
 * is the opposite one, so at most one is enabled at a time. While the view is navigated to, a
 * proxy change event makes both commands re-query their enabled state.
 */
namespace Brilerel.WirelessNetworkManagement.Views
{
    #region Using Directives

    using System;
    using Atheros.Toolkit;
    using Atheros.Toolkit.Navigability;
    using Brilerel.WirelessNetworkManagement.Services;
    #endregion Using Directives

    public class TrayWNMMenuItemModel : ObservableObject, INavigationAware
    {
        readonly IWNMProxy _configProxy;

        public TrayWNMMenuItemModel()
        {
            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();
            SetAutoConnectCommand = new DelegateCommand<object>(SetAutoConnect, CanSetAutoConnect);
            UnSetAutoConnectCommand = new DelegateCommand<object>(UnSetAutoConnect, CanUnSetAutoConnect);
        }

        #region Commands

             #region SetAutoConnectCommand

        public DelegateCommand<object> SetAutoConnectCommand { get; set; }

        void SetAutoConnect(object parameter)
        {
            _configProxy.SetHotSpotAutoConnect(true);
        }

        bool CanSetAutoConnect(object parameter)
        {
            return _configProxy.IsAvailable && _configProxy.IsCardIn && !_configProxy.IsHotSpotAutoConnect
                 && _configProxy.IsHotSpotAutoConnectEnabled;
        }

        #endregion SetAutoConnectCommand

                    #region UnSetAutoConnectCommand

        public DelegateCommand<object> UnSetAutoConnectCommand { get; set; }

        void UnSetAutoConnect(object parameter)
        {
            _configProxy.SetHotSpotAutoConnect(false);
        }

        bool CanUnSetAutoConnect(object parameter)
        {
            return _configProxy.IsAvailable && _configProxy.IsCardIn && _configProxy.IsHotSpotAutoConnect
                 && _configProxy.IsHotSpotAutoConnectEnabled;
        }

        #endregion UnSetAutoConnectCommand
        #endregion Commands

        void OnConfigProxyIsHotSpotAutoConnectChanged(object sender, EventArgs e)
        {
            // Both commands read the same setting, so both must be refreshed together.
            SetAutoConnectCommand.RaiseCanExecuteChanged();
            UnSetAutoConnectCommand.RaiseCanExecuteChanged();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // This is paired with the unsubscribe in OnNavigatedFrom. Without the subscription,
            // the commands keep a stale enabled state after the setting changes elsewhere.
            _configProxy.IsHotSpotAutoConnectChanged += OnConfigProxyIsHotSpotAutoConnectChanged;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _configProxy.IsHotSpotAutoConnectChanged -= OnConfigProxyIsHotSpotAutoConnectChanged;
        }
    }
}
