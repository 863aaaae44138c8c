/*
 * Code-behind for a wizard page, registered as AutoCreateNetworkCredentialView with
 * AutoCreateNetworkCredentialViewModel as its view model. It has no logic beyond loading its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Atheros.Toolkit.Wizards;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Models;
using Atheros.Toolkit;
using Atheros.Toolkit.Diagnostics;
using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    /// <summary>
    /// Interaction logic for AutoCreateNetworkCredentialView.xaml
    /// </summary>
    [WizardPageDefinition("AutoCreateNetworkCredentialView", typeof(AutoCreateNetworkCredentialViewModel))]
    public partial class AutoCreateNetworkCredentialView : Page
    {
        public AutoCreateNetworkCredentialView()
        {
            InitializeComponent();
        }
    }
}
