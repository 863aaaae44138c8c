/*
 * View model for a wizard page that, while shown, holds the proxy's IsConnecting flag set for a
 * named credential. OnWizardTo sets the flag and subscribes to connection, availability and card
 * events. OnWizardFrom clears the flag and detaches the same handlers, so the two must be paired.
 * The wizard is closed through GoTo(null) on cancel, on a new connection, on the proxy becoming
 * unavailable, or on the card being removed.
 */
using System;
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;
using Atheros.Toolkit.Diagnostics;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Properties;
using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    public sealed class ConnectFailNetworkCredentialViewModel : ObservableObject,
                                                            IWizardAware
    {
        /// <summary>
        /// Passed in by the wizard framework. GoTo(null) on it is the exit path used by cancel and
        /// by all three handlers.
        /// </summary>
        private readonly IWizardService WizardService;
        #region data service

        private readonly IWNMProxy _configProxy;

        #endregion       

        public ConnectFailNetworkCredentialViewModel(IWizardService wizardService)
        {
            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();
            WizardService = wizardService;
            this.CancelCommand = new DelegateCommand<object>(this.Cancel, this.CanCancel);
        }

        /// <summary>
        /// Has a public setter but raises no change by itself, which is why OnWizardTo raises it by
        /// hand.
        /// </summary>
        public String CredentialName { get; set; }

        public DelegateCommand<object> CancelCommand { get; private set; }
        
        private void Cancel(object parameter)
        {
            this.WizardService.GoTo(null);
        }
        /// <summary>
        /// Always true, so cancel is never disabled.
        /// </summary>
        private bool CanCancel(object parameter)
        {
            return true;
        }

        public void OnWizardTo(WizardContext wizardContext)
        {
            // A null context is rejected before the flag or any subscription is touched.
            if (wizardContext == null)
                throw new InvalidOperationException();

            // The as-cast yields null when the state is missing or not a string, so the name may
            // be null without an error.
            CredentialName = wizardContext.State as string;
            RaisePropertyChanged("CredentialName");
            Logging.Info("ConnectFailNetworkCredentialViewModel OnWizardTo " + CredentialName);
            _configProxy.IsConnecting = true;
            _configProxy.IsConnectedChanged += new EventHandler(_configProxy_IsConnectedChanged);
            _configProxy.IsAvailbleChanged += Proxy_IsAvailbleChanged;
            _configProxy.IsCardPlugOutOrInChanged += Proxy_IsCardPlugOutOrInChanged;
        }

        /// <summary>
        /// Always returns true, so leaving the page is never refused.
        /// </summary>
        public bool OnWizardFrom(WizardContext wizardContext)
        {
            Logging.Info("ConnectFailNetworkCredentialViewModel OnWizardFrom " + CredentialName);         
            _configProxy.IsConnecting = false;          
            // A fresh delegate removes the earlier one because delegates for the same method and
            // instance compare equal.
            _configProxy.IsConnectedChanged -= new EventHandler(_configProxy_IsConnectedChanged);
            _configProxy.IsAvailbleChanged -= Proxy_IsAvailbleChanged;
            _configProxy.IsCardPlugOutOrInChanged -= Proxy_IsCardPlugOutOrInChanged;
            return true;
        }

        /// <summary>
        /// Any availability change that leaves the proxy available is ignored; only an unavailable
        /// proxy closes the wizard.
        /// </summary>
        private void Proxy_IsAvailbleChanged(object sender, EventArgs e)
        {
            // Quit wizard
                if (_configProxy.IsAvailable)
                {
                    return;
                }
                
            // Close current external wnd
            this.WizardService.GoTo(null);
        }
        /// <summary>
        /// Card events where the card is still in are ignored; only a removed card closes the
        /// wizard.
        /// </summary>
        private void Proxy_IsCardPlugOutOrInChanged(object sender, EventArgs e)
        {
            // Quit wizard
                if (_configProxy.IsCardIn)
                {
                    return;
                }

            // Close current external wnd
            this.WizardService.GoTo(null);
        }

        private void _configProxy_IsConnectedChanged(object sender, EventArgs e)
        {
            // Disconnections are ignored; only becoming connected closes the wizard.
            if (_configProxy.IsConneced)
            {
                Logging.Info("ConnectFailNetworkCredentialViewModel _configProxy_IsConnectedChanged=true");
                // Quit wizard
                this.WizardService.GoTo(null);
            }
        }
    }
}
