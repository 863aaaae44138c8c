/*
 * Shows the outcome of a credential creation. AutoCreateNetworkCredentialViewModel builds a
 * NetworkCredentialCreationResult and navigates here with it as wizard state. OnWizardTo copies
 * its Error and ProfileName into the bindable properties that the page shows.
 */
using System.Linq;
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;
using Brilerel.WirelessNetworkManagement.Models;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    public sealed class CreateNetworkCredentialResultViewModel : ObservableObject, IWizardAware
    {
        /// <summary>
        /// The result taken from the wizard state; it is read only in OnWizardTo.
        /// </summary>
        NetworkCredentialCreationResult CreationResult;

        private bool _error;
        public bool Error
        {
            get
            {
                return _error;
            }
            private set
            {
                if (this._error != value)
                {
                    this._error = value;
                    this.RaisePropertyChanged("Error");
                }
            }
        }


        private string _profileName;
        public string ProfileName
        {
            get
            {
                return _profileName;
            }
            private set
            {
                if (this._profileName != value)
                {
                    this._profileName = value;
                    this.RaisePropertyChanged("ProfileName");
                }
            }
        }


        #region [ IWizardAware Members ]

        //******************************************************************
        /// <summary>
        /// Called when destination wizard page is navigated to.
        /// </summary>
        /// <param name="wizardContext">Wizard context to fill-in</param>
        public void OnWizardTo(WizardContext wizardContext)
        {
            if (wizardContext != null)
            {
                // A state of any other type gives null here.
                this.CreationResult = wizardContext.State as NetworkCredentialCreationResult;
            }

            // The values are copied once on arrival; later changes to the result object are not
            // reflected on the page.
            this.Error = CreationResult.Error;
            this.ProfileName = CreationResult.ProfileName;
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
    }

    /// <summary>
    /// Carries a credential creation outcome between wizard pages. Error is true when the add was
    /// not confirmed before the wait timed out.
    /// </summary>
    public class NetworkCredentialCreationResult
    {
        public NetworkCredentialCreationResult(string profileName, bool error)
        {
            this.ProfileName = profileName;
            this.Error = error;
        }

        public bool Error
        {
            get;
            set;
        }

        public string ProfileName
        {
            get;
            // Fixed at construction, unlike Error, which stays publicly settable.
            private set;
        }
    }

}
