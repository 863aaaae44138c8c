/*
 * Tests the link between a WNMProxy and the running service from the "service" collection fixture.
 * Each test drives the proxy, or injects device events with ServiceFixture.Device, and then polls
 * with ServiceFixture.Until, because the proxy's lists and flags change asynchronously after the
 * service answers. The constructor makes sure the card is in and three hotspot networks are listed
 * before a test starts. Tests that add credentials or connect remove them or disconnect before
 * ending, so the next test finds the same three networks and no leftover credentials.
 * TrayIndicatorTests instead runs a separate proxy on a UI thread through the UiThreadTests base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brilerel.SocektServer.Services;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Views;
using Xunit;

/// <summary>
/// Puts the class in the "service" collection, so it shares one ServiceFixture with the other
/// classes there, and its tests run one at a time against one service.
/// </summary>
[Collection("service")]
public class ServiceLinkTests : IDisposable
{
    readonly ServiceFixture _service;
    /// <summary>
    /// The fixture's own proxy, so state such as credentials and auto-connect carries over between
    /// tests unless a test restores it.
    /// </summary>
    readonly WNMProxy _proxy;
    /// <summary>
    /// xUnit builds a new instance for each test, so one StoredAutoConnect is made per test and
    /// disposed in Dispose.
    /// </summary>
    readonly StoredAutoConnect _stored = new StoredAutoConnect();

    public ServiceLinkTests(ServiceFixture service)
    {
        _service = service;
        _proxy = service.Proxy;
        // Plugs the card in only when the proxy reports it out. The wait also needs three
        // networks, so a test never starts on a list that is still empty after the plug-in.
        if (!_proxy.IsCardIn)
        {
            _service.Device("CARD_PLUG_IN");
            ServiceFixture.Until(() => _proxy.IsCardIn && _proxy.HotSpotNetworkList.Count == 3);
        }
    }

    public void Dispose()
    {
        _stored.Dispose();
    }

    /// <summary>
    /// Adds an EAP-TTLS credential with user "u" and password "p", then polls until the proxy lists
    /// it. It returns the listed copy, which carries the Id the service assigned, so later steps
    /// can match it by Id. ToArray takes a snapshot before searching, so the search does not run
    /// over a list that may change while it is read.
    /// </summary>
    DCCredential Add(string name, string realm)
    {
        _proxy.AddCredential(new DCCredential { CredentialName = name, RealName = realm, CredentialEapMethod = CREapMethod.EAPTTLS, Username = "u", Password = "p" });
        DCCredential added = null;
        ServiceFixture.Until(() => (added = _proxy.NetworkCredentials.ToArray().FirstOrDefault(c => c.CredentialName == name)) != null);
        return added;
    }

    HotSpot20Network Network(string name)
    {
        // Polls instead of failing, because the network list can be empty for a while as the proxy
        // reloads it after a connect or card change.
        HotSpot20Network network = null;
        ServiceFixture.Until(() => (network = _proxy.HotSpotNetworkList.ToArray().FirstOrDefault(n => n.NetWorkName == name)) != null);
        return network;
    }

    [Fact]
    public void TheProxyLinksAndHoldsTheServiceNetworks()
    {
        Assert.True(_proxy.IsAvailable);
        Assert.Equal(new[] { "Airport Passpoint", "Cafe Hotspot", "Office Guest" }, _proxy.HotSpotNetworkList.Select(n => n.NetWorkName));
        // Index 1 is the second realm in Airport Passpoint's supported list; the wizard tests
        // expect "airport.example" at index 0.
        Assert.Equal("roaming.example", Network("Airport Passpoint").SupportRealmList[1].RealmName);
    }

    [Fact]
    public void CredentialsAreAddedEditedReorderedAndDeleted()
    {
        // Resets the event first, so a signal left from an earlier add cannot satisfy the wait
        // below.
        _proxy.AddCredentialEvent.Reset();
        DCCredential first = Add("list-a", "a.example");
        Assert.True(_proxy.AddCredentialEvent.WaitOne(1000));
        DCCredential second = Add("list-b", "b.example");
        // Ids grow with the order of adding: the second add gets a larger Id than the first.
        Assert.True(second.Id > first.Id);
        Assert.True(_proxy.AddCredentialEvent.WaitOne(1000));

        // Edits a copy made by the copy constructor and sends it with EditCredential. The wait
        // matches on the same Id with the new user name.
        var edited = new DCCredential(second) { Username = "changed" };
        _proxy.EditCredential(edited);
        ServiceFixture.Until(() => _proxy.NetworkCredentials.ToArray().Any(c => c.Id == second.Id && c.Username == "changed"));

        _proxy.SetCredentialPosition(second.Id, second.CredentialName, 0);
        // Checks Count before reading index 0, because the list may be briefly empty while the
        // proxy reloads it.
        ServiceFixture.Until(() => _proxy.NetworkCredentials.Count > 0 && _proxy.NetworkCredentials[0].Id == second.Id);

        _proxy.DeleteCredential(first);
        _proxy.DeleteCredential(second);
        ServiceFixture.Until(() => !_proxy.NetworkCredentials.ToArray().Any(c => c.Id == first.Id || c.Id == second.Id));
        // Only the first list that holds an added name confirms it, so a later add does not wait.
        Assert.False(_proxy.AddCredentialEvent.WaitOne(0));
    }

    [Fact]
    public void FetchingRealmsTellsTheWaitingPageOnceEveryNetworkHasThem()
    {
        // Counts HasFetchedRealmChanged raises. The wait needs exactly one, which shows the event
        // fires once after every network has its realms, not once per network.
        int fetched = 0;
        EventHandler counted = (s, e) => fetched++;
        _proxy.HasFetchedRealmChanged += counted;
        // Marks a page as waiting for realms. The proxy clears the flag again once it has told
        // that page.
        _proxy.WaitedForFetchRealm = true;
        _proxy.UpdateNetworkRealm();
        ServiceFixture.Until(() => fetched == 1);
        _proxy.HasFetchedRealmChanged -= counted;
        Assert.False(_proxy.WaitedForFetchRealm);
        Assert.All(_proxy.HotSpotNetworkList.ToArray(), n => Assert.True(n.RealmFetched));
        // Office Guest has exactly one realm; Single fails on none or several.
        Assert.Equal("guest.example", Network("Office Guest").SupportRealmList.Single().RealmName);
    }

    [Fact]
    public void TheServiceReloadsCredentialsFromItsFile()
    {
        DCCredential saved = Add("file-saved", "file.example");
        string file = Path.Combine(_service.DataFolder, "credentials.xml");
        // Renames the credential inside the service's credentials.xml behind its back.
        // ReadCredentialFromFile makes the service reload the file, and GetAllCredential refreshes
        // the proxy's list. The match is by the unchanged Id with the new name.
        File.WriteAllText(file, File.ReadAllText(file).Replace("file-saved", "file-changed"));
        _proxy.ReadCredentialFromFile();
        _proxy.GetAllCredential();
        ServiceFixture.Until(() => _proxy.NetworkCredentials.ToArray().Any(c => c.Id == saved.Id && c.CredentialName == "file-changed"));
        _proxy.DeleteCredential(saved);
    }

    [Fact]
    public void ConnectSucceedsOnlyWithAMatchingCredential()
    {
        int results = 0;
        // Counts IsConnectDisconnectChanged. Each attempt first records the count in before, so
        // its wait is satisfied only by the event for that attempt.
        EventHandler counted = (s, e) => results++;
        _proxy.IsConnectDisconnectChanged += counted;
        try
        {
            DCCredential airport = Add("connect-airport", "airport.example");
            int before = results;
            _proxy.ConnectNetwork(Network("Airport Passpoint"));
            ServiceFixture.Until(() => results > before);
            Assert.True(_proxy.ConnectResult);
            // After a connect the wait also needs the three networks, so the next step does not
            // run while the proxy is still reloading the list.
            ServiceFixture.Until(() => _proxy.HotSpotNetworkList.Count == 3 && _proxy.IsConneced);

            // Marks a credential with a realm that Office Guest does not offer as the one added
            // for this connect. When the connect fails, the proxy deletes that credential and
            // clears ConnectAddedDcn, as the next lines check.
            _proxy.ConnectAddedDcn = Add("connect-guest", "elsewhere.example");
            before = results;
            _proxy.ConnectNetwork(Network("Office Guest"));
            ServiceFixture.Until(() => results > before);
            Assert.False(_proxy.ConnectResult);
            ServiceFixture.Until(() => !_proxy.NetworkCredentials.ToArray().Any(c => c.CredentialName == "connect-guest"));
            Assert.Null(_proxy.ConnectAddedDcn);

            _proxy.DisconnectNetwork(Network("Airport Passpoint"));
            // A disconnect also reports through ConnectResult, so the test waits for it to turn
            // true again after the failed connect set it false.
            ServiceFixture.Until(() => _proxy.ConnectResult);
            ServiceFixture.Until(() => _proxy.HotSpotNetworkList.Count == 3 && !_proxy.IsConneced);
            _proxy.DeleteCredential(airport);
        }
        finally
        {
            // Unhooks the handler even when an assertion fails, so later tests on the same proxy
            // do not keep raising this closure.
            _proxy.IsConnectDisconnectChanged -= counted;
        }
    }

    /// <summary>
    /// Sets auto-connect and waits until IsHotSpotAutoConnectEnabled is true again. The next test
    /// shows that it turns false while the service has not yet confirmed the change.
    /// </summary>
    void SetAutoConnect(bool value)
    {
        _proxy.SetHotSpotAutoConnect(value);
        ServiceFixture.Until(() => _proxy.IsHotSpotAutoConnectEnabled);
    }

    [Fact]
    public void TheAutoConnectSwitchWaitsForTheServiceAndIsKept()
    {
        // Starts from auto-connect off, so the switch model and menu begin in a known state.
        SetAutoConnect(false);
        var switchModel = new WNMSwitchViewModel();
        var menu = new TrayWNMMenuItemModel();
        switchModel.OnNavigatedTo(null);
        menu.OnNavigatedTo(null);
        var raised = new List<string>();
        switchModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        int menuChanges = 0;
        menu.SetAutoConnectCommand.CanExecuteChanged += (s, e) => menuChanges++;
        var states = new List<string>();
        // States are recorded as "value/enabled" under a lock, and the test reads them under the
        // same lock, because the event may be raised on another thread.
        EventHandler recorded = (s, e) => { lock (states) states.Add(_proxy.IsHotSpotAutoConnect + "/" + _proxy.IsHotSpotAutoConnectEnabled); };
        _proxy.IsHotSpotAutoConnectChanged += recorded;
        Assert.True(switchModel.IsHotSpotAvailable);
        Assert.True(menu.SetAutoConnectCommand.CanExecute(null));
        Assert.False(menu.UnSetAutoConnectCommand.CanExecute(null));

        // Setting the switch changes the proxy's value at once. Enabled turns false until the
        // service confirms, which gives the two states "True/False" and then "True/True".
        switchModel.IsHotSpotAutoConnect = true;
        Assert.True(_proxy.IsHotSpotAutoConnect);
        ServiceFixture.Until(() => { lock (states) return states.Count == 2; });
        _proxy.IsHotSpotAutoConnectChanged -= recorded;
        lock (states) Assert.Equal(new[] { "True/False", "True/True" }, states);
        Assert.Contains("IsHotSpotAutoConnect", raised);
        Assert.True(menuChanges >= 2);
        // The new value is kept in the registry under ServiceFixture.RegistryKey, and a fresh
        // HotSpotData reads it back as on.
        Assert.Equal("True", RegGetSetHelper.GetValue(ServiceFixture.RegistryKey, "IsHotSpotAutoConnect", null).ToString());
        Assert.True(new HotSpotData().IsHotSpotAutoConnect);
        Assert.False(menu.SetAutoConnectCommand.CanExecute(null));
        Assert.True(menu.UnSetAutoConnectCommand.CanExecute(null));

        // Turning auto-connect off through the menu clears the switch model too, once the service
        // has answered.
        menu.UnSetAutoConnectCommand.Execute(null);
        ServiceFixture.Until(() => _proxy.IsHotSpotAutoConnectEnabled);
        Assert.False(switchModel.IsHotSpotAutoConnect);
        Assert.True(menu.SetAutoConnectCommand.CanExecute(null));
        switchModel.OnNavigatedFrom(null);
        menu.OnNavigatedFrom(null);
    }

    /// <summary>
    /// Reports a detected hotspot, then a supplicant state, and waits for the state: the proxy has
    /// handled the detection by then.
    /// </summary>
    void DetectAndWait()
    {
        // Picks whichever of the two states the proxy is not in, so the wait always sees a change.
        // For example, if the current state is Scanning, the next one is Associated.
        HotSpotSupplicantState next = _proxy.HotSpotState.CurrentState == HotSpotSupplicantState.SupplicantState_Scanning
            ? HotSpotSupplicantState.SupplicantState_Associated
            : HotSpotSupplicantState.SupplicantState_Scanning;
        _service.Device("DETECTED_HOTSPOT");
        _service.Device("SUPPLICANT_STATE_CHANGE " + next);
        ServiceFixture.Until(() => _proxy.HotSpotState.CurrentState == next);
    }

    [Fact]
    public void ADetectedHotspotShowsABalloonOnlyWithAutoConnectOn()
    {
        // Balloons are read and cleared under their own lock, because the fixture records them as
        // the service shows them.
        lock (_service.Balloons) _service.Balloons.Clear();
        SetAutoConnect(false);
        DetectAndWait();
        lock (_service.Balloons) Assert.Empty(_service.Balloons);

        SetAutoConnect(true);
        DetectAndWait();
        // Each balloon is recorded as title and text joined by "|". The single entry proves that
        // the earlier detection, made with auto-connect off, showed nothing.
        lock (_service.Balloons) Assert.Equal(new[] { "Hotspot detected|A Hotspot 2.0 network is in range." }, _service.Balloons);
    }

    [Fact]
    public void PullingTheCardOutEmptiesTheListsAndPuttingItInReloadsThem()
    {
        DCCredential kept = Add("card-kept", "airport.example");
        _proxy.ConnectNetwork(Network("Airport Passpoint"));
        ServiceFixture.Until(() => _proxy.HotSpotNetworkList.Count == 3 && _proxy.IsConneced);
        // Internet access is reported separately after the connection, so it gets its own wait
        // before the card is pulled.
        ServiceFixture.Until(() => _proxy.CanInternetAccess);

        _service.Device("CARD_PLUG_OUT");
        // Pulling the card out empties both lists and clears internet access.
        ServiceFixture.Until(() => !_proxy.IsCardIn && _proxy.HotSpotNetworkList.Count == 0 && _proxy.NetworkCredentials.Count == 0 && !_proxy.CanInternetAccess);

        _service.Device("CARD_PLUG_IN");
        // After plug-in the same Id comes back, so the service kept the credential across the
        // pull.
        ServiceFixture.Until(() => _proxy.HotSpotNetworkList.Count == 3 && _proxy.NetworkCredentials.ToArray().Any(c => c.Id == kept.Id));
        // Passing null disconnects whatever network is connected.
        _proxy.DisconnectNetwork(null);
        ServiceFixture.Until(() => _proxy.HotSpotNetworkList.Count == 3 && !_proxy.IsConneced);
        _proxy.DeleteCredential(kept);
    }
}

/// <summary>
/// Checks the tray status indication against the service through the base class's UI-thread proxy,
/// pumping that thread with RunUntil while waiting.
/// </summary>
public class TrayIndicatorTests : UiThreadTests
{
    public TrayIndicatorTests(ServiceFixture service)
        : base(service)
    {
    }

    [Fact]
    public void TheTrayIndicatorFollowsTheService()
    {
        _proxy.SetHotSpotAutoConnect(false);
        // Starts with auto-connect off, so IsHotSpotDisabled is true while the radio is on.
        _ui.RunUntil(() => _proxy.IsHotSpotAutoConnectEnabled);
        var indication = new TrayWNMStatusIndicationModel();
        var raised = new List<string>();
        indication.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        indication.OnNavigatedTo(null);
        // IsRadioOff being raised marks the indication's first update after OnNavigatedTo.
        _ui.RunUntil(() => raised.Contains("IsRadioOff"));
        Assert.True(indication.IsAvailble);
        Assert.True(indication.IsHotSpotDisabled);

        raised.Clear();
        // Turning the radio off through a device event sets IsRadioOff and clears
        // IsHotSpotDisabled, so the indication shows the radio state rather than the auto-connect
        // state.
        _service.Device("GET_RADIO false");
        _ui.RunUntil(() => raised.Contains("IsRadioOff"));
        Assert.True(indication.IsRadioOff);
        Assert.False(indication.IsHotSpotDisabled);
        _service.Device("GET_RADIO true");
        _ui.RunUntil(() => !indication.IsRadioOff);

        Add("indicator-airport", "airport.example");
        _proxy.ConnectNetwork(Network("Airport Passpoint"));
        _ui.RunUntil(() => indication.IsConnected);
        _ui.RunUntil(() => indication.CanInternetAccess);
        Assert.Contains("CanInternetAccess", raised);

        // Disconnects through the base helper and waits for internet access to drop before
        // unhooking the indication and deleting its credential.
        Disconnect();
        _ui.RunUntil(() => !indication.CanInternetAccess);
        indication.OnNavigatedFrom(null);
        Delete("indicator-airport");
    }
}
