/*
 * Code-behind for a wizard page registered as CreateNetworkProfileView with
 * CreateNetworkProfileViewModel as its view model. It has no logic beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Atheros.Toolkit.Wizards;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Models;
using Atheros.Toolkit;
using Atheros.Toolkit.Diagnostics;

namespace Brilerel.WirelessNetworkManagement.Wizards
{
    /// <summary>
    /// Interaction logic for CreateNetworkProfileView.xaml
    /// </summary>
    [WizardPageDefinition("CreateNetworkProfileView", typeof(CreateNetworkProfileViewModel))]
    public partial class CreateNetworkProfileView : Page
    {
        public CreateNetworkProfileView()
        {
            InitializeComponent();
        }
    }
}
