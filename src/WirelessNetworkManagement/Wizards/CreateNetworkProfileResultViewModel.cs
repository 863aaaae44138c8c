/*
 * Final wizard step that shows the result of creating a network profile and offers to open that
 * profile for editing. The step receives a NetworkProfileCreationResult as wizard state.
 * EditProfileCommand is enabled only when that result exists and has no error. Running it asks the
 * result's wlan interface to edit the profile by name, with the active window as owner. Edit
 * failures are logged and shown in a localized error box rather than passed on.
 */
using System;
using System.Windows;
using Atheros.DCWlan;
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;
using Brilerel.Infrastructure;


namespace Brilerel.WirelessNetworkManagement.Wizards {

	/// <summary>
	/// Create network profile result view model
	/// </summary>
	public sealed class CreateNetworkProfileResultViewModel : ObservableObject, IWizardAware
	{
        NetworkProfileCreationResult _creationResult;
        DelegateCommand< Object > _editProfileCommand;

        #region Constructors
        public CreateNetworkProfileResultViewModel() {

            // CanEditProfile is checked against CreationResult, which is still null at this point,
            // so the command starts disabled.
            this.EditProfileCommand = new DelegateCommand<Object>( 
                this.EditProfile, this.CanEditProfile );
        }
        #endregion //Constructors

        #region Properties

        #region CreationResult

        public NetworkProfileCreationResult CreationResult
        {
            get { return _creationResult; }
            private set
            {
                if ( _creationResult != value )
                {
                    _creationResult = value;
                    RaisePropertyChanged("CreationResult");
                }
            }
        }

        #endregion //CreationResult

        #region EditProfileCommand

        public DelegateCommand< Object > EditProfileCommand
        {
            get { return _editProfileCommand; }
            private set
            {
                if ( _editProfileCommand != value )
                {
                    _editProfileCommand = value;
                    RaisePropertyChanged("EditProfileCommand");
                }
            }
        }

        private bool CanEditProfile( Object parameter )
        {
            return CreationResult != null && CreationResult.Error == null;
        }

        private void EditProfile( Object paramter )
        {
            // Read into a local once, so the null check and the edit call use the same result.
            NetworkProfileCreationResult creationResult = this.CreationResult;
            if ( creationResult != null )
            {
                try
                {
                    creationResult.PerformEdit();
                }
                catch ( Exception error )
                {
                    // Any exception from PerformEdit ends here, so an edit failure stays on this
                    // wizard page.
                    Logging.Error(
                        "CreateNetworkProfileResultViewModel -> Edit profile failed: {0}",
                        error );

                    string title = ResourceManager.GetLocalization<string>(
                        "/WirelessNetworkManagement/WNWWizardEditProfileErrorTitle" );

                    string message = ResourceManager.GetLocalization<string>(
                        "/WirelessNetworkManagement/WNWWizardEditProfileErrorMessage" );

                    MessageBox.Show( message, title,
                        MessageBoxButton.OK, MessageBoxImage.Error );       
                }
            }
        }

        #endregion //EditProfileCommand

        #endregion //Properties

        #region IWizardAware Members
        public void OnWizardTo( WizardContext wizardContext )
        {
            if ( wizardContext != null )
            {
                // State of another type leaves CreationResult null, which disables editing. A null
                // context keeps the previous result.
                this.CreationResult =
                    wizardContext.State as NetworkProfileCreationResult;
            }        
        }

        public bool OnWizardFrom( WizardContext wizardContext )
        {
            return true;
        }
        #endregion //IWizardAware Members
    }

    public class NetworkProfileCreationResult
    {

        /// <summary>
        /// Error is null on success, and CanEditProfile judges success by that alone.
        /// </summary>
        public NetworkProfileCreationResult( string profileName,
            Exception error, DCWlanVInterface wlanVInterface )
        {
            this.ProfileName = profileName;
            this.Error = error;
            this.WlanVInterface = wlanVInterface;
        }

        /// <summary>
        /// The only property with a public setter, so a result can be marked failed after it is
        /// built.
        /// </summary>
        public Exception Error { get; set; }

        public string ProfileName { get; private set; }

        public DCWlanVInterface WlanVInterface { get; private set; }

        public void PerformEdit()
        {
            // Passes the active window's handle so the edit UI has an owner window.
            this.WlanVInterface.EditProfile(this.ProfileName,
                Application.Current.GetActiveWindowHandle() );
        }
    }

}
