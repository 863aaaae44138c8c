/*
 * Code-behind for a wizard page registered as EditNetworkCredentialView with
 * EditNetworkCredentialViewModel. It only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace Brilerel.WirelessNetworkManagement.Wizards
{
    /// <summary>
    /// Interaction logic for EditNetworkCredentialView.xaml
    /// </summary>
    [Atheros.Toolkit.Wizards.WizardPageDefinition("EditNetworkCredentialView", typeof(EditNetworkCredentialViewModel))]
    public partial class EditNetworkCredentialView:Page
    {
        public EditNetworkCredentialView()
        {
            InitializeComponent();
        }
    }
}
