    /*
     * Code-behind for a navigation item view that only loads its XAML. It is registered by name
     * without a model type, tagged NavigationItem and given sort hint "2".
     */
    namespace Brilerel.WirelessNetworkManagement
    {
        #region Using Directives

        using System.Windows.Controls;
        using Atheros.Toolkit.Navigability;
        using Atheros.Toolkit.Resources;

        #endregion Using Directives

        [ViewTags("NavigationItem")]
        [ViewRegistration("WNMNavigationItemView")]
        [ViewSortHint("2")]
        public partial class WNMNavigationItemView : UserControl
        {
            public WNMNavigationItemView()
            {
                InitializeComponent();
            }
        }
    }
