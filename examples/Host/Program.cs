// The host's part and no more: it registers its tray service, starts the module as the host does,
// prints what the proxy holds once it is linked and each balloon that comes. It reads none of its
// input, which the service it started shares and reads as device events; it ends when it is
// interrupted or killed.
using System;
using System.Threading;
using System.Windows.Forms;
using Atheros.Toolkit;
using Atheros.Toolkit.Diagnostics;
using Brilerel.WirelessNetworkManagement;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;

class ConsoleTray : ITrayDataService
{
    public void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
    {
        Console.WriteLine("Balloon: " + tipTitle + " - " + tipText);
    }
}

static class Program
{
    static void Main()
    {
        ServiceKit.Register<ITrayDataService>(new ConsoleTray());
        new WirelessNetworkManagementModule().Initialize(null);
        IWNMProxy proxy = ServiceLocator.GetInstance<IWNMProxy>();
        // The radio state is asked for after the lists, so its answer comes once they are in.
        proxy.IsAvailbleChanged += (s, e) =>
        {
            if (proxy.IsAvailable)
            {
                proxy.GetRadio();
            }
        };
        EventHandler print = null;
        print = (s, e) =>
        {
            proxy.IsRadioChanged -= print;
            Console.WriteLine("Networks:");
            foreach (HotSpot20Network network in proxy.HotSpotNetworkList)
            {
                Console.WriteLine("  " + network.NetWorkName + (network.IsConnected ? " (connected)" : ""));
            }
            Console.WriteLine("Credentials:");
            foreach (DCCredential credential in proxy.NetworkCredentials)
            {
                Console.WriteLine("  " + credential.CredentialName + " (" + credential.RealName + ", " + credential.CredentialEapMethod + ")");
            }
        };
        proxy.IsRadioChanged += print;
        Thread.Sleep(Timeout.Infinite);
    }
}
