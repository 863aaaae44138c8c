/*
 * Code-behind for a wizard page registered as CreateNetworkCredentialResultView with
 * CreateNetworkCredentialResultViewModel. It only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Atheros.Toolkit.Wizards;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    /// <summary>
    /// Interaction logic for CreateNetworkCredentialResultView.xaml
    /// </summary>
    [WizardPageDefinition("CreateNetworkCredentialResultView", typeof(CreateNetworkCredentialResultViewModel))]
    public partial class CreateNetworkCredentialResultView : Page 
    {
        public CreateNetworkCredentialResultView()
        {
            InitializeComponent();
        }
    }
}
