    /*
     * Code-behind for a tray status view that only loads its XAML. Its attributes register it with
     * TrayWNMStatusItemModel, tag it TrayStatusItem and give it sort hint "4".
     */
    namespace Brilerel.WirelessNetworkManagement.Views
    {
        #region Using Directives

        using System.Windows;
        using System.Windows.Controls;
        using Atheros.Toolkit.Navigability;
        using Atheros.Toolkit.Resources;
        using Brilerel.SocektServer.Services;

        #endregion Using Directives

        [ViewRegistration("TrayWNMStatusItem", typeof(TrayWNMStatusItemModel))]
        [ViewTags("TrayStatusItem")]
        [ViewSortHint("4")]
        public partial class TrayWNMStatusItem : UserControl
        {
            public TrayWNMStatusItem()
            {
                InitializeComponent();
            }
        }
    }
