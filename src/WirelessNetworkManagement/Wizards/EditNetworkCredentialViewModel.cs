/*
 * Edits an existing network credential. OnWizardTo builds the working DCCredential from the one
 * passed as wizard state, and every property reads or writes that object, so nothing works before
 * that call. The name, realm and EAP method are read-only, while the user name, password,
 * certificates, access type and auto-connect can be changed. Okay sets the credential type from
 * the EAP method, sends the edit through the proxy, closes the wizard and asks the proxy to reload
 * all credentials. CanOkay runs the shared credential validation on each relevant change.
 */
namespace Brilerel.WirelessNetworkManagement.Wizards
{
    using System;
    using System.Security.Cryptography.X509Certificates;

    using Atheros.Toolkit;
    using Atheros.Toolkit.Wizards;

    using Brilerel.Infrastructure;
    using Brilerel.WirelessNetworkManagement.Models;
    using Brilerel.WirelessNetworkManagement.Services;

    //**********************************************************************
    /// <summary>
    /// Implementation of network credential wizard view-model.
    /// </summary>
    public sealed class EditNetworkCredentialViewModel : ObservableObject, IWizardAware
    {
        #region [ Static fields ]

        #endregion

        #region [ Instance fields ]

        private readonly IWizardService WizardService;
        /// <summary>
        /// Stays null until OnWizardTo receives a DCCredential state, so every property getter
        /// depends on that call.
        /// </summary>
        private DCCredential _networkCredential;
        private DCCredentialVerificationResult _credentialVerificationResult;
        /// <summary>
        /// Resolved in the constructor, so it is available before any wizard navigation.
        /// </summary>
        private IWNMProxy _configProxy = null;

        #endregion

        //******************************************************************
        /// <summary>
        /// Construct a network credential view-model object.
        /// </summary>
        /// <param name="wizardService">Wizard service instance</param>
        public EditNetworkCredentialViewModel(IWizardService wizardService)
        {
            this._configProxy = ServiceLocator.GetInstance<IWNMProxy>();

            this.WizardService = wizardService;
            this.OkayCommand = new DelegateCommand<object>(
                this.Okay,
                this.CanOkay);
        }

        #region [ View-model properties ]

        /// <summary>
        /// Read-only here, so an edit cannot rename the credential.
        /// </summary>
        public string CredentialName
        {
            get
            {
                return this._networkCredential.CredentialName;
            }
        }

        public string RealName
        {
            get
            {
                return this._networkCredential.RealName;
            }
        }

        /// <summary>
        /// The fixed list of EAP methods, not one limited to a realm.
        /// </summary>
        public CREapMethod[] SupportedCREapMethods
        {
            get
            {
                return GetConstData.GetCREapMethodList();
            }
        }

        /// <summary>
        /// Read-only, so the type that Okay sets always follows the method the credential was
        /// loaded with.
        /// </summary>
        public CREapMethod SelectedCREapMethod
        {
            get
            {
                return this._networkCredential.CredentialEapMethod;
            }
        }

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
                return X509Help.FindX509WithThumbprint(this.TrustRootCertList, this._networkCredential.CaCert);
            }
            set
            {
                if (this._networkCredential.CaCert != value.Thumbprint)
                {
                    // Only the certificate's thumbprint is stored in CaCert.
                    this._networkCredential.CaCert = value.Thumbprint;
                    this.RaisePropertyChanged("SelectTrustRootCert");
                }
            }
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
                    // A changed user name can change the validation outcome, so CanOkay is
                    // re-evaluated.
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


        //**********************************************************************
        /// <summary>
        /// Gets verification result of network credential data.
        /// </summary>
        public DCCredentialVerificationResult CredentialVerificationResult
        {
            get
            {
                return this._credentialVerificationResult;
            }
            // Written only by CanOkay, so it shows the outcome of the latest validation run.
            private set
            {
                if (this._credentialVerificationResult != value)
                {
                    this._credentialVerificationResult = value;
                    this.RaisePropertyChanged("CredentialVerificationResult");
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


        #endregion


        #region [ IWizardAware Members ]

        //******************************************************************
        /// <summary>
        /// Called when destination wizard page is navigated to.
        /// </summary>
        /// <param name="wizardContext">Wizard context to fill-in</param>
        public void OnWizardTo(WizardContext wizardContext)
        {            
            // A missing context is rejected outright instead of leaving the page without a
            // credential.
            if (wizardContext == null)
            {
                throw new InvalidOperationException();
            }

            // A state of any other type leaves the working credential unchanged, which is null on
            // a first visit.
            var networkCredential = wizardContext.State as DCCredential;
            if (networkCredential != null)
            {
                // A new DCCredential is built from the state, and edits go to that new object.
                this._networkCredential = new DCCredential(networkCredential);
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
            return true;
        }


        #endregion

        #region [ Commands ]

        public DelegateCommand<object> OkayCommand { get; private set; }
        
        //**********************************************************************
        /// <summary>
        /// Triggering OK at edit credential page.
        /// </summary>
        private void Okay(object parameter)
        {
            // TLS uses a certificate and TTLS uses a user name and password. Any other method
            // keeps its current Type.
            if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTLS)
            {
                this._networkCredential.Type = CredentialType.CredType_Cert;
            }
            else if (this._networkCredential.CredentialEapMethod == CREapMethod.EAPTTLS)
            {
                this._networkCredential.Type = CredentialType.CredType_UserNamePassword;
            }

            // The edit is sent before the wizard closes; the reload of all credentials follows
            // afterwards.
            this._configProxy.EditCredential(this._networkCredential);

            this.WizardService.GoTo(null);

            this._configProxy.GetAllCredential();
        }

        private bool CanOkay(object parameter)
        {
            // Unlike credential creation, this passes no existing credential list and false as the
            // flag, so the name is not checked against the other credentials here.
            this.CredentialVerificationResult = DCCredentialHelp.VerifyCredentialData(
                this._networkCredential, null, false);

            return this.CredentialVerificationResult == DCCredentialVerificationResult.NoError;
        }

        #endregion
    }
}
