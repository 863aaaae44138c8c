using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Atheros.Toolkit;
using Atheros.Toolkit.Diagnostics;
using Brilerel.SocektServer.Services;
using Brilerel.WirelessNetworkManagement.Services;
using Xunit;

/// <summary>
/// The stand-in service on its own port and data folder, and the module's services registered as
/// WirelessNetworkManagementModule.Initialize registers them, with the host's tray service.
/// </summary>
public class ServiceFixture : IDisposable, ITrayDataService
{
    public const string RegistryKey = "HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel";
    public readonly Process Service;
    public readonly WNMProxy Proxy;
    public readonly List<string> Balloons = new List<string>();

    public ServiceFixture()
    {
        string spectral = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spectral");
        string data = Path.Combine(Path.GetTempPath(), "wnm-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.Copy(Path.Combine(spectral, "networks.xml"), Path.Combine(data, "networks.xml"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        RegGetSetHelper.SetValue(RegistryKey, "HotSpotPort", port);
        Service = Process.Start(new ProcessStartInfo(Path.Combine(spectral, "SocketServer.exe"), "0 " + port + " " + data)
        {
            UseShellExecute = false,
            RedirectStandardInput = true
        });

        SynchronizationContext saved = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        Proxy = new WNMProxy();
        SynchronizationContext.SetSynchronizationContext(saved);
        ServiceKit.Register<IWNMProxy>(Proxy);
        ServiceKit.Register<ITrayDataService>(this);
        Activator.CreateInstance(typeof(WNMProxy).Assembly.GetType("Brilerel.WirelessNetworkManagement.Services.NetworkMgrMonitor"), true);
        Until(() => Proxy.IsAvailable && Proxy.HotSpotNetworkList.Count == 3);
    }

    public static void Until(Func<bool> condition)
    {
        Assert.True(SpinWait.SpinUntil(condition, 15000), "timed out");
    }

    /// <summary>
    /// A device event, as the adapter would report it.
    /// </summary>
    public void Device(string line)
    {
        Service.StandardInput.WriteLine(line);
    }

    public void ShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
    {
        lock (Balloons)
        {
            Balloons.Add(tipTitle + "|" + tipText);
        }
    }

    public void Dispose()
    {
        Service.Kill();
    }
}

[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
}
