using System;
using System.Collections.Concurrent;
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
using Microsoft.Win32;
using Xunit;

/// <summary>
/// The stand-in service on its own port and data folder, and the module's services registered as
/// WirelessNetworkManagementModule.Initialize registers them, with the host's tray service.
/// </summary>
public class ServiceFixture : IDisposable, ITrayDataService
{
    public const string RegistryKey = "HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel";
    public readonly Process Service;
    public readonly int Port;
    public readonly string DataFolder;
    public readonly WNMProxy Proxy;
    public readonly List<string> Balloons = new List<string>();

    public ServiceFixture()
    {
        string spectral = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spectral");
        string data = DataFolder = Path.Combine(Path.GetTempPath(), "wnm-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        File.Copy(Path.Combine(spectral, "networks.xml"), Path.Combine(data, "networks.xml"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Service = Process.Start(new ProcessStartInfo(Path.Combine(spectral, "SocketServer.exe"), "0 " + port + " " + data)
        {
            UseShellExecute = false,
            RedirectStandardInput = true
        });

        Proxy = CreateProxy(null, port);
        ServiceKit.Register<IWNMProxy>(Proxy);
        ServiceKit.Register<ITrayDataService>(this);
        Activator.CreateInstance(typeof(WNMProxy).Assembly.GetType("Brilerel.WirelessNetworkManagement.Services.NetworkMgrMonitor"), true);
        Until(() => Proxy.IsAvailable && Proxy.HotSpotNetworkList.Count == 3);
    }

    /// <summary>
    /// A proxy made on a thread whose SynchronizationContext is the given one, linked to port.
    /// </summary>
    public static WNMProxy CreateProxy(SynchronizationContext context, int port)
    {
        RegGetSetHelper.SetValue(RegistryKey, "HotSpotPort", port);
        SynchronizationContext saved = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            return new WNMProxy();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(saved);
        }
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

/// <summary>
/// The host's UI thread, played by the test's thread: what is posted runs only while the test
/// waits in RunUntil.
/// </summary>
public class UiThread : SynchronizationContext
{
    readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

    public override void Post(SendOrPostCallback d, object state)
    {
        _queue.Add(() => d(state));
    }

    public void RunUntil(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            Action action;
            if (_queue.TryTake(out action, 50))
            {
                action();
            }
            Assert.True(watch.ElapsedMilliseconds < 15000, "timed out");
        }
    }
}

/// <summary>
/// The auto-connect stored when it is made, put back when it is disposed, or deleted where none
/// was; Mono writes its registry file out at the flush. The test classes that change the setting
/// run one at a time (DisableTestParallelization), so one's put-back undoes no other's setting.
/// </summary>
public class StoredAutoConnect : IDisposable
{
    readonly object _stored = RegGetSetHelper.GetValue(ServiceFixture.RegistryKey, "IsHotSpotAutoConnect", null);

    public void Dispose()
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Atheros\\Brilerel"))
        {
            if (_stored == null)
            {
                key.DeleteValue("IsHotSpotAutoConnect", false);
            }
            else
            {
                key.SetValue("IsHotSpotAutoConnect", _stored);
            }
            key.Flush();
        }
    }
}

[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
}
