/*
 * Collects a Hotspot 2.0 credential and saves it. OnWizardTo takes the network from the wizard
 * state and resolves the proxy that the other members need. Bound properties write straight into
 * one DCCredential. Picking a realm sets the realm name, the allowed EAP methods and, until the
 * user types one, the credential name. The EAP method and CA certificate decide whether the access
 * type may change. Okay adds the credential, then either connects and opens the connect wizard or,
 * with no network, waits on a pool thread for the add event and posts the outcome back to show the
 * result page.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;

using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    public sealed class AutoCreateNetworkCredentialViewModel : ObservableObject, IWizardAware
    {
        #region
        private readonly IWizardService WizardService;
        /// <summary>
        /// The one credential that every bound property reads and writes directly; Okay hands this
        /// same instance to the proxy and to ConnectAddedDcn.
        /// </summary>
        private readonly DCCredential _networkCredential;
        /// <summary>
        /// Assigned in OnWizardTo. Okay, CanOkay and WaitForCredentialAdded all dereference it, so
        /// they need that call to have run first.
        /// </summary>
        private IWNMProxy _configProxy = null;
        /// <summary>
        /// Hotspot taken from the wizard state; when it is null, Okay waits for the add result
        /// instead of connecting.
        /// </summary>
        private HotSpot20Network _selectedNetwork;

        /// <summary>
        /// Context of the thread that builds the view model; the pool-thread wait posts
        /// HandleAddCredentialResult back onto it.
        /// </summary>
        private SynchronizationContext SynchronizationContext;
        /// <summary>
        /// Set once this page is left, so a wait result that arrives later does not navigate the
        /// wizard.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// Trusted roots of the local machine store, loaded in OnWizardTo; only a CA certificate
        /// found here lets the user change the access type.
        /// </summary>
        X509Certificate2Collection TrustRootCertListLocalMachine;
        #endregion

        public AutoCreateNetworkCredentialViewModel(IWizardService wizardService)
        {
            // Captured here because WaitForCredentialAdded runs on a pool thread and has no
            // context of its own.
            SynchronizationContext = SynchronizationContext.Current;
            this.WizardService = wizardService;
            this._networkCredential = new DCCredential();
            // CanOkay is re-queried through RaiseCanExecuteChanged whenever a field it validates
            // changes.
            this.OkayCommand = new DelegateCommand<object>(
                this.Okay,
                this.CanOkay);
        }

        #region  * View - model properties *

        /// <summary>
        /// Becomes true after the first real change to CredentialName, and from then on realm
        /// selection no longer overwrites the name.
        /// </summary>
        private bool _hasUserCredentialName = false;
        public string CredentialName
        {
            get
            {
                return this._networkCredential.CredentialName;
            }
            set
            {
                if (this._networkCredential.CredentialName != value)
                {
                    this._networkCredential.CredentialName = value;
                    this.RaisePropertyChanged("CredentialName");
                    // The realm setter writes the name into the credential directly, not through
                    // this property, so only a user edit sets the flag.
                    _hasUserCredentialName = true;
                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Reads the combined list that OnWizardTo builds with CombineSupportRealmList, so it needs
        /// a selected network.
        /// </summary>
        public ObservableCollection<HotSpot20NetworkSupportInfoCombine> SupportRealmList
        {
            get
            {
                return _selectedNetwork.SupportRealmListCombine;
            }
        }

        private HotSpot20NetworkSupportInfoCombine _selectRealmItem;
        public HotSpot20NetworkSupportInfoCombine SelectRealmItem
        {
            get
            {
                return _selectRealmItem;
            }
            set
            {
                if(_selectRealmItem!=value)
                {
                   _selectRealmItem = value;
                   // The realm's name is stored as the credential's RealName.
                   this._networkCredential.RealName = _selectRealmItem.RealmName;

                    // The allowed methods are replaced before the check below, so the current
                    // method is tested against the new realm's list.
                    this.SupportedCREapMethods = _selectRealmItem.SupportedCREapMethods;
                    if(!this.SupportedCREapMethods.Contains<CREapMethod>(this.SelectedCREapMethod))
                    {
                        // Going through the property runs its side effects: it enables the access
                        // type choice for TTLS, or rechecks the CA certificate for any other
                        // method.
                        this.SelectedCREapMethod = this.SupportedCREapMethods[0];
                    }

                   this.RaisePropertyChanged("SelectRealmItem");
                    if (!_hasUserCredentialName)
                    {
                        // This only pre-fills the name. The field is written directly, so
                        // _hasUserCredentialName stays false and the next realm can replace it
                        // again.
                        this._networkCredential.CredentialName = _selectRealmItem.RealmName;
                        this.RaisePropertyChanged("CredentialName");
                    }
                   this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private CREapMethod[] _supportedCREapMethods;
        public CREapMethod[] SupportedCREapMethods
        {
            get
            {
                return _supportedCREapMethods;
            }
            set
            {
                if(this._supportedCREapMethods!=value)
                {
                    this._supportedCREapMethods = value;
                    this.RaisePropertyChanged("SupportedCREapMethods");  
                }
            }
        }
   
        public CREapMethod SelectedCREapMethod
        {
            get
            {
                return this._networkCredential.CredentialEapMethod;
            }
            set
            {
                if (this._networkCredential.CredentialEapMethod != value)
                {
                    this._networkCredential.CredentialEapMethod = value;

                    this.RaisePropertyChanged("SelectedCREapMethod");

                    // TTLS always allows changing the access type, whatever CA certificate is
                    // selected.
                    if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTTLS)
                    {
                        this.CanChangeUserType = true;
                        this.RaisePropertyChanged("CanChangeUserType"); 
                    }
                    else ////tls need check
                    {
                        // Any other method, such as TLS, allows the change only when the CA
                        // certificate check passes.
                        CheckSelectTrustRootCertPrivate(this._networkCredential.CaCert);
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the current user trusted root store on every get; SelectTrustRootCert also
        /// calls this each time it is read.
        /// </summary>
        public X509Certificate2Collection TrustRootCertList
        {
            get
            {
                return X509Help.GetTrustRootCurrentUserCertList();
            }
        }

        public X509Certificate2 SelectTrustRootCert
        {
            get
            {
               // Looks up the stored thumbprint in the current user list; the result is null when
               // no CA is chosen or the certificate is not in that store.
               X509Certificate2 result= X509Help.FindX509WithThumbprint(this.TrustRootCertList, this._networkCredential.CaCert);

                if(result!=null)
                {
                    Logging.Info("SelectTrustRootCert!=null");
                    Logging.Info("SelectTrustRootCert.result.Subject=" + result.Subject);
                    Logging.Info("SelectTrustRootCert.ToString()=" + result.ToString());
                    Logging.Info("SelectTrustRootCert.ToBoolean().ToString()=" + result.ToBoolean().ToString());
                   
                }
                else
                {
                    Logging.Info("SelectTrustRootCert==null");
                }

                return result;
            }
            set
            {
                if (this._networkCredential.CaCert != value.Thumbprint)
                {
                    // Only the thumbprint is kept in the credential; the certificate object is
                    // looked up again on each read.
                    this._networkCredential.CaCert = value.Thumbprint;
                    this.RaisePropertyChanged("SelectTrustRootCert");

                    CheckSelectTrustRootCertPrivate(this._networkCredential.CaCert);
                }
            }
        }
        /// <summary>
        /// Sets CanChangeUserType from the CA thumbprint. It is true when the thumbprint matches a
        /// certificate in the local machine root list or is null (no CA chosen). Otherwise it is
        /// false and the access type is forced to per user. For example, a CA that is found only in
        /// the current user store gives false, so UserType becomes CredAccessType_PerUser.
        /// </summary>
        private void CheckSelectTrustRootCertPrivate(string thumbprint)
        {
            bool canEdit = false;
            if (TrustRootCertListLocalMachine != null && TrustRootCertListLocalMachine.Count > 0)
            {
                foreach (X509Certificate2 item in TrustRootCertListLocalMachine)
                {
                    // string.Equals is an ordinal, case-sensitive comparison, so the thumbprint
                    // must match the store's form exactly.
                    if (item.Thumbprint.Equals(thumbprint))
                    {
                        canEdit = true;
                    }
                }
            }

            if (thumbprint == null)
            {
                canEdit = true;
            }

            CanChangeUserType = canEdit;
            this.RaisePropertyChanged("CanChangeUserType");

            // The access type is forced only when editing is blocked. When editing is allowed, the
            // user's previous choice is kept.
            if (CanChangeUserType == false)
            {
                UserType = CredentialAccessType.CredAccessType_PerUser;
            }
        }

        /// <summary>
        /// An auto-property that raises no notification itself, so every writer raises
        /// CanChangeUserType by hand.
        /// </summary>
        public Boolean CanChangeUserType
        {
            get;
            set;
        }
 
        public X509Certificate2Collection PersonalCertList
        {
            get
            {
                return X509Help.GetPersonalCurrentUserCertList();
            }
        }

        public X509Certificate2 SelectPersonalCert
        {
            get
            {
                return X509Help.FindX509WithThumbprint(this.PersonalCertList, this._networkCredential.ClientCert);
            }
            set
            {
                // As with the CA certificate, only the thumbprint is stored in ClientCert.
                if (this._networkCredential.ClientCert != value.Thumbprint)
                {
                    this._networkCredential.ClientCert = value.Thumbprint;
                    this.RaisePropertyChanged("SelectPersonalCert");
                }
            }
        }
 
        public string UserName
        {
            get
            {
                return this._networkCredential.Username;
            }
            set
            {
                if (this._networkCredential.Username != value)
                {
                    this._networkCredential.Username = value;
                    this.RaisePropertyChanged("UserName");
                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Password
        {
            get
            {
                return this._networkCredential.Password;
            }
            set
            {
                if (this._networkCredential.Password != value)
                {
                    this._networkCredential.Password = value;
                    this.RaisePropertyChanged("Password");
                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public CredentialAccessType UserType
        {
            get
            {
                return this._networkCredential.AccessType;
            }
            set
            {
                if (this._networkCredential.AccessType != value)
                {
                    this._networkCredential.AccessType = value;

                    this.RaisePropertyChanged("UserType");
                }
            }
        }

        public bool IsAutoConnect
        {
            get
            {
                return this._networkCredential.AutoConnect;
            }
            set
            {
                if (this._networkCredential.AutoConnect != value)
                {
                    this._networkCredential.AutoConnect = value;

                    this.RaisePropertyChanged("IsAutoConnect");
                }
            }
        }

        public string Creator
        {
            get
            {
                return this._networkCredential.Creator;
            }
            set
            {
                if (this._networkCredential.Creator != value)
                {
                    this._networkCredential.Creator = value;

                    this.RaisePropertyChanged("Creator");
                    // The creator is part of the validated data, so the Okay command is
                    // re-evaluated.
                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }


        private DCCredentialVerificationResult _credentialVerificationResult;
        /// <summary>
        /// Written only by CanOkay, so it shows the outcome of the latest validation run.
        /// </summary>
        public DCCredentialVerificationResult CredentialVerificationResult
        {
            get
            {
                return this._credentialVerificationResult;
            }
            private set
            {
                if (this._credentialVerificationResult != value)
                {
                    this._credentialVerificationResult = value;
                    this.RaisePropertyChanged("CredentialVerificationResult");
                }
            }
        }

        #endregion

        #region  *IWizard Members*
        //******************************************************************
        /// <summary>
        /// Called when destination wizard page is navigated to.
        /// </summary>
        /// <param name="wizardContext">Wizard context to fill-in</param>
        public void OnWizardTo(WizardContext wizardContext)
        {
            // The local machine list is loaded before any certificate check can run; until then
            // the check passes only when no CA thumbprint is set.
            TrustRootCertListLocalMachine = X509Help.GetTrustRootLocalMachineCertList();
            // A fresh visit starts with the access type editable.
            CanChangeUserType = true;

            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();

            if (wizardContext != null)
            {
                // Any other state type leaves _selectedNetwork null, which sends Okay down the
                // wait-for-result path.
                this._selectedNetwork = wizardContext.State as HotSpot20Network;

                if (this._selectedNetwork != null)
                {
                    // Builds the list that SupportRealmList returns.
                    this._selectedNetwork.CombineSupportRealmList();
                }
            }
        }

        //******************************************************************
        /// <summary>
        /// Called when source wizard page is navigated from.
        /// </summary>
        /// <param name="wizardContext">Returned wizard context</param>
        /// <returns>False to cancel navigation, true to continue</returns>
        public bool OnWizardFrom(WizardContext wizardContext)
        {
            // Stops a pending HandleAddCredentialResult from navigating away from whatever page
            // follows.
            _isClosing = true;

            return true;
        }
        #endregion

        #region Commands
        public DelegateCommand<object> OkayCommand { get; private set; }

        private void Okay(object parameter)
        {
            // The credential type follows the EAP method: TLS uses a certificate and TTLS uses a
            // user name and password. Any other method leaves Type unchanged.
            if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTLS)
            {
                this._networkCredential.Type = CredentialType.CredType_Cert;
            }
            else if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTTLS)
            {
                this._networkCredential.Type = CredentialType.CredType_UserNamePassword;
            }
            // The event is reset before the add, so a signal left from an earlier add does not
            // count as a success, and a quick confirmation of this one is kept for the wait.
            _configProxy.AddCredentialEvent.Reset();
            this._configProxy.AddCredential(this._networkCredential);

            // Without a network there is nothing to connect, so the result page is shown once the
            // add is confirmed or the wait times out.
            if (this._selectedNetwork == null)
            {
                // Disables Okay so the same credential cannot be submitted again while the wait
                // runs.
                _canOk = false;
                this.OkayCommand.RaiseCanExecuteChanged();

                ThreadPool.QueueUserWorkItem(WaitForCredentialAdded);
                return;
            }

            // The connect request is sent before the wizards switch, and ConnectAddedDcn is set
            // only after the connect wizard has been opened.
            this._configProxy.ConnectNetwork(this._selectedNetwork);
            var connectService = NetworkProfileCreationWizardService.CreateConnectHotSpotWizardService();

            // Closes this wizard and then opens the hotspot connect wizard at its credential page,
            // with the same network as state.
            this.WizardService.GoTo(null);
            connectService.GoTo("ConnectNetworkCredentialView", _selectedNetwork);

            this._configProxy.ConnectAddedDcn = this._networkCredential;            
        }

        /// <summary>
        /// Cleared only on the wait path; nothing here sets it back to true.
        /// </summary>
        bool _canOk = true;
        private bool CanOkay(object parameter)
        {
            // Validation compares the credential against the proxy's existing credentials. Because
            // it writes CredentialVerificationResult, the view can show why Okay is disabled.
            this.CredentialVerificationResult = DCCredentialHelp.VerifyCredentialData(
                this._networkCredential, this._configProxy.NetworkCredentials,true);

            return this.CredentialVerificationResult == DCCredentialVerificationResult.NoError&&_canOk;
        }

        /// <summary>
        /// Runs on a pool thread, waits for the proxy to signal that the add finished, and passes
        /// whether it was signalled to the UI context.
        /// </summary>
        private void WaitForCredentialAdded(object o)
        {
            // The base wait is 3 seconds. Each credential above 100 adds 0.01 s, and
            // Convert.ToInt32 rounds half to even. For example, 250 credentials give 4.5, which
            // rounds to 4 seconds, and 350 give 5.5, which rounds to 6.
            int waitTimeSpan = 3;
            if (this._configProxy.NetworkCredentials != null
                && this._configProxy.NetworkCredentials.Count > 100)
            {
                waitTimeSpan = Convert.ToInt32(waitTimeSpan + (this._configProxy.NetworkCredentials.Count - 100) * 0.01);
            }

            Logging.Info("WaitForCredentialAdded, waitTimeSpan=" + waitTimeSpan);

            // Returns true if the event was set within the timeout and false if the wait timed
            // out.
            var result = this._configProxy.AddCredentialEvent.WaitOne(new TimeSpan(0,0,0, waitTimeSpan));
            
            // Post is asynchronous, so the result is handled later on the captured context, after
            // _isClosing may already be set.
            this.SynchronizationContext.Post(HandleAddCredentialResult, result);
        }

 
        /// <summary>
        /// Runs on the captured context with the boolean from WaitOne.
        /// </summary>
        private void HandleAddCredentialResult(object res)
        {
            // The page has already been left, so nothing is shown.
            if (this._isClosing)
            {
                return;
            }

            // An unsignalled wait is reported as an error under the credential's current name.
            var creationResult = new NetworkCredentialCreationResult(this._networkCredential.CredentialName, !((bool)res));

            this.WizardService.GoTo("CreateNetworkCredentialResultView", creationResult);
        }
        #endregion
    }
}
