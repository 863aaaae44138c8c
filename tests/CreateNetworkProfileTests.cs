/*
 * Exercises the create-network-profile wizard page against an in-memory WLAN interface and a
 * RecordingWizardService. Each test builds the page and feeds it a WizardContext, then sets
 * fields. It then checks one of three things: the verification result the OK command leaves
 * behind, the profile stored on the interface, or the result handed to the next wizard page. That
 * result is then given to the result page to check whether it offers editing of the profile.
 */
using System.Linq;
using Atheros.DCWlan;
using Atheros.Toolkit.Wizards;
using Brilerel.WirelessNetworkManagement;
using Brilerel.WirelessNetworkManagement.Wizards;
using Xunit;

public class CreateNetworkProfileTests
{
    /// <summary>
    /// Constructs the page and then calls OnWizardTo with a context carrying the interface, so the
    /// page has a WLAN interface to check profile names against and to store the new profile in.
    /// </summary>
    static CreateNetworkProfileViewModel Page(RecordingWizardService wizard, DCWlanVInterface wlan)
    {
        var page = new CreateNetworkProfileViewModel(wizard);
        page.OnWizardTo(new WizardContext(wlan));
        return page;
    }

    [Fact]
    public void TheSevenHandledAuthenticationMethodsAreOffered()
    {
        var page = new CreateNetworkProfileViewModel(new RecordingWizardService());
        // Expects exactly these seven methods in this order, each mapping to a non-null set of
        // encryption methods; ProfileRulesTests expects null for Open1x, which is not offered.
        Assert.Equal(new[] { DCAuthMethod.Open, DCAuthMethod.Shared, DCAuthMethod.Wpa, DCAuthMethod.WpaPsk, DCAuthMethod.Wpa2, DCAuthMethod.Wpa2Psk, DCAuthMethod.GreenApPsk }, page.SupportedAuthenticationMethods);
        Assert.All(page.SupportedAuthenticationMethods, m => Assert.NotNull(DCProfileHelper.ToSupportedEncryptionMethods(m)));
    }

    [Fact]
    public void OkChecksTheProfileThenTheNameThenTheKey()
    {
        var wlan = new DCWlanVInterface();
        // An existing profile named Cafe makes the SSID Cafe a duplicate name once the earlier
        // checks pass.
        wlan.CreateProfileUsingNetsh(new DCProfile { profileName = "Cafe", ssid = "Cafe" });
        var page = Page(new RecordingWizardService(), wlan);
        // With no SSID yet, CanExecute is false and records InvalidSsid; the test relies on
        // CanExecute refreshing ProfileVerificationResult, which is why it is called before each
        // later assertion even where its return value is not checked.
        Assert.False(page.OkayCommand.CanExecute(null));
        Assert.Equal(DCProfileVerificationResult.InvalidSsid, page.ProfileVerificationResult);
        page.Ssid = "Cafe";
        page.OkayCommand.CanExecute(null);
        Assert.Equal(DCProfileVerificationResult.InvalidAuthenticationMethod, page.ProfileVerificationResult);
        page.AuthenticationMethod = DCAuthMethod.WpaPsk;
        page.OkayCommand.CanExecute(null);
        // The duplicate name is reported only after SSID and authentication method are valid, and
        // the key is checked only after the name, giving the order profile, name, key.
        Assert.Equal(DCProfileVerificationResult.DuplicateProfileName, page.ProfileVerificationResult);
        page.Ssid = "Home";
        // A five-character key fails for WPA-PSK, since ProfileRulesTests expects WPA keys of at
        // least eight characters.
        page.SecurityKey = "short";
        Assert.False(page.OkayCommand.CanExecute(null));
        Assert.Equal(DCProfileVerificationResult.InvalidSecurityKey, page.ProfileVerificationResult);
        page.SecurityKey = "long enough";
        Assert.True(page.OkayCommand.CanExecute(null));
    }

    [Fact]
    public void OkStoresAWpaPskProfileAsWpa2PskWithItsPassphrase()
    {
        var wlan = new DCWlanVInterface();
        var wizard = new RecordingWizardService();
        var page = Page(wizard, wlan);
        page.Ssid = "Home";
        page.AuthenticationMethod = DCAuthMethod.WpaPsk;
        // Choosing WpaPsk sets TKIP as the encryption method and turns auto-connect on.
        Assert.Equal(DCEncryptionMethod.Tkip, page.EncryptionMethod);
        Assert.True(page.IsAutoConnect);
        page.SecurityKey = "passphrase";
        page.OkayCommand.Execute(null);

        DCProfile stored = wlan.GetProfileArray().Single();
        // The stored profile uses Wpa2Psk although WpaPsk was chosen, and keeps the key as text in
        // wpapsk.
        Assert.Equal(DCAuthMethod.Wpa2Psk, stored.authentication);
        Assert.Equal("passphrase", stored.wpapsk);
        // The page moves the wizard exactly once, to the result view, passing a
        // NetworkProfileCreationResult that names the profile and carries no error; given that
        // result, the result page enables its edit command.
        var result = (NetworkProfileCreationResult)wizard.Visits.Single().Value;
        Assert.Equal("CreateNetworkProfileResultView", wizard.Visits.Single().Key);
        Assert.Equal("Home", result.ProfileName);
        Assert.Null(result.Error);
        var resultPage = new CreateNetworkProfileResultViewModel();
        resultPage.OnWizardTo(new WizardContext(result));
        Assert.True(resultPage.EditProfileCommand.CanExecute(null));
    }

    [Fact]
    public void OkStoresAWepKeyInTheFirstSlot()
    {
        var wlan = new DCWlanVInterface();
        var page = Page(new RecordingWizardService(), wlan);
        page.Ssid = "Old";
        page.AuthenticationMethod = DCAuthMethod.Shared;
        // Shared authentication leaves auto-connect off, unlike WpaPsk.
        Assert.False(page.IsAutoConnect);
        page.SecurityKey = "0123456789";
        page.OkayCommand.Execute(null);
        // The ten hex digits become five bytes, two digits to a byte, stored in key slot 0.
        Assert.Equal(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89 }, wlan.GetProfileArray().Single().keys[0].key);
    }

    [Fact]
    public void AFailedCreationHandsTheResultPageTheError()
    {
        var wizard = new RecordingWizardService();
        var page = new CreateNetworkProfileViewModel(wizard);
        // A context with no interface makes creating the profile fail; the page still moves to the
        // result view, with no profile name and an error, and the result page then disables
        // editing.
        page.OnWizardTo(new WizardContext(null));
        page.Ssid = "Home";
        page.AuthenticationMethod = DCAuthMethod.Open;
        page.OkayCommand.Execute(null);
        var result = (NetworkProfileCreationResult)wizard.Visits.Single().Value;
        Assert.Null(result.ProfileName);
        Assert.NotNull(result.Error);
        var resultPage = new CreateNetworkProfileResultViewModel();
        resultPage.OnWizardTo(new WizardContext(result));
        Assert.False(resultPage.EditProfileCommand.CanExecute(null));
    }
}
