/*
 * Checks the static rules in DCCredentialHelp, DCProfileHelper and HotSpot20Network directly,
 * without the service. The rules covered are the order of credential verification, duplicate
 * detection, comparison of network lists, realm matching between credentials and networks, and the
 * all-realms-fetched check. They also cover merging of realms that differ only in case, the length
 * and format rules for WEP and WPA keys, and conversion of keys to bytes. Small factories build
 * TTLS credentials and networks with realm lists, so each test states only the fields it varies.
 */
using System.Collections.ObjectModel;
using Atheros.DCWlan;
using Brilerel.WirelessNetworkManagement;
using Brilerel.WirelessNetworkManagement.Models;
using Xunit;

public class CredentialRulesTests
{
    /// <summary>
    /// A TTLS credential with user name and password set, so it passes every field check; tests
    /// vary only id, name and realm.
    /// </summary>
    static DCCredential Ttls(int id, string name, string realm)
    {
        return new DCCredential { Id = id, CredentialName = name, RealName = realm, CredentialEapMethod = CREapMethod.EAPTTLS, Username = "u", Password = "p" };
    }

    [Fact]
    public void VerifyReportsTheFirstFailingFieldInOrder()
    {
        var credential = new DCCredential { CredentialName = " ", RealName = "" };
        // Each step fills one field and expects the next failure, showing the order name, realm,
        // EAP method, user name, password; a name of one space fails like an empty one.
        Assert.Equal(DCCredentialVerificationResult.InvalidCredentialName, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        credential.CredentialName = "home";
        Assert.Equal(DCCredentialVerificationResult.InvalidRealmName, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        credential.RealName = "home.example";
        Assert.Equal(DCCredentialVerificationResult.InvalidEapMethod, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        credential.CredentialEapMethod = CREapMethod.EAPTTLS;
        Assert.Equal(DCCredentialVerificationResult.InvalidUserName, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        credential.Username = "user";
        Assert.Equal(DCCredentialVerificationResult.InvalidPassword, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        credential.Password = "secret";
        Assert.Equal(DCCredentialVerificationResult.NoError, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        // TLS needs a CA certificate: without one the result is InvalidCaCert, and with one it is
        // NoError.
        credential.CredentialEapMethod = CREapMethod.EAPTLS;
        Assert.Equal(DCCredentialVerificationResult.InvalidCaCert, DCCredentialHelp.VerifyCredentialData(credential, null, true));
        credential.CaCert = "AB12";
        Assert.Equal(DCCredentialVerificationResult.NoError, DCCredentialHelp.VerifyCredentialData(credential, null, true));
    }

    [Fact]
    public void DuplicatesAreANameOrTheSameRealmWithTheSameEapMethod()
    {
        var list = new ObservableCollection<DCCredential> { Ttls(1, "home", "home.example") };
        // A name already in the list is a duplicate whatever its realm; a new name is still a
        // duplicate realm when its realm and EAP method are both already in the list.
        Assert.Equal(DCCredentialVerificationResult.DupliacteCredentialName, DCCredentialHelp.VerifyCredentialData(Ttls(2, "home", "other.example"), list, true));
        Assert.Equal(DCCredentialVerificationResult.DupliacteRealmName, DCCredentialHelp.VerifyCredentialData(Ttls(2, "work", "home.example"), list, true));
        var otherMethod = Ttls(2, "work", "home.example");
        otherMethod.CredentialEapMethod = CREapMethod.EAPTLS;
        otherMethod.CaCert = "AB12";
        // The same realm under another EAP method is accepted.
        Assert.Equal(DCCredentialVerificationResult.NoError, DCCredentialHelp.VerifyCredentialData(otherMethod, list, true));
        // With false as the last argument, a credential identical to the stored one, id included,
        // gives NoError.
        Assert.Equal(DCCredentialVerificationResult.NoError, DCCredentialHelp.VerifyCredentialData(Ttls(1, "home", "home.example"), list, false));

        // With false, the same id and name is no duplicate, but another id with that name is; with
        // true, even the same id counts, so the id matters only in the false case.
        Assert.False(DCCredentialHelp.FindDuplicateNameAndAuthType(Ttls(1, "home", "x"), list, false));
        Assert.True(DCCredentialHelp.FindDuplicateNameAndAuthType(Ttls(2, "home", "x"), list, false));
        Assert.True(DCCredentialHelp.FindDuplicateNameAndAuthType(Ttls(1, "home", "x"), list, true));
    }

    /// <summary>
    /// A network with the given name and realms; with no realms its list is empty, not null.
    /// </summary>
    static HotSpot20Network Network(string name, params HotSpot20NetworkSupportInfo[] realms)
    {
        return new HotSpot20Network { NetWorkName = name, SupportRealmList = new ObservableCollection<HotSpot20NetworkSupportInfo>(realms) };
    }

    static HotSpot20NetworkSupportInfo Realm(string name, CREapMethod method)
    {
        return new HotSpot20NetworkSupportInfo { RealmName = name, CredentialEapMethod = method };
    }

    [Fact]
    public void NetworkListsDifferByPositionAndContent()
    {
        var a = new ObservableCollection<HotSpot20Network> { Network("A", Realm("a.example", CREapMethod.EAPTTLS)), Network("B") };
        var same = new ObservableCollection<HotSpot20Network> { Network("A", Realm("a.example", CREapMethod.EAPTTLS)), Network("B") };
        // Equal content in equal order counts as equal; swapping the two networks, changing one
        // realm's EAP method, setting a realm list to null, or comparing with null each count as
        // different.
        Assert.False(DCCredentialHelp.CheckNotEqualNetworkList(a, same));
        Assert.True(DCCredentialHelp.CheckNotEqualNetworkList(a, new ObservableCollection<HotSpot20Network> { same[1], same[0] }));
        same[0].SupportRealmList[0].CredentialEapMethod = CREapMethod.EAPTLS;
        Assert.True(DCCredentialHelp.CheckNotEqualNetworkList(a, same));
        same[0].SupportRealmList = null;
        Assert.True(DCCredentialHelp.CheckNotEqualNetworkList(a, same));
        Assert.True(DCCredentialHelp.CheckNotEqualNetworkList(a, null));
        // IsConnected is compared too: the only difference here is that network B is connected.
        a[1].IsConnected = true;
        Assert.True(DCCredentialHelp.CheckNotEqualNetworkList(a, new ObservableCollection<HotSpot20Network> { Network("A", Realm("a.example", CREapMethod.EAPTTLS)), Network("B") }));
    }

    [Fact]
    public void ARealmMatchNeedsTheSameRealmAndEapMethod()
    {
        var credentials = new ObservableCollection<DCCredential> { Ttls(1, "home", "a.example") };
        // A match needs some realm of the network, not only the first, equal to a credential's
        // realm with the same EAP method; the same realm under TLS, a network without realms and
        // an empty credential list give no match.
        Assert.True(DCCredentialHelp.CheckExistRealmName(credentials, Network("A", Realm("b.example", CREapMethod.EAPTTLS), Realm("a.example", CREapMethod.EAPTTLS))));
        Assert.False(DCCredentialHelp.CheckExistRealmName(credentials, Network("A", Realm("a.example", CREapMethod.EAPTLS))));
        Assert.False(DCCredentialHelp.CheckExistRealmName(credentials, Network("A")));
        Assert.False(DCCredentialHelp.CheckExistRealmName(new ObservableCollection<DCCredential>(), Network("A", Realm("a.example", CREapMethod.EAPTTLS))));
    }

    [Fact]
    public void AllDataIsFetchedOnlyWhenEveryNetworkHasItsRealms()
    {
        var list = new ObservableCollection<HotSpot20Network> { Network("A"), Network("B") };
        // An empty list counts as not fetched, and one network without RealmFetched is enough to
        // make the whole list not fetched.
        Assert.False(DCCredentialHelp.IsFetchedAllData(new ObservableCollection<HotSpot20Network>()));
        list[0].RealmFetched = true;
        Assert.False(DCCredentialHelp.IsFetchedAllData(list));
        list[1].RealmFetched = true;
        Assert.True(DCCredentialHelp.IsFetchedAllData(list));
    }

    [Fact]
    public void CombiningRealmsKeepsOneEntryARealmWhateverTheCase()
    {
        // Realm names are compared ignoring case: a.example and A.EXAMPLE merge into the first
        // entry, which keeps both EAP methods in list order, TTLS then TLS, while b.example stays
        // alone with TLS.
        var network = Network("A", Realm("a.example", CREapMethod.EAPTTLS), Realm("A.EXAMPLE", CREapMethod.EAPTLS), Realm("b.example", CREapMethod.EAPTLS));
        network.CombineSupportRealmList();
        Assert.Equal(2, network.SupportRealmListCombine.Count);
        Assert.True(network.SupportRealmListCombine[0].HasTwoEapMethods);
        Assert.Equal(new[] { CREapMethod.EAPTTLS, CREapMethod.EAPTLS }, network.SupportRealmListCombine[0].SupportedCREapMethods);
        Assert.Equal(new[] { CREapMethod.EAPTLS }, network.SupportRealmListCombine[1].SupportedCREapMethods);
        // With a null realm list, combining leaves an empty combined list rather than null.
        network.SupportRealmList = null;
        network.CombineSupportRealmList();
        Assert.Empty(network.SupportRealmListCombine);
    }
}

public class ProfileRulesTests
{
    [Fact]
    public void WepKeysAreTenOrTwentySixHexDigitsOrFiveOrThirteenBytesOfText()
    {
        // Three results: true for 26 hex digits or 13 characters, and false for 10 hex digits or 5
        // characters. False thus still marks a valid key of the shorter length. Anything else
        // gives null, such as ten characters with a non-hex letter, six characters, or an empty
        // string.
        Assert.False(DCProfileHelper.VerifyWepSecurityKey("0123456789"));
        Assert.True(DCProfileHelper.VerifyWepSecurityKey("0123456789abcdef0123456789"));
        Assert.Null(DCProfileHelper.VerifyWepSecurityKey("012345678g"));
        Assert.False(DCProfileHelper.VerifyWepSecurityKey("abcde"));
        Assert.True(DCProfileHelper.VerifyWepSecurityKey("abcdefghijklm"));
        Assert.Null(DCProfileHelper.VerifyWepSecurityKey("abcdef"));
        Assert.Null(DCProfileHelper.VerifyWepSecurityKey(""));
    }

    [Fact]
    public void WpaKeysAreEightToSixtyThreeBytesOrSixtyFourHexDigits()
    {
        // Seven characters fail and eight pass; 63 characters of text and 64 hex digits pass,
        // while 64 non-hex characters fail, as does null.
        Assert.False(DCProfileHelper.VerifyWpaSecurityKey("1234567"));
        Assert.True(DCProfileHelper.VerifyWpaSecurityKey("12345678"));
        Assert.True(DCProfileHelper.VerifyWpaSecurityKey(new string('a', 63)));
        Assert.True(DCProfileHelper.VerifyWpaSecurityKey(new string('F', 64)));
        Assert.False(DCProfileHelper.VerifyWpaSecurityKey(new string('g', 64)));
        Assert.False(DCProfileHelper.VerifyWpaSecurityKey(null));
    }

    [Fact]
    public void KeysPairWithTheirAuthenticationAndEncryption()
    {
        // Open with no encryption accepts only no key; a WEP key passes with WEP encryption but
        // not with TKIP; WPA2-PSK takes an eight-character passphrase; WPA accepts no key while
        // WPA2 rejects one; GreenApPsk with WEP accepts null.
        Assert.True(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Open, DCEncryptionMethod.None, null));
        Assert.False(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Open, DCEncryptionMethod.None, "key"));
        Assert.True(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Shared, DCEncryptionMethod.Wep, "abcde"));
        Assert.False(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Shared, DCEncryptionMethod.Tkip, "abcde"));
        Assert.True(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Wpa2Psk, DCEncryptionMethod.Aes, "12345678"));
        Assert.True(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Wpa, DCEncryptionMethod.Tkip, null));
        Assert.False(DCProfileHelper.VerifySecurityKey(DCAuthMethod.Wpa2, DCEncryptionMethod.Aes, "12345678"));
        Assert.True(DCProfileHelper.VerifySecurityKey(DCAuthMethod.GreenApPsk, DCEncryptionMethod.Wep, null));
    }

    [Fact]
    public void KeysConvertHexToBytesAndTextToItsBytes()
    {
        // Hex digits are packed two to a byte; a text key becomes its character codes, so abcde
        // gives 97 to 101 with len 5.
        Assert.Equal(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89 }, DCProfileHelper.ToDCEncryptionKey(DCEncryptionMethod.Wep, "0123456789").key);
        DCEncryptionKey text = DCProfileHelper.ToDCEncryptionKey(DCEncryptionMethod.Wep, "abcde");
        Assert.Equal(new byte[] { 97, 98, 99, 100, 101 }, text.key);
        Assert.Equal(5, text.len);
        // 64 hex digits give len 32 and an eight-character passphrase keeps len 8; no encryption
        // or an empty key gives null, and Open1x has no supported encryption list.
        Assert.Equal(32, DCProfileHelper.ToDCEncryptionKey(DCEncryptionMethod.Aes, new string('F', 64)).len);
        Assert.Equal(8, DCProfileHelper.ToDCEncryptionKey(DCEncryptionMethod.Tkip, "12345678").len);
        Assert.Null(DCProfileHelper.ToDCEncryptionKey(DCEncryptionMethod.None, "12345678"));
        Assert.Null(DCProfileHelper.ToDCEncryptionKey(DCEncryptionMethod.Aes, ""));
        Assert.Null(DCProfileHelper.ToSupportedEncryptionMethods(DCAuthMethod.Open1x));
    }
}
