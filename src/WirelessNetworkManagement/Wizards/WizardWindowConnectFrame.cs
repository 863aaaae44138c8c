/*
 * Subclasses the toolkit wizard window to override its default style key, so WPF applies a theme
 * style keyed by this type.
 */
using System.Windows;
namespace Brilerel.WirelessNetworkManagement.Wizards
{
    /// <summary>
    /// WizardWindowConnectFrame 
    /// </summary>
    public class WizardWindowConnectFrame :Atheros.Toolkit.Wizards.WizardWindow
    {
        static WizardWindowConnectFrame()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardWindowConnectFrame), new FrameworkPropertyMetadata(typeof(WizardWindowConnectFrame)));
        }
    }
}
