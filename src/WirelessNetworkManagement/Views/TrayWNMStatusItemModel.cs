/*
 * View model for a tray item that lists HotSpot 2.0 networks from the IWNMProxy and lets the user
 * connect or disconnect the selected one. Selecting a network recomputes ExsitNetworkCredential.
 * ConnectCommand does one of three things, depending on what is known of the network's realms: it
 * starts a connection, opens a credential-creation wizard, or asks the proxy to fetch realms
 * first. Each command's enabled state follows the network's IsConnected flag. IsNotConnecting
 * tracks the proxy only between OnNavigatedTo and OnNavigatedFrom, where its event subscription is
 * added and removed.
 */
using System;
using System.Collections.ObjectModel;
using Atheros.Toolkit;
using Atheros.Toolkit.Navigability;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Wizards;

namespace Brilerel.WirelessNetworkManagement.Views {
    public class TrayWNMStatusItemModel : ObservableObject, INavigationAware {

        private readonly ReplaceableSpecializedObservableCollection<object> _activities = new ReplaceableSpecializedObservableCollection<object>();
        /// <summary>
        /// Two wizard services: one opens the connecting view, the other the credential-creation
        /// views.
        /// </summary>
        private readonly Atheros.Toolkit.Wizards.IWizardService _connectNetworkWizardService;
        private readonly Atheros.Toolkit.Wizards.IWizardService _createCredentialWizardService;
        private readonly IWNMProxy _configProxy;
        private HotSpot20Network _selectedNetwork;
        private bool _exsitNetworkCredential;
        private DelegateCommand<object> _connectCommand;
        private DelegateCommand<object> _disconnectCommand;
        public TrayWNMStatusItemModel() {
            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();
            ConnectCommand = new DelegateCommand<object>(Connect, CanConnect);
            DisconnectCommand = new DelegateCommand<object>(Disconnect, CanDisconnect);
            _connectNetworkWizardService = NetworkProfileCreationWizardService.CreateConnectHotSpotWizardService();
            _createCredentialWizardService = NetworkProfileCreationWizardService.CreateAutoConnectCredentialWizardService();
        }

        /// <summary>
        /// Returns the proxy's own collection rather than a snapshot.
        /// </summary>
        public ObservableCollection<HotSpot20Network> NetworkList {
            get { return _configProxy.HotSpotNetworkList; }
        }

        public bool IsAvailble {
            get {
                return _configProxy.IsAvailable && _configProxy.IsCardIn;
            }
        }

        public bool IsNotConnecting {
            get {
                return !_configProxy.IsConnecting;
            }
        }

        public HotSpot20Network SelectedNetwork {
            get {
                return _selectedNetwork;
            }
            set {
                // Reference comparison; assigning the same network again skips both the
                // notification and the credential recheck.
                if (_selectedNetwork != value) {
                    _selectedNetwork = value;
                    RaisePropertyChanged("SelectedNetwork");
                    MakeExsitNetworkCredential();
                }
            }
        }

        /// <summary>
        /// True only when some stored credential's RealName equals the selected network's
        /// NetWorkName. A null selection, an empty credential list or no match all give false.
        /// </summary>
        private void MakeExsitNetworkCredential() {
            if (null==_selectedNetwork) {
                ExsitNetworkCredential = false;
                return ;
            }
            var allCredential = _configProxy.NetworkCredentials;
            if (null != allCredential && 0 != allCredential.Count) {
                foreach (var item in allCredential) {
                    if(item.RealName == SelectedNetwork.NetWorkName) {
                        ExsitNetworkCredential = true;
                        return;
                    }
                }
            }
            ExsitNetworkCredential = false;
        }

        public bool ExsitNetworkCredential {
            get {
                return _exsitNetworkCredential;
            }
            set {
                if (_exsitNetworkCredential != value) {
                    _exsitNetworkCredential = value;
                    RaisePropertyChanged("ExsitNetworkCredential");
                }
            }
        }


        public DelegateCommand<object> ConnectCommand {
            get { return _connectCommand; }
            set {
                if (_connectCommand != value) {
                    _connectCommand = value;
                    RaisePropertyChanged("ConnectCommand");
                }
            }
        }

        private void Connect(object parameter) {
            if (null==SelectedNetwork) {
                return;
            }
            // Realms count as known when the network is flagged as fetched or already carries a
            // non-empty supported-realm list.
            if (SelectedNetwork.RealmFetched||(SelectedNetwork.SupportRealmList!=null&& SelectedNetwork.SupportRealmList.Count!=0)) {
                Logging.Info("passpoint this.SelectedNetwork.RealmFetched == true");
                // With no credential matching a supported realm and EAP method, one must be
                // created first. The auto-create view is used when realms are listed, and the
                // manual create view when the network was fetched with an empty list.
                if (!DCCredentialHelp.CheckExistRealmName(_configProxy.NetworkCredentials, SelectedNetwork)) {
                    if (null != SelectedNetwork.SupportRealmList && 0 != SelectedNetwork.SupportRealmList.Count) {
                        _createCredentialWizardService.GoTo("AutoCreateNetworkCredentialView", SelectedNetwork);

                    } else {
                        _createCredentialWizardService.GoTo("CreateNetworkCredentialView", SelectedNetwork);
                    }
                } else {
                    // The connect request is issued before the connecting view opens with the
                    // network as its state.
                    _configProxy.ConnectNetwork(SelectedNetwork);
                    _connectNetworkWizardService.GoTo("ConnectNetworkCredentialView", SelectedNetwork);
                }
            } else {
                Logging.Info("passpoint this.SelectedNetwork.RealmFetched == false");
                // Realms are unknown, so a fetch is requested and the connecting view opens with
                // the network still unfetched.
                _configProxy.UpdateNetworkRealm();
                _connectNetworkWizardService.GoTo("ConnectNetworkCredentialView", SelectedNetwork);
            }
        }

        private bool CanConnect(object parameter) {
            if (null == SelectedNetwork) {
                return false;
            }
            return !SelectedNetwork.IsConnected;
        }

        public DelegateCommand<object> DisconnectCommand {
            get { return _disconnectCommand; }
            set {
                if (_disconnectCommand != value) {
                    _disconnectCommand = value;
                    RaisePropertyChanged("DisconnectCommand");
                }
            }
        }

        private void Disconnect(object parameter) {
            _configProxy.DisconnectNetwork(SelectedNetwork);

        }

        private bool CanDisconnect(object parameter) {
            if (null == SelectedNetwork) {
                return false;
            }
            return SelectedNetwork.IsConnected;
        }

        #region INavigationAware Members
        /// <summary>
        /// Must be balanced by the removal in OnNavigatedFrom, or the proxy keeps this view model
        /// referenced and keeps raising its notifications.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext) {
            _configProxy.IsConnectingChanged += _configProxy_IsConnectingChanged;
        }

        void _configProxy_IsConnectingChanged(object sender, EventArgs e) {
            RaisePropertyChanged("IsNotConnecting");
        }

        public void OnNavigatedFrom(NavigationContext navigationContext) {
            _configProxy.IsConnectingChanged -= _configProxy_IsConnectingChanged;
           
        }

        #endregion
    }



}
