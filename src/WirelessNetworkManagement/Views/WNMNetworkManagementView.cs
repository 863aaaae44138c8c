/*
 * Code-behind for the network management view. It is registered with WNMNetworkManagementViewModel
 * and CacheMode "Singleton", and only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Atheros.Toolkit.Navigability;

namespace Brilerel.WirelessNetworkManagement.Views
{
    /// <summary>
    /// Interaction logic for WNMNetworkManagementView.xaml
    /// </summary>
    [ViewRegistration("WNMNetworkManagementView", typeof(WNMNetworkManagementViewModel), CacheMode = "Singleton")]
    public partial class WNMNetworkManagementView : UserControl
    {
        public WNMNetworkManagementView()
        {
            InitializeComponent();
        }
    }
}
