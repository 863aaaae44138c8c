/*
 * Wizard step shown while a HotSpot 2.0 connection is in progress for the network passed as wizard
 * state. On entry it subscribes to proxy events and sets IsConnecting; if realms are not yet
 * fetched, it also waits for the fetch. On exit it undoes these steps. When realms arrive it
 * either connects or hands over to the credential-creation wizard. When the connect attempt
 * reports back, it closes and shows the failure view if the connection did not succeed. Losing
 * availability or the card closes the wizard.
 */
using System;
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;


namespace Brilerel.WirelessNetworkManagement.Wizards
{
    public sealed class ConnectNetworkCredentialViewModel : ObservableObject, IWizardAware
    {
        private readonly IWizardService WizardService;
        private DelegateCommand<object> _cancelCommand;
        private IWNMProxy _configProxy;
        private HotSpot20Network SelectedNetwork;
        private readonly IWizardService _createCredentialWizardService;

        public ConnectNetworkCredentialViewModel(IWizardService wizardService)
        {
            WizardService = wizardService;
            _createCredentialWizardService = NetworkProfileCreationWizardService.CreateAutoConnectCredentialWizardService();
            this.CancelCommand = new DelegateCommand<object>(Cancel, CanCancel);
        }

        public string CredentialName { get; set; }

        public DelegateCommand<object> CancelCommand
        {
            get { return _cancelCommand; }
            private set { _cancelCommand = value; }
        }

        private void Cancel(object parameter)
        {
            WizardService.GoTo(null);
        }

        private bool CanCancel(object parameter)
        {
            return true;
        }

        public void OnWizardTo(WizardContext wizardContext)
        {
            if (wizardContext == null)
            {
                throw new InvalidOperationException();
            }
            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();
            // State must be a non-null HotSpot20Network, because RealmFetched is read from it
            // below.
            SelectedNetwork = wizardContext.State as HotSpot20Network;

            this.CredentialName = SelectedNetwork != null ? SelectedNetwork.NetWorkName : null;
            RaisePropertyChanged("CredentialName");
            _configProxy.IsAvailbleChanged += Proxy_IsAvailbleChanged;
            _configProxy.IsCardPlugOutOrInChanged += Proxy_IsCardPlugOutOrInChanged;
            _configProxy.IsConnectDisconnectChanged += Proxy_IsConnectDisconnectChanged;
            // WaitedForFetchRealm and the fetch subscription are set only for unfetched networks.
            // OnWizardFrom repeats the same RealmFetched test to undo them.
            if (!SelectedNetwork.RealmFetched)
            {
                _configProxy.WaitedForFetchRealm = true;
                _configProxy.HasFetchedRealmChanged += _configProxy_HasFetchedRealmChanged;
            }
            
            Logging.Info("ConnectNetworkCredentialViewModel OnWizardTo " + this.CredentialName);
            // Cleared again in OnWizardFrom, whichever way the step is left.
            _configProxy.IsConnecting = true;

        }

        public bool OnWizardFrom(WizardContext wizardContext)
        {
            _configProxy.IsAvailbleChanged -= Proxy_IsAvailbleChanged;
            _configProxy.IsCardPlugOutOrInChanged -= Proxy_IsCardPlugOutOrInChanged;
            _configProxy.IsConnectDisconnectChanged -= Proxy_IsConnectDisconnectChanged;
            if (!SelectedNetwork.RealmFetched)
            {
                _configProxy.WaitedForFetchRealm = false;
                _configProxy.HasFetchedRealmChanged -= _configProxy_HasFetchedRealmChanged;
            }
            Logging.Info("ConnectNetworkCredentialViewModel OnWizardFrom " + this.CredentialName);
            _configProxy.IsConnecting = false;
            // A null context or state, as from Cancel's GoTo(null), means the step ended without a
            // completed connect, so the pending connection is dropped.
            if (null == wizardContext || null == wizardContext.State)
            {
                _configProxy.DisconnectNetwork(SelectedNetwork);
                Logging.Info("hotspot ConnectNetworkCredentialViewModel DisconnectNetwork=" + SelectedNetwork.NetWorkName);
            }

            return true;
        }


        private void Proxy_IsAvailbleChanged(object sender, EventArgs e)
        {
            if (!_configProxy.IsAvailable)
            {
                WizardService.GoTo(null);

            }
        }

        void _configProxy_HasFetchedRealmChanged(object sender, EventArgs e)
        {
            if (_configProxy.HotSpotNetworkList == null || _configProxy.HotSpotNetworkList.Count == 0)
            {
                WizardService.GoTo(null);
                WizardService.GoTo("ConnectFailNetworkCredentialView", CredentialName);
                return;
            }
            // The network is found again by name in the refreshed list, and a new HotSpot20Network
            // is built from the match so that its realm data is the fetched one.
            HotSpot20Network network = null;
            foreach (var item in _configProxy.HotSpotNetworkList)
            {
                if (item.NetWorkName.Equals(this.CredentialName))
                {
                    network = new HotSpot20Network(item);
                    break;
                }
            }
            // If the list is empty or no network has the name, the step closes and the failure
            // view opens with the network name.
            if (null == network)
            {
                WizardService.GoTo(null);
                WizardService.GoTo("ConnectFailNetworkCredentialView", CredentialName);
                return;

            }
            // With no matching credential, this step closes and the creation wizard receives the
            // refreshed network. It opens the auto-create view when realms were found.
            if (!DCCredentialHelp.CheckExistRealmName(_configProxy.NetworkCredentials, network))
            {
                Logging.Info("passpoint _configProxy_HasFetchedRealmChanged==false");
                WizardService.GoTo(null);
                network.RealmFetched = true;
                if (null != network.SupportRealmList && 0 != network.SupportRealmList.Count)
                {
                    _createCredentialWizardService.GoTo("AutoCreateNetworkCredentialView", network);
                }
                else
                {
                    _createCredentialWizardService.GoTo("CreateNetworkCredentialView", network);
                }
            }
            else
            {
                Logging.Info("passpoint _configProxy_HasFetchedRealmChanged==true");
                // A matching credential lets the connection proceed; this step stays open until
                // Proxy_IsConnectDisconnectChanged closes it.
                _configProxy.ConnectNetwork(network);
            }
        }

        private void Proxy_IsCardPlugOutOrInChanged(object sender, EventArgs e)
        {
            if (!_configProxy.IsCardIn)
            {
                WizardService.GoTo(null);
            }
        }
        private void Proxy_IsConnectDisconnectChanged(object sender, EventArgs e)
        {
            // Closes the step with a non-null state object, unlike Cancel; OnWizardFrom
            // disconnects only when the state is null.
            WizardService.GoTo(null, new object());
            // The failure view opens only when both the connect result and the connected flag are
            // false.
            if (!_configProxy.ConnectResult && !_configProxy.IsConneced)
            {
                WizardService.GoTo("ConnectFailNetworkCredentialView", this.CredentialName);
            }
            // The network list is refreshed whatever the outcome.
            _configProxy.GetAllNetwork();
        }
    }
}
