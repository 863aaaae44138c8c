/*
 * Tests three things: how TCPHelper picks free ports, how the port helpers read their ports from
 * the registry, and an end-to-end start of the host script. The end-to-end test reads the host's
 * console output, finds the service the host started through /proc, talks to it over TCP, and
 * sends a device event through the host's standard input. The assembly attribute turns off
 * parallel test runs, so tests that share the registry, ports, the service and child processes do
 * not overlap.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Brilerel.SocektServer.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PortTests
{
    [Fact]
    public void FreePortsSkipAPortInUseAndAscend()
    {
        // Finds one free port and holds it with a listener, so the next call has to skip a port
        // that is in use.
        int held = TCPHelper.GetFreePort(8001, 8999, 1)[0];
        var listener = new TcpListener(IPAddress.Loopback, held);
        listener.Start();
        try
        {
            // Starting the search at the held port still gives three distinct, ascending ports,
            // none of them the held one.
            int[] ports = TCPHelper.GetFreePort(held, 8999, 3);
            Assert.DoesNotContain(held, ports);
            Assert.Equal(ports.OrderBy(p => p), ports);
            Assert.Equal(3, ports.Distinct().Count());
            // Asking for zero ports throws ArgumentException.
            Assert.Throws<ArgumentException>(() => TCPHelper.GetFreePort(8001, 8999, 0));
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void PortHelpersReadAnIntAndFallBackToTheirDefaults()
    {
        // SpectralPort is stored as an int and read back. HotSpotPort is stored as the string
        // "8101", and WNMPortHelper gives its default instead, so only an int value counts.
        RegGetSetHelper.SetValue(ServiceFixture.RegistryKey, "SpectralPort", 8100);
        RegGetSetHelper.SetValue(ServiceFixture.RegistryKey, "HotSpotPort", "8101");
        Assert.Equal(8100, SpectralPortHelper.ManagementPort);
        Assert.Equal(WNMPortHelper.DEFAULT_MANAGEMENT_PORT, WNMPortHelper.ManagementPort);
        // With the value removed, SpectralPortHelper falls back to its default.
        Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Atheros\\Brilerel").DeleteValue("SpectralPort");
        Assert.Equal(SpectralPortHelper.DEFAULT_MANAGEMENT_PORT, SpectralPortHelper.ManagementPort);
    }
}

public class StartTests
{
    [Fact]
    public void TheHostStartsTheModuleAndTheServiceItNeeds()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the test binaries until it finds the host script. TrimEnd matters because
        // Path.GetDirectoryName of a path ending in '/' only drops the slash, so without it the
        // loop would stay in the same folder.
        while (!File.Exists(Path.Combine(root, "examples", "Host", "start.sh")))
        {
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        }
        // Auto-connect on, as on a first start; Mono writes its registry file out at a flush.
        var stored = new StoredAutoConnect();
        using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Atheros\\Brilerel"))
        {
            key.SetValue("IsHotSpotAutoConnect", true);
            key.Flush();
        }
        // Redirects standard input and output, so the test can type device events at the host's
        // console and read what it prints.
        var host = Process.Start(new ProcessStartInfo("bash", Path.Combine(root, "examples", "Host", "start.sh"))
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        });
        // Reads one output line and fails if the host prints nothing within 120 seconds.
        Func<string> readLine = () =>
        {
            var read = host.StandardOutput.ReadLineAsync();
            Assert.True(read.Wait(120000), "the host printed nothing");
            return read.Result;
        };
        // The command lines of the services that a host started, read from /proc; a process that
        // has ended has none.
        Func<string[][]> services = () => Directory.GetDirectories("/proc")
            .Select(d => { try { return File.ReadAllText(Path.Combine(d, "cmdline")).Split('\0'); } catch (IOException) { return new string[0]; } })
            .Select(a => a.SkipWhile(w => !w.EndsWith("Brilerel\\spectral\\SocketServer.exe")).ToArray())
            .Where(a => a.Length > 0)
            .ToArray();
        try
        {
            string output = "";
            string line;
            // Collects the output up to the "Credentials:" line. The network list printed before
            // it must name the three service networks.
            while ((line = readLine()) != null && line != "Credentials:")
            {
                output += line + "\n";
            }
            Assert.Contains("Networks:\n  Airport Passpoint\n  Cafe Hotspot\n  Office Guest\n", output);
            Assert.Equal("Credentials:", line);

            // Mono keeps each process's registry in memory, so the stored ports are read from the
            // command line the module gave the service it started.
            string[] arguments = services().Single();
            int spectralPort = int.Parse(arguments[1]);
            int hotSpotPort = int.Parse(arguments[2]);
            Assert.NotEqual(spectralPort, hotSpotPort);
            // Both ports fall within 8001 to 8998, and they differ from each other.
            Assert.InRange(spectralPort, 8001, 8998);
            Assert.InRange(hotSpotPort, 8001, 8998);
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, hotSpotPort);
                var stream = client.GetStream();
                var writer = new StreamWriter(stream) { AutoFlush = true };
                // Asks the service for the radio state over its TCP port. The answer echoes the
                // command followed by the value.
                writer.WriteLine("GET_RADIO");
                Assert.StartsWith("GET_RADIO <boolean>true</boolean>", new StreamReader(stream).ReadLine());
            }

            // A device event typed at the console reaches the service, and its balloon the host.
            host.StandardInput.WriteLine("DETECTED_HOTSPOT");
            // Skips output until the first balloon line, which the host prints with title and text
            // joined by " - ".
            while ((line = readLine()) != null && !line.StartsWith("Balloon:"))
            {
            }
            Assert.Equal("Balloon: Hotspot detected - A Hotspot 2.0 network is in range.", line);
        }
        finally
        {
            // Kills the host if it is still running. It waits up to 30 seconds for the exit, and
            // restores the stored setting before the assertion, so the setting is put back even if
            // the host hangs.
            if (!host.HasExited)
            {
                host.Kill();
            }
            bool exited = host.WaitForExit(30000);
            stored.Dispose();
            Assert.True(exited);
        }
        // After the host ends, waits until no service process it started is left in /proc.
        ServiceFixture.Until(() => services().Length == 0);
    }
}
