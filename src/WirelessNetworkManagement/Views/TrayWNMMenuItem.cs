/*
 * Code-behind for a menu item. It is tagged TrayContextMenuItem and registered as TrayWNMMenuItem
 * with TrayWNMMenuItemModel as its model. It only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Atheros.Toolkit.Navigability;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Services;

namespace Brilerel.WirelessNetworkManagement.Views
{
    /// <summary>
    /// Interaction logic for TrayWNMMenuItem.xaml
    /// </summary>
    [ViewTags("TrayContextMenuItem")]
    [ViewRegistration("TrayWNMMenuItem", typeof(TrayWNMMenuItemModel))]
    public partial class TrayWNMMenuItem : MenuItem
    {
        public TrayWNMMenuItem()
        {
            InitializeComponent();                        
        }        
    }
}
