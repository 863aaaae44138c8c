    /*
     * Code-behind that only loads the XAML of a wizard page, tied to
     * ConnectNetworkCredentialViewModel by its attribute. The connect-hotspot wizard service
     * registers this page.
     */
    namespace Brilerel.WirelessNetworkManagement.Wizards
    {
        #region Using Directives

        using System.Windows.Controls;
        using Atheros.Toolkit.Wizards;

        #endregion Using Directives

        [WizardPageDefinition("ConnectNetworkCredentialView", typeof(ConnectNetworkCredentialViewModel))]
        public partial class ConnectNetworkCredentialView : Page
        {
            #region Constructors

            public ConnectNetworkCredentialView()
            {
                InitializeComponent();
            }
            #endregion Constructors
        }
    }
