/*
 * Collects the fields of a new DCCredential from wizard pages and submits it through IWNMProxy.
 * Each bound property writes straight into the one credential object and, where it affects
 * validation, re-runs OkayCommand's check, which also publishes the verification result.
 * OnWizardTo must run before Okay, because it fetches the proxy, loads the local machine root
 * certificates and, when the wizard state is a HotSpot20Network, prefills the name. Okay then
 * either waits on a thread-pool thread for the proxy's AddCredentialEvent and posts the outcome
 * back to show the result page, or, for a hotspot network, connects and switches to the connect
 * wizard.
 */
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    public sealed class CreateNetworkCredentialViewModel : ObservableObject, IWizardAware
    {
        private readonly IWizardService WizardService;

        // Network credential information model
        private readonly DCCredential _networkCredential;

        // Save current selected network of hotspot 2.0 
        private HotSpot20Network _selectedNetwork = null;

        // configure proxy
        private IWNMProxy _configProxy;

        /// <summary>
        /// Captured in the constructor so WaitForCredentialAdded can post its result back to the
        /// thread that created the view model.
        /// </summary>
        private SynchronizationContext SynchronizationContext = null;

        // flag to indicate whether wizard is closing.
        private bool _isClosing = false;

        /// <summary>
        /// Root certificates from the local machine store, loaded in OnWizardTo; until then it is
        /// null, which CheckSelectTrustRootCertPrivate treats as an empty list.
        /// </summary>
        private X509Certificate2Collection TrustRootCertListLocalMachine = null;

        // Indicate user edit realm name or not.
        private bool _hasUserEditRealName = false;
        // result of credential
        private DCCredentialVerificationResult _credentialVerificationResult;

        /// <summary>
        /// Starts from an empty DCCredential that every property below edits directly; OkayCommand
        /// is created here because several setters raise its change event.
        /// </summary>
        public CreateNetworkCredentialViewModel(IWizardService wizardService)
        {
            SynchronizationContext = SynchronizationContext.Current;

            this.WizardService = wizardService;

            this._networkCredential = new DCCredential();

            this.OkayCommand = new DelegateCommand<object>(Okay, CanOkay);
        }

        #region cred -- Credential Name
        /// <summary>
        /// Until the user edits the realm, each new name is also copied into RealName. The copy
        /// writes the model field directly, so it does not set the flag that the RealName setter
        /// sets.
        /// </summary>
        public string CredentialName
        {
            get { return this._networkCredential.CredentialName; }
            set
            {
                if (this._networkCredential.CredentialName != value)
                {
                    this._networkCredential.CredentialName = value;
                    this.RaisePropertyChanged("CredentialName");

                    //update realm with credential name
                    if (!_hasUserEditRealName)
                    {
                        this._networkCredential.RealName = value;
                        this.RaisePropertyChanged("RealName");
                    }

                    OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region cred -- Credential Realm
        public string RealName
        {
            get { return this._networkCredential.RealName; }
            set
            {
                if (this._networkCredential.RealName != value)
                {
                    //user gives realm , now does not update it
                    _hasUserEditRealName = true;

                    this._networkCredential.RealName = value;
                    this.RaisePropertyChanged("RealName");

                    OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region cred -- Credential Eap Method
        public CREapMethod[] SupportedCREapMethods
        {
            get { return GetConstData.GetCREapMethodList(); }
        }

        /// <summary>
        /// EAP-TTLS always allows choosing the user type; any other method re-checks the stored CA
        /// thumbprint, which may force the per-user type.
        /// </summary>
        public CREapMethod SelectedCREapMethod
        {
            get { return this._networkCredential.CredentialEapMethod; }
            set
            {
                if (this._networkCredential.CredentialEapMethod != value)
                {
                    this._networkCredential.CredentialEapMethod = value;
                    this.RaisePropertyChanged("SelectedCREapMethod");

                    // keep the same with eap method page.EAP-TTLS can has
                    // account based on certificate.
                    if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTTLS)
                    {
                        CanChangeUserType = true;
                        this.RaisePropertyChanged("CanChangeUserType");
                    }
                    else
                    {
                        CheckSelectTrustRootCertPrivate(this._networkCredential.CaCert);
                    }
                }
            }
        }
        #endregion

        #region cred -- Credential Trust Root Certificate
        /// <summary>
        /// Calls X509Help on every read. This list comes from the current-user root store, while
        /// the check that enables the user type uses the local machine store.
        /// </summary>
        public X509Certificate2Collection TrustRootCertList
        {
            get { return X509Help.GetTrustRootCurrentUserCertList(); }
        }
        /// <summary>
        /// Resolves the stored CA thumbprint against the current-user root list on each read, and
        /// returns null when nothing matches.
        /// </summary>
        public X509Certificate2 SelectTrustRootCert
        {
            get
            {
                X509Certificate2 result = X509Help.FindX509WithThumbprint(TrustRootCertList, _networkCredential.CaCert);

                if (result != null)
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
                    this._networkCredential.CaCert = value.Thumbprint;

                    this.RaisePropertyChanged("SelectTrustRootCert");

                    CheckSelectTrustRootCertPrivate(this._networkCredential.CaCert);
                }
            }
        }

        /// <summary>
        /// Allows the user type choice only when the thumbprint exactly matches, case-sensitively,
        /// that of a local machine root certificate, or when no CA is set. Example: a CA found only
        /// in the current-user store gives false, so UserType is forced to per-user.
        /// </summary>
        private void CheckSelectTrustRootCertPrivate(string thumbprint)
        {
            bool have = false;
            if (TrustRootCertListLocalMachine != null && TrustRootCertListLocalMachine.Count > 0)
            {
                foreach (X509Certificate2 item in TrustRootCertListLocalMachine)
                {
                    if (item.Thumbprint.Equals(thumbprint))
                    {
                        have = true;
                    }
                }
            }

            if (null == thumbprint)
            {
                have = true;
            }

            CanChangeUserType = have;
            this.RaisePropertyChanged("CanChangeUserType");

            if (!CanChangeUserType)
            {
                this.UserType = CredentialAccessType.CredAccessType_PerUser;
            }
        }
        #endregion

        #region cred -- Credential Verification Property
        /// <summary>
        /// Plain auto-property with no notification, so every writer raises CanChangeUserType
        /// itself.
        /// </summary>
        public bool CanChangeUserType
        {
            get;
            set;
        }
        #endregion

        #region cred -- Personal Certificate
        public X509Certificate2Collection PersonalCertList
        {
            get { return X509Help.GetPersonalCurrentUserCertList(); }
        }
        /// <summary>
        /// Same lookup pattern as SelectTrustRootCert, but with the stored client certificate
        /// thumbprint and the current-user personal store.
        /// </summary>
        public X509Certificate2 SelectPersonalCert
        {
            get
            {
                return X509Help.FindX509WithThumbprint(PersonalCertList, _networkCredential.ClientCert);
            }
            set
            {
                if (this._networkCredential.ClientCert != value.Thumbprint)
                {
                    this._networkCredential.ClientCert = value.Thumbprint;
                    this.RaisePropertyChanged("SelectPersonalCert");
                }
            }
        }
        #endregion

        #region cred -- Credential Username
        public string UserName
        {
            get { return this._networkCredential.Username; }
            set
            {
                if (this._networkCredential.Username != value)
                {
                    this._networkCredential.Username = value;
                    this.RaisePropertyChanged("UserName");

                    OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region cred -- Credential Password
        public string Password
        {
            get { return this._networkCredential.Password; }
            set
            {
                if (this._networkCredential.Password != value)
                {
                    this._networkCredential.Password = value;
                    this.RaisePropertyChanged("Password");

                    OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region cred -- Credential User Type
        public CredentialAccessType UserType
        {
            get { return this._networkCredential.AccessType; }
            set
            {
                if (this._networkCredential.AccessType != value)
                {
                    this._networkCredential.AccessType = value;

                    this.RaisePropertyChanged("UserType");
                }
            }
        }
        #endregion

        #region cred -- Credential Auto Connnect
        public bool IsAutoConnect
        {
            get { return this._networkCredential.AutoConnect; }
            set
            {
                if (this._networkCredential.AutoConnect != value)
                {
                    this._networkCredential.AutoConnect = value;
                    this.RaisePropertyChanged("IsAutoConnect");
                }
            }
        }
        #endregion

        #region cred -- Credential Authenticator
        public string Creator
        {
            get { return this._networkCredential.Creator; }
            set
            {
                if (this._networkCredential.Creator != value)
                {
                    this._networkCredential.Creator = value;
                    this.RaisePropertyChanged("Creator");

                    OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region cred -- Credential Verification Property
        public DCCredentialVerificationResult CredentialVerificationResult
        {
            get
            {
                return _credentialVerificationResult;
            }
            private set
            {
                if (_credentialVerificationResult != value)
                {
                    this._credentialVerificationResult = value;
                    this.RaisePropertyChanged("CredentialVerificationResult");
                }
            }
        }
        #endregion

        #region WizardAware Members
        /// <summary>
        /// Sets CanChangeUserType to true without raising a notification. The proxy is fetched
        /// before the name is prefilled, because the CredentialName setter refreshes OkayCommand,
        /// whose check reads the proxy.
        /// </summary>
        public void OnWizardTo(WizardContext wizardContext)
        {
            TrustRootCertListLocalMachine = X509Help.GetTrustRootLocalMachineCertList();

            CanChangeUserType = true;

            _configProxy = ServiceLocator.GetInstance<IWNMProxy>();

            if (wizardContext != null)
            {
                _selectedNetwork = wizardContext.State as HotSpot20Network;
                if (_selectedNetwork != null)
                {
                    CredentialName = _selectedNetwork.NetWorkName;
                }
            }
        }

        /// <summary>
        /// Marks the view model as closing so that a late add result from WaitForCredentialAdded is
        /// ignored; leaving is never refused.
        /// </summary>
        public bool OnWizardFrom(WizardContext wizardContext)
        {
            this._isClosing = true;
            return true;
        }
        #endregion

        #region Command -- Okay
        /// <summary>
        /// Cleared when an add without a hotspot network starts; nothing in this class sets it
        /// back, so Okay stays disabled for the rest of this view model's life.
        /// </summary>
        private bool _canOk = true;
        private DelegateCommand<object> _okayCommand;
        public DelegateCommand<object> OkayCommand
        {
            get { return _okayCommand; }
            private set { _okayCommand = value; }
        }

        /// <summary>
        /// Sets the credential type from the EAP method: EAP-TLS gives a certificate credential,
        /// EAP-TTLS a username and password one, and other methods keep the current type.
        /// </summary>
        private void Okay(object parameter)
        {
            if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTLS)
            {
                this._networkCredential.Type = CredentialType.CredType_Cert;
            }
            else if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTTLS)
            {
                this._networkCredential.Type = CredentialType.CredType_UserNamePassword;
            }

            // Reset before AddCredential, so a signal left from an earlier add does not count
            // and a quick confirmation of this one is kept for the wait below.
            this._configProxy.AddCredentialEvent.Reset();
            _configProxy.AddCredential(this._networkCredential);

            // Without a hotspot network, Okay is disabled and the proxy's confirmation is awaited
            // off the UI thread.
            if (this._selectedNetwork == null)
            {
                _canOk = false;
                OkayCommand.RaiseCanExecuteChanged();
                ThreadPool.QueueUserWorkItem(new WaitCallback(WaitForCredentialAdded));
            }
            else
            {
                // For a hotspot network nothing is awaited: the proxy is asked to connect, this
                // wizard is sent GoTo(null), and the connect wizard opens with the same network.
                _configProxy.ConnectNetwork(this._selectedNetwork);

                IWizardService wizardServiceConnect = NetworkProfileCreationWizardService.CreateConnectHotSpotWizardService();

                this.WizardService.GoTo(null);
                wizardServiceConnect.GoTo("ConnectNetworkCredentialView", this._selectedNetwork);

                _configProxy.ConnectAddedDcn = this._networkCredential;
            }

        }

        /// <summary>
        /// Runs the full verification on every can-execute query and stores the result, so the
        /// bound CredentialVerificationResult updates with each refresh.
        /// </summary>
        private bool CanOkay(object parameter)
        {
            //DCCredentialVerificationResult include Creator name and Ca certificate.
            //It is difference to management page. We does not check it. 
            this.CredentialVerificationResult = DCCredentialHelp.VerifyCredentialData(this._networkCredential, _configProxy.NetworkCredentials, true);
            return this.CredentialVerificationResult == DCCredentialVerificationResult.NoError && _canOk;
        }

        /// <summary>
        /// Waits 3 seconds for up to 100 stored credentials, plus 0.01 second for each credential
        /// above 100, and Convert.ToInt32 rounds .5 to the nearest even number. Example: 250
        /// credentials give 4.5, rounded to 4; 350 give 5.5, rounded to 6.
        /// </summary>
        private void WaitForCredentialAdded(object o)
        {
            int waitTime = 3;

            if (_configProxy.NetworkCredentials != null && _configProxy.NetworkCredentials.Count > 100)
            {
                waitTime = Convert.ToInt32(3 + (_configProxy.NetworkCredentials.Count - 100) * 0.01);
            }

            Logging.Info("WaitForCredentialAdded, waitTimeSpan=" + waitTime.ToString());

            bool result = _configProxy.AddCredentialEvent.WaitOne(new TimeSpan(0, 0, 0, waitTime));
            // The wait result goes back through Post, so navigation happens on the captured
            // context rather than on the pool thread.
            SynchronizationContext.Post(new SendOrPostCallback(HandleAddCredentialResult), result);
        }

        /// <summary>
        /// The creation result's second argument is true when the wait timed out.
        /// </summary>
        private void HandleAddCredentialResult(object res)
        {
            if (_isClosing)
            {
                return;
            }
            NetworkCredentialCreationResult data = new NetworkCredentialCreationResult(this._networkCredential.CredentialName, (bool)res == false);
            this.WizardService.GoTo("CreateNetworkCredentialResultView", data);
        }
        #endregion
    }
}
