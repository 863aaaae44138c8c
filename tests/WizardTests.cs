/*
 * Tests the wizard page view models the way the host runs them. UiThreadTests gives each test its
 * own proxy, linked to the fixture's service port, whose events come on a UiThread. It registers
 * that proxy in ServiceKit as IWNMProxy, so pages that look it up use it, and Dispose puts back
 * the fixture's proxy and the saved synchronization context. Pages send the user on through a
 * RecordingWizardService, and tests read its Visits: pairs of a target view key and the value
 * passed with it. Waits use _ui.RunUntil, which keeps the UI thread running so that proxy updates
 * arrive while the test waits.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Atheros.Toolkit;
using Atheros.Toolkit.Wizards;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.WirelessNetworkManagement.Services;
using Brilerel.WirelessNetworkManagement.Wizards;
using Xunit;

/// <summary>
/// View models as the host runs them: made on its UI thread, with a proxy whose events come on
/// that thread, and wizard services that record where each page sends the user.
/// </summary>
[Collection("service")]
public abstract class UiThreadTests : IDisposable
{
    protected readonly ServiceFixture _service;
    protected readonly UiThread _ui = new UiThread();
    protected readonly WNMProxy _proxy;
    protected readonly RecordingWizardService _wizard = new RecordingWizardService();
    /// <summary>
    /// The context that was current when the test began; Dispose sets it back.
    /// </summary>
    readonly SynchronizationContext _saved = SynchronizationContext.Current;
    /// <summary>
    /// Made per test, like the one in ServiceLinkTests, and disposed with the test.
    /// </summary>
    readonly StoredAutoConnect _stored = new StoredAutoConnect();

    protected UiThreadTests(ServiceFixture service)
    {
        _service = service;
        // A second proxy just for this test, linked to the same service port but delivering its
        // events through _ui.
        _proxy = ServiceFixture.CreateProxy(_ui, service.Port);
        // Makes _ui current, so code that captures SynchronizationContext.Current posts to the UI
        // thread.
        SynchronizationContext.SetSynchronizationContext(_ui);
        // The radio state is the last answer of those the proxy asks for when it links.
        bool radio = false;
        _proxy.IsRadioChanged += (s, e) => radio = true;
        _ui.RunUntil(() => radio && _proxy.HotSpotNetworkList.Count == 3);
        // Registered only once the link has finished, so pages never find a proxy with empty
        // lists.
        ServiceKit.Register<IWNMProxy>(_proxy);
    }

    public void Dispose()
    {
        // Puts the fixture's proxy back in ServiceKit for classes that run after this one.
        ServiceKit.Register<IWNMProxy>(_service.Proxy);
        SynchronizationContext.SetSynchronizationContext(_saved);
        _stored.Dispose();
    }

    /// <summary>
    /// Puts a recording service where NetworkProfileCreationWizardService keeps the named one, as
    /// its windows are WPF.
    /// </summary>
    protected static RecordingWizardService ReplaceWizardService(string property)
    {
        var recording = new RecordingWizardService();
        // Sets the non-public static property by reflection, because the page reaches that wizard
        // service only through it.
        typeof(NetworkProfileCreationWizardService).GetProperty(property, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, recording);
        return recording;
    }

    protected DCCredential Stored(string name)
    {
        // Returns null when no credential has the name; Add and Delete poll on that.
        return _proxy.NetworkCredentials.FirstOrDefault(c => c.CredentialName == name);
    }

    protected DCCredential Add(string name, string realm)
    {
        _proxy.AddCredential(new DCCredential { CredentialName = name, RealName = realm, CredentialEapMethod = CREapMethod.EAPTTLS, Username = "u", Password = "p" });
        _ui.RunUntil(() => Stored(name) != null);
        return Stored(name);
    }

    protected void Delete(string name)
    {
        _proxy.DeleteCredential(Stored(name));
        _ui.RunUntil(() => Stored(name) == null);
    }

    protected HotSpot20Network Network(string name)
    {
        // Unlike the polling version in ServiceLinkTests, First throws if the network is missing.
        // The constructor has already waited for all three networks.
        return _proxy.HotSpotNetworkList.First(n => n.NetWorkName == name);
    }

    protected void Disconnect()
    {
        // Null disconnects the current network. The wait needs all three networks back, so the
        // next test sees a full list.
        _proxy.DisconnectNetwork(null);
        _ui.RunUntil(() => _proxy.HotSpotNetworkList.Count == 3 && !_proxy.IsConneced);
    }
}

/// <summary>
/// Drives the credential wizard pages against the live service: creating, auto-creating, editing,
/// connect failure, and finding certificates.
/// </summary>
public class WizardTests : UiThreadTests
{
    public WizardTests(ServiceFixture service)
        : base(service)
    {
    }

    /// <summary>
    /// Fills in the fields an EAP-TTLS credential needs, so OK can run once a name is set.
    /// </summary>
    static void FillTtls(CreateNetworkCredentialViewModel page)
    {
        page.SelectedCREapMethod = CREapMethod.EAPTTLS;
        page.UserName = "user";
        page.Password = "secret";
    }

    [Fact]
    public void CreateCredentialAddsItAndShowsTheResult()
    {
        var page = new CreateNetworkCredentialViewModel(_wizard);
        // A null context means a new credential not tied to any network, so the name starts empty
        // and fails verification first.
        page.OnWizardTo(new WizardContext(null));
        Assert.False(page.OkayCommand.CanExecute(null));
        Assert.Equal(DCCredentialVerificationResult.InvalidCredentialName, page.CredentialVerificationResult);
        // RealName follows CredentialName until it is set on its own. After that, renaming leaves
        // it as "home.example".
        page.CredentialName = "wizard-home";
        Assert.Equal("wizard-home", page.RealName);
        page.RealName = "home.example";
        page.CredentialName = "wizard-created";
        Assert.Equal("home.example", page.RealName);
        Assert.False(page.OkayCommand.CanExecute(null));
        Assert.Equal(DCCredentialVerificationResult.InvalidEapMethod, page.CredentialVerificationResult);
        FillTtls(page);
        Assert.True(page.OkayCommand.CanExecute(null));

        int requeried = 0;
        page.OkayCommand.CanExecuteChanged += (s, e) => requeried++;
        // Running OK disables the command at once and raises CanExecuteChanged once, so a second
        // click cannot add the credential twice. The result page is visited after the service
        // answers.
        page.OkayCommand.Execute(null);
        Assert.False(page.OkayCommand.CanExecute(null));
        Assert.Equal(1, requeried);
        _ui.RunUntil(() => _wizard.Visits.Count == 1);
        Assert.Equal("CreateNetworkCredentialResultView", _wizard.Visits[0].Key);
        Assert.Equal("home.example", Stored("wizard-created").RealName);

        var result = new CreateNetworkCredentialResultViewModel();
        // The result page reads the value passed with the visit and shows its name with no error.
        result.OnWizardTo(new WizardContext(_wizard.Visits[0].Value));
        Assert.Equal("wizard-created", result.ProfileName);
        Assert.False(result.Error);
        Delete("wizard-created");
    }

    [Fact]
    public void CreateCredentialReportsAnErrorWhenTheAddDoesNotComeBackInTime()
    {
        var page = new CreateNetworkCredentialViewModel(_wizard);
        page.OnWizardTo(new WizardContext(null));
        page.CredentialName = "wizard-late";
        FillTtls(page);
        page.OkayCommand.Execute(null);
        // Blocks the UI thread for 3.5 seconds without running it, so the service's answer to the
        // add is not handled in time and the page reports an error. The service still adds the
        // credential, so it is deleted at the end.
        Thread.Sleep(3500);
        _ui.RunUntil(() => _wizard.Visits.Count == 1);
        Assert.True(((NetworkCredentialCreationResult)_wizard.Visits[0].Value).Error);
        Delete("wizard-late");
    }

    [Fact]
    public void CreateCredentialForANetworkAddsItConnectsAndRecordsIt()
    {
        // Replaces the connect wizard service, so the connect step is recorded and no window
        // opens.
        RecordingWizardService connectWizard = ReplaceWizardService("ConnectHotSpotWizardService");
        HotSpot20Network airport = Network("Airport Passpoint");
        var page = new CreateNetworkCredentialViewModel(_wizard);
        // With a network as the context, the credential name starts as the network's name.
        page.OnWizardTo(new WizardContext(airport));
        Assert.Equal("Airport Passpoint", page.CredentialName);
        page.RealName = "airport.example";
        FillTtls(page);

        page.OkayCommand.Execute(null);
        // Before connecting, the page marks the new credential as added for this connect. It
        // closes itself with a null key and opens the connect view in the other wizard.
        Assert.Equal("Airport Passpoint", _proxy.ConnectAddedDcn.CredentialName);
        Assert.Null(_wizard.Visits.Single().Key);
        Assert.Equal("ConnectNetworkCredentialView", connectWizard.Visits.Single().Key);
        _ui.RunUntil(() => _proxy.IsConneced && Stored("Airport Passpoint") != null);
        Assert.True(_proxy.ConnectResult);
        // After a successful connect the proxy clears the mark and keeps the credential.
        Assert.Null(_proxy.ConnectAddedDcn);

        Disconnect();
        Delete("Airport Passpoint");
    }

    [Fact]
    public void AutoCreateFollowsTheChosenRealm()
    {
        var page = new AutoCreateNetworkCredentialViewModel(_wizard);
        // Passes a copy of the listed network, so the page's choices cannot change the proxy's
        // list.
        page.OnWizardTo(new WizardContext(new HotSpot20Network(Network("Airport Passpoint"))));
        Assert.Equal(new[] { "airport.example", "roaming.example" }, page.SupportRealmList.Select(r => r.RealmName));

        page.SelectRealmItem = page.SupportRealmList[0];
        // The first realm allows only EAP-TTLS, which gets selected, and the name follows the
        // realm.
        Assert.Equal(new[] { CREapMethod.EAPTTLS }, page.SupportedCREapMethods);
        Assert.Equal(CREapMethod.EAPTTLS, page.SelectedCREapMethod);
        Assert.Equal("airport.example", page.CredentialName);

        page.SelectRealmItem = page.SupportRealmList[1];
        Assert.Equal(CREapMethod.EAPTLS, page.SelectedCREapMethod);
        Assert.Equal("roaming.example", page.CredentialName);
        Assert.False(page.OkayCommand.CanExecute(null));
        // Choosing the second realm selects EAP-TLS, which fails verification on the CA
        // certificate until one is chosen.
        Assert.Equal(DCCredentialVerificationResult.InvalidCaCert, page.CredentialVerificationResult);

        page.CredentialName = "typed";
        page.SelectRealmItem = page.SupportRealmList[0];
        // Once the user has typed a name, changing the realm no longer overwrites it.
        Assert.Equal("typed", page.CredentialName);

        var cafe = new AutoCreateNetworkCredentialViewModel(_wizard);
        cafe.OnWizardTo(new WizardContext(new HotSpot20Network(Network("Cafe Hotspot"))));
        cafe.SelectRealmItem = cafe.SupportRealmList.Single();
        // Cafe Hotspot's single realm offers both methods, in the order TTLS, TLS.
        Assert.Equal(new[] { CREapMethod.EAPTTLS, CREapMethod.EAPTLS }, cafe.SupportedCREapMethods);
    }

    [Fact]
    public void EditingChangesACopyUntilOk()
    {
        DCCredential original = Add("wizard-edit", "edit.example");

        var left = new EditNetworkCredentialViewModel(_wizard);
        // The page edits a copy. Leaving it is allowed, and the original credential keeps user
        // "u".
        left.OnWizardTo(new WizardContext(original));
        left.UserName = "abandoned";
        Assert.True(left.OnWizardFrom(new WizardContext(null)));
        Assert.Equal("u", original.Username);

        var page = new EditNetworkCredentialViewModel(_wizard);
        page.OnWizardTo(new WizardContext(original));
        page.UserName = "new";
        // An empty password keeps OK disabled.
        page.Password = "";
        Assert.False(page.OkayCommand.CanExecute(null));
        page.Password = "p2";
        Assert.True(page.OkayCommand.CanExecute(null));
        page.OkayCommand.Execute(null);
        Assert.Null(_wizard.Visits.Single().Key);
        // Even after OK the original object is unchanged. The new user name reaches the proxy's
        // list only once the service answers.
        Assert.Equal("u", original.Username);
        _ui.RunUntil(() => Stored("wizard-edit") != null && Stored("wizard-edit").Username == "new");
        Delete("wizard-edit");
    }

    [Fact]
    public void TheConnectFailedPageClosesOnAConnectionOrWhenTheCardIsPulledOut()
    {
        var page = new ConnectFailNetworkCredentialViewModel(_wizard);
        // The context is a network name. While the page is open, the proxy reports that it is
        // connecting.
        page.OnWizardTo(new WizardContext("Airport Passpoint"));
        Assert.True(_proxy.IsConnecting);
        Add("wizard-fail", "airport.example");
        Assert.Empty(_wizard.Visits);
        // A successful connect to that network closes the page with a null key, and leaving the
        // page clears IsConnecting.
        _proxy.ConnectNetwork(Network("Airport Passpoint"));
        _ui.RunUntil(() => _wizard.Visits.Count == 1);
        Assert.Null(_wizard.Visits[0].Key);
        page.OnWizardFrom(new WizardContext(null));
        Assert.False(_proxy.IsConnecting);

        Disconnect();
        page = new ConnectFailNetworkCredentialViewModel(_wizard);
        page.OnWizardTo(new WizardContext("Airport Passpoint"));
        // Pulling the card out closes the page as well, which records the second visit.
        _service.Device("CARD_PLUG_OUT");
        _ui.RunUntil(() => _wizard.Visits.Count == 2);
        page.OnWizardFrom(new WizardContext(null));
        _service.Device("CARD_PLUG_IN");
        // Waits until both this proxy and the fixture's proxy see the card again, so the next test
        // starts with networks and credentials loaded.
        _ui.RunUntil(() => _proxy.IsCardIn && _proxy.NetworkCredentials.Count > 0);
        ServiceFixture.Until(() => _service.Proxy.IsCardIn);
        Delete("wizard-fail");
    }

    [Fact]
    public void CertificatesAreFoundByThumbprintInAnyCase()
    {
        // Adds a fixed test certificate to the current user's Root store and removes it in
        // finally.
        var certificate = new X509Certificate2(Convert.FromBase64String("MIICLjCCAZegAwIBAgIUPHcooT9bYCmrkGkIRP6H0sJ/ecAwDQYJKoZIhvcNAQELBQAwKDEWMBQGA1UEAwwNV05NIFRlc3QgUm9vdDEOMAwGA1UECgwFVGVzdHMwIBcNMjYxMjE0MDgyNzM3WhgPMjEyNjExMjAwODI3MzdaMCgxFjAUBgNVBAMMDVdOTSBUZXN0IFJvb3QxDjAMBgNVBAoMBVRlc3RzMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCY1mKk5WyZG8IttEZLCANYbHCbSFwu0Pow8AdndNYadrDQN3FHJV9qeVmXWOhLXerZQF970IiMYKjaLrWG/u6cSba5t5lZ8j1kd/Qr0MREdtQHswjyv+5OBeLn9VTkNM8fy8IRq2VeBDehjYOi6YIfuhPmR/fYt4Dk558TQisMhQIDAQABo1MwUTAdBgNVHQ4EFgQUKnN7oD9Kab84IMIzO1wzUZGGq6MwHwYDVR0jBBgwFoAUKnN7oD9Kab84IMIzO1wzUZGGq6MwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQBFTTEWFh6Bdi1E5HqPuxjHAHIQwIASS62/RvpjUM/rZLNdTppXUL33HMjZNonShs6FCXnSpckQ2ELZAjZuwy3HQPW5kRot5EvP6L04cO52PyoxDctHC25sVuoH51ZcrWmvEqcGnIPvDRzi++4XJMSVNy0t/oazkMNNn04aiDcnjg=="));
        var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(certificate);
        try
        {
            // The lookup compares thumbprints without regard to case: a lower-case thumbprint
            // still finds the certificate. An unknown thumbprint gives null.
            X509Certificate2 found = X509Help.FindX509WithThumbprint(X509Help.GetTrustRootCurrentUserCertList(), certificate.Thumbprint.ToLowerInvariant());
            Assert.Equal(certificate.Thumbprint, found.Thumbprint);
            Assert.Null(X509Help.FindX509WithThumbprint(X509Help.GetTrustRootCurrentUserCertList(), "00"));
            // The local machine's personal certificate list comes back as null here.
            Assert.Null(X509Help.GetPersonalLocalMachineCertList());
        }
        finally
        {
            store.Remove(certificate);
            store.Close();
        }
    }
}
