/*
 * Code-behind for a wizard page registered as CreateNetworkCredentialView with
 * CreateNetworkCredentialViewModel. It only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Atheros.Toolkit.Wizards;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    /// <summary>
    /// Interaction logic for CreateNetworkCredentialView.xaml
    /// </summary>
    [WizardPageDefinition("CreateNetworkCredentialView", typeof(CreateNetworkCredentialViewModel))]
    public partial class CreateNetworkCredentialView : Page
    {
        public CreateNetworkCredentialView()
        {
            InitializeComponent();
        }
    }
}
