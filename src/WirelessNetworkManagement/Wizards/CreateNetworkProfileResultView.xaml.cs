    /*
     * Code-behind that only loads the XAML of a wizard page, tied to
     * CreateNetworkProfileResultViewModel by its attribute. The profile creation wizard service
     * registers this page.
     */
    namespace Brilerel.WirelessNetworkManagement.Wizards
    {
        #region Using Directives

        using System.Windows.Controls;
        using Atheros.Toolkit.Wizards;

        #endregion Using Directives

        [WizardPageDefinition("CreateNetworkProfileResultView", typeof(CreateNetworkProfileResultViewModel))]
        public partial class CreateNetworkProfileResultView : Page
        {
            #region Constructors

            public CreateNetworkProfileResultView()
            {
                InitializeComponent();
            }
            #endregion Constructors
        }
    }
