/*
 * Builds a new wireless profile in a wizard page. Bound properties write into one DCProfile,
 * except the security key, which stays in a field until Okay copies it into the profile in the
 * form that the encryption method needs. Changing the authentication method resets the encryption
 * method and may clear the key, and the encryption choice in turn sets auto-connect. OnWizardTo
 * supplies the interface used for the duplicate check and for creation. Okay creates the profile
 * and always moves to the result page with either the profile name or the exception.
 */
namespace Brilerel.WirelessNetworkManagement.Wizards
{
    using System;
    using System.Linq;

    using Atheros.DCWlan;
    using Atheros.Toolkit;
    using Atheros.Toolkit.Wizards;

    using Brilerel.Infrastructure;
    
    //**********************************************************************
    /// <summary>
    /// Implementation of network profile creation wizard view-model.
    /// </summary>
    public sealed class CreateNetworkProfileViewModel : ObservableObject, IWizardAware, IDisposable
    {
        #region [ Instance fields ]

        private readonly IWizardService WizardService;
        private readonly DCProfile NetworkProfile;
        /// <summary>
        /// Taken from the wizard state; CanOkay and Okay both pass it on, so OnWizardTo must have
        /// run first.
        /// </summary>
        private DCWlanVInterface _wlanVInterface;
        /// <summary>
        /// Held apart from the profile, because its target field (a WEP key or the WPA passphrase)
        /// depends on the encryption method chosen at Okay time.
        /// </summary>
        private string _securityKey;
        private DCProfileVerificationResult _profileVerificationResult;

        #endregion

        //******************************************************************
        /// <summary>
        /// Construct a network profile view-model object.
        /// </summary>
        /// <param name="wizardService">Wizard service instance</param>
        public CreateNetworkProfileViewModel(IWizardService wizardService)
        {
            this.WizardService = wizardService;
            this.NetworkProfile = new DCProfile();

            this.OkayCommand = new DelegateCommand<object>(
                this.Okay,
                this.CanOkay);
        }

        #region [ View-model properties ]


        //******************************************************************
        /// <summary>
        /// Gets the SSID that represents the network.
        /// </summary>
        public string Ssid
        {
            get
            {
                return this.NetworkProfile.ssid;
            }
            set
            {
                if (this.NetworkProfile.ssid != value)
                {
                    this.NetworkProfile.ssid = value;
                    // The profile name always follows the SSID, since no other setter here writes
                    // profileName.
                    this.NetworkProfile.profileName = value;
                    this.RaisePropertyChanged("Ssid");
                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets list of supported authentication methods.
        /// </summary>
        public DCAuthMethod[] SupportedAuthenticationMethods
        {
            get
            {
                // Enum.GetValues orders members by value. Take(8) followed by Skip(1) keeps
                // positions 1 to 7, so the first value and any past the eighth are never offered.
                return Enum.GetValues(typeof(DCAuthMethod))
                    .Cast<DCAuthMethod>()
                    .Take(8)
                    .Skip(1)
                    .ToArray();
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets or sets selected authentication method.
        /// </summary>
        public DCAuthMethod AuthenticationMethod
        {
            get
            {
                return this.NetworkProfile.authentication;
            }
            set
            {
                if (this.NetworkProfile.authentication != value)
                {
                    this.NetworkProfile.authentication = value;
                    // The encryption is reset to the first method allowed for the new
                    // authentication, or to Disabled when the list is null or empty. Because the
                    // setter is used, auto-connect is recomputed as well.
                    this.EncryptionMethod = this.SupportedEncryptionMethods?.FirstOrDefault() ?? DCEncryptionMethod.Disabled;

                    this.RaisePropertyChanged("AuthenticationMethod");
                    this.RaisePropertyChanged("SupportedEncryptionMethods");
                    this.RaisePropertyChanged("EncryptionMethod");

                    // These methods clear any typed key. For any other method, such as WpaPsk, the
                    // key is kept.
                    if (value == DCAuthMethod.Open ||
                        value == DCAuthMethod.Wpa2Psk ||
                        value == DCAuthMethod.Wpa2 ||
                        value == DCAuthMethod.Wpa ||
                        value == DCAuthMethod.Open1x)
                    {
                        this.SecurityKey = null;
                    }

                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }
        //******************************************************************
        /// <summary>
        /// Gets list of supported encryption methods.
        /// </summary>
        public DCEncryptionMethod[] SupportedEncryptionMethods
        {
            get
            {
                return DCProfileHelper.ToSupportedEncryptionMethods(this.AuthenticationMethod);
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets or sets selected encryption method.
        /// </summary>
        public DCEncryptionMethod EncryptionMethod
        {
            get
            {
                return this.NetworkProfile.encryption;
            }
            set
            {
                if (this.NetworkProfile.encryption != value)
                {
                    this.NetworkProfile.encryption = value;

                    this.RaisePropertyChanged("EncryptionMethod");

                    // Auto-connect turns on only for encryption methods whose enum value is above
                    // WEPKey, and turns off otherwise, so it overrides the user's earlier choice
                    // each time the encryption changes.
                    this.IsAutoConnect = this.NetworkProfile.encryption > DCEncryptionMethod.WEPKey;
                }
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets or sets security key.
        /// </summary>
        public string SecurityKey
        {
            get
            {
                return this._securityKey;
            }
            set
            {
                if(this._securityKey != value)
                {
                    // The key is not written into the profile here; validation reads it from this
                    // field.
                    this._securityKey = value;

                    this.RaisePropertyChanged("SecurityKey");
                    this.OkayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets or sets selected profile user type.
        /// </summary>
        public DCProfileUserType UserType
        {
            get
            {
                return this.NetworkProfile.userType;
            }
            set
            {
                if (this.NetworkProfile.userType != value)
                {
                    this.NetworkProfile.userType = value;
                    this.RaisePropertyChanged("UserType");
                }
            }
        }       
        //******************************************************************
        /// <summary>
        /// Gets or set isAutoConnect.
        /// </summary>
        public bool IsAutoConnect
        {
            get
            {
                return this.NetworkProfile.autoConnect;
            }
            set
            {
                if (this.NetworkProfile.autoConnect != value)
                {
                    this.NetworkProfile.autoConnect = value;
                        
                    this.RaisePropertyChanged("IsAutoConnect");
                }
            }
        }

        //******************************************************************
        /// <summary>
        /// Gets or sets broadcast flag.
        /// </summary>
        public bool IsBroadcastEnabled
        {
            get
            {
                return this.NetworkProfile.enableBroadcast;
            }
            set
            {
                if(this.NetworkProfile.enableBroadcast != value)
                {
                    this.NetworkProfile.enableBroadcast = value;
                    this.RaisePropertyChanged("IsBroadcastEnabled");
                }
            }
        }
               
         //******************************************************************
        /// <summary>
        /// Gets verification result of profile data.
        /// </summary>
        public DCProfileVerificationResult ProfileVerificationResult
        {
            get
            {
                return this._profileVerificationResult;
            }
            private set
            {
                if(this._profileVerificationResult != value)
                {
                    this._profileVerificationResult = value;
                    this.RaisePropertyChanged("ProfileVerificationResult");                    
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
            if(wizardContext == null)
            {
                throw new InvalidOperationException();
            }

            // A state of any other type leaves the interface null.
            this._wlanVInterface = wizardContext.State as DCWlanVInterface;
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
        
        //******************************************************************
        /// <summary>
        /// Create new network profile.
        /// </summary>
        /// <param name="parameter">Unused</param>
        private void Okay(object parameter)
        {
            // The key must be copied into the profile before creation, because the profile object
            // is what is sent.
            this.SetSecurityKeyToProfile();

            NetworkProfileCreationResult result = null;

            try
            {
                // WpaPsk is written into the profile as Wpa2Psk before creation. The change stays
                // on the object, so AuthenticationMethod reads Wpa2Psk afterwards even if creation
                // fails.
                if (this.NetworkProfile.authentication == DCAuthMethod.WpaPsk)
                {
                    this.NetworkProfile.authentication = DCAuthMethod.Wpa2Psk;
                }

				this._wlanVInterface.CreateProfileUsingNetsh(this.NetworkProfile);

                // On success the result carries the profile name and no exception.
                result = new NetworkProfileCreationResult(
                    this.NetworkProfile.profileName,
                    null,
                    this._wlanVInterface);
            }
            catch (Exception exception)
            {
                Logging.Error("Create network profile failed: {0}", exception);

                // On failure the name is null and the exception is passed on for the result page.
                result = new NetworkProfileCreationResult(
                    null,
                    exception,
                    this._wlanVInterface);
            }

            // Reached on both paths, so the wizard always moves to the result page.
            this.WizardService.GoTo("CreateNetworkProfileResultView", result);
        }

        private bool CanOkay(object parameter)
        {
           
            // The checks run in order and the first failure wins. The duplicate check runs only
            // after the basic fields pass, and the key check only after both earlier checks pass.
            // The stored result lets the view show the reason.
            this.ProfileVerificationResult = DCProfileHelper.VerifyPrimitively(this.NetworkProfile);

            if (this.ProfileVerificationResult == DCProfileVerificationResult.NoError)
            {
                // Uses the interface from OnWizardTo to look for an existing profile matching this
                // one.
                var isDuplicate = DCProfileHelper.GetIsDuplicateProfile(
                    this.NetworkProfile,
                    this._wlanVInterface
                    );

                if (isDuplicate)
                {
                    this.ProfileVerificationResult = DCProfileVerificationResult.DuplicateProfileName;
                }
            }
               
            if (this.ProfileVerificationResult == DCProfileVerificationResult.NoError)
            {
                // The key is checked against the current authentication and encryption pair.
                if (!DCProfileHelper.VerifySecurityKey(this.AuthenticationMethod, this.EncryptionMethod, this.SecurityKey))
                {
                    this.ProfileVerificationResult = DCProfileVerificationResult.InvalidSecurityKey;
                }
            }

            return this.ProfileVerificationResult == DCProfileVerificationResult.NoError;
        }

        #endregion

        //******************************************************************
        /// <summary>
        /// Update network keys or preshared key according to selected encryption method.
        /// </summary>
        private void SetSecurityKeyToProfile()
        {
            var encryption = this.EncryptionMethod;

            // Both WEP variants store the key, converted by ToDCEncryptionKey, in the first key
            // slot.
            if (encryption == DCEncryptionMethod.Wep || encryption == DCEncryptionMethod.WepEncryptionEnabled)
            {
                var key = DCProfileHelper.ToDCEncryptionKey(
                    this.EncryptionMethod, this.SecurityKey);

                this.NetworkProfile.keys[0] = key;
            }
            else if (encryption == DCEncryptionMethod.Tkip || encryption == DCEncryptionMethod.Aes)
            {
                // TKIP and AES store the key text as the pre-shared key. Any other encryption
                // method writes no key at all.
                this.NetworkProfile.wpapsk = this.SecurityKey;
            }
        }

        public void Dispose()
        {
            // Releases the profile object that this view model created in its constructor.
            this.NetworkProfile.Dispose();
        }
    }
}
