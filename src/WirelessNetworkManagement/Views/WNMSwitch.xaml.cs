/*
 * Marks the WNMSwitch user control with ViewRegistration, pairing the name WNMSwitch with
 * WNMSwitchViewModel, and loads its XAML.
 */
using Atheros.Toolkit.Navigability;
using System.Windows.Controls;

namespace Brilerel.WirelessNetworkManagement.Views
{
    [ViewRegistration("WNMSwitch", typeof(WNMSwitchViewModel))]
    public partial class WNMSwitch : UserControl
    {
        public WNMSwitch()
        {
            InitializeComponent();
        }
    }//end class
}//end namespace
