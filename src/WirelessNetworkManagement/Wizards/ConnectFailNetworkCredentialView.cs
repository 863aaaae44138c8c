/*
 * Code-behind for the wizard page registered as ConnectFailNetworkCredentialView with
 * ConnectFailNetworkCredentialViewModel as its view model; it only loads its markup.
 */
using Atheros.Toolkit.Wizards;
using Brilerel.WirelessNetworkManagement.Models;
namespace Brilerel.WirelessNetworkManagement.Wizards
{
    [WizardPageDefinition("ConnectFailNetworkCredentialView", typeof(ConnectFailNetworkCredentialViewModel))]
    public partial class ConnectFailNetworkCredentialView
    {
        public ConnectFailNetworkCredentialView()
        {
            InitializeComponent();
        }
    }
}
