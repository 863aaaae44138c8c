    /*
     * Code-behind for a tray status view that only loads its XAML. Its attributes register it by
     * name with TrayWNMStatusIndicationModel as its model, tag it TrayStatusItem and give it sort
     * hint "2".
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

        [ViewRegistration("TrayWNMStatusIndication", typeof(TrayWNMStatusIndicationModel))]
        [ViewTags("TrayStatusItem")]
        [ViewSortHint("2")]
        public partial class TrayWNMStatusIndication : UserControl
        {
            public TrayWNMStatusIndication()
            {
                InitializeComponent();
            }
        }
    }
