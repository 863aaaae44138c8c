/*
 * Static helpers for wireless profiles: they map an authentication method to the encryption
 * methods it allows, check a profile's basic fields, validate security keys and turn a key string
 * into the bytes of a DCEncryptionKey. Validation and conversion read a key the same way: 10 or 26
 * hex digits (WEP) or 64 hex digits (WPA) are taken as hex and packed two digits per byte, and any
 * other string is taken as its bytes under Encoding.Default. VerifySecurityKey hands off to the
 * WEP or WPA verifier according to the authentication method, while ToDCEncryptionKey converts
 * without validating.
 */
namespace Brilerel.WirelessNetworkManagement
{
  using System;
  using System.Text;
  using System.Text.RegularExpressions;
  using Atheros.DCWlan;

  public static class DCProfileHelper
  {
    /// <summary>
    /// The pattern is anchored at both ends and needs at least one digit, so an empty string or any
    /// non-hex character fails; both letter cases pass.
    /// </summary>
    const string HEX_NUMBER_PATTERN = @"^[0-9A-Fa-f]+$";

    #region Methods

    public static DCEncryptionMethod[] ToSupportedEncryptionMethods(DCAuthMethod authMethod)
    {
      switch (authMethod)
      {
        // OPEN uses no encryption.
        case DCAuthMethod.Open:
          return new[] { DCEncryptionMethod.None };

        // SHARED and GreenAP PSK use WEP.
        case DCAuthMethod.Shared:
        case DCAuthMethod.GreenApPsk:
          return new[] { DCEncryptionMethod.Wep };

        // WPA required mixed mode.
        case DCAuthMethod.Wpa:
        // WPA-PSK required mixed mode.
        case DCAuthMethod.WpaPsk:
        // WPA2 required mixed mode.
        case DCAuthMethod.Wpa2:
        // WPA2-PSK required mixed mode.
        case DCAuthMethod.Wpa2Psk:
          return new[] { DCEncryptionMethod.Tkip, DCEncryptionMethod.Aes };

        // None and any unlisted method give null, not an empty array, so callers must check for
        // null.
        default:
          return null;
      }
    }

    /// <summary>
    /// Returns true only when the interface exists, is not Disconnected and already holds a profile
    /// with the same name, compared with case-sensitive ordinal equality. A null or disconnected
    /// interface yields false, and any exception raised while reading the profiles is logged and
    /// reported as false.
    /// </summary>
    public static bool GetIsDuplicateProfile(DCProfile profile, DCWlanVInterface wlanVInterface)
    {
      try
      {
        if (wlanVInterface != null
            && wlanVInterface.connectionStatus != DCConnectionStatus.Disconnected)
        {
          DCProfile[] profiles = wlanVInterface.GetProfileArray();
          return Array.Exists(profiles, (p) => p.profileName == profile.profileName);
        }
      }
      catch (Exception ex)
      {
        Infrastructure.Logging.Info(ex.Message);
        return false;
      }

      return false;
    }

    /// <summary>
    /// Checks the SSID, then the profile name, then the authentication method, and returns the
    /// first failure, so a profile with both an empty SSID and an empty name reports InvalidSsid.
    /// Keys and encryption are not looked at.
    /// </summary>
    public static DCProfileVerificationResult VerifyPrimitively(this DCProfile profile)
    {
      if (profile == null)
        throw new ArgumentNullException("profile");

      string ssid = profile.ssid;
      if (string.IsNullOrEmpty(ssid))
        return DCProfileVerificationResult.InvalidSsid;

      string name = profile.profileName;
      if (string.IsNullOrEmpty(name))
        return DCProfileVerificationResult.InvalidProfileName;

      DCAuthMethod auth = profile.authentication;
      if (auth == DCAuthMethod.None)
        return DCProfileVerificationResult.InvalidAuthenticationMethod;

      return DCProfileVerificationResult.NoError;
    }

    public static bool VerifySecurityKey(DCAuthMethod authentication, DCEncryptionMethod encrytion, string key)
    {
      switch (authentication)
      {
        // No authentication or OPEN: no encryption and no key.
        case DCAuthMethod.None:
        case DCAuthMethod.Open:
          return encrytion == DCEncryptionMethod.None && string.IsNullOrEmpty(key);

        // SHARED requires a WEP key.
        case DCAuthMethod.Shared:
          if (encrytion == DCEncryptionMethod.Wep
              || encrytion == DCEncryptionMethod.WepEncryptionEnabled)
          {
            // A non-null result means the key was recognised as either a 40-bit or a 128-bit WEP
            // key.
            return VerifyWepSecurityKey(key) != null;
          }
          break;

        case DCAuthMethod.WpaPsk:
        case DCAuthMethod.Wpa2Psk:
          if (encrytion == DCEncryptionMethod.Tkip
          || encrytion == DCEncryptionMethod.Aes)
          {
            return VerifyWpaSecurityKey(key);
          }
          break;

        // WPA/WPA2 require mixed mode and don't need security key.
        case DCAuthMethod.Wpa:
        case DCAuthMethod.Wpa2:
          return (encrytion == DCEncryptionMethod.Tkip
                   || encrytion == DCEncryptionMethod.Aes)
                   && string.IsNullOrEmpty(key);

        case DCAuthMethod.GreenApPsk:
          return (encrytion == DCEncryptionMethod.Wep
                  || encrytion == DCEncryptionMethod.WepEncryptionEnabled)
                  && string.IsNullOrEmpty(key);
      }

      // Any pairing not matched above ends here as false, including Shared with non-WEP encryption
      // and the PSK methods with anything but TKIP or AES.
      return false;
    }

    /// <summary>
    /// Returns a three-way result: false for a 40-bit key, true for a 128-bit key, and null when
    /// the key fits neither. The hex form is tried first by length, then the key's byte count. For
    /// example, "0123456789" gives false, "abcdefghijklm" (13 bytes) gives true and "abc" gives
    /// null.
    /// </summary>
    public static bool? VerifyWepSecurityKey(string key)
    {
      if (string.IsNullOrEmpty(key))
        return null;

      #region Verify on hex number key

      // 40-bit key must contain 10 characters from 0-9 and/or A-F range.
      int length = key.Length;
      if (length == 10)
      {
        // If contains hex characters that in range of 0-9 and/or A-F, means it is 40-bit HEX number key.
        if (Regex.IsMatch(key, HEX_NUMBER_PATTERN))
          return false;

        // A 10-character string that is not all hex is rejected here and never reaches the
        // byte-count check below.
        return null;
      }

      // 128-bit key must contain 26 characters in range of 0-9 and/or A-F.
      if (length == 26)
      {
        if (Regex.IsMatch(key, HEX_NUMBER_PATTERN))
          return true;

        return null;
      }

      #endregion Verify on hex number key

      #region Verify on ASCII key

      // This counts encoded bytes, not characters, so for non-ASCII keys the result depends on the
      // machine's default code page.
      int encodingByteCount = Encoding.Default.GetBytes(key).Length;

      // 40-bit WEP key contains 5 bytes.
      if (encodingByteCount == 5)
        return false;

      // 128-bit WEP key contains 13 bytes.
      if (encodingByteCount == 13)
        return true;

      #endregion Verify on ASCII key

      return null;
    }

    /// <summary>
    /// A 64-character key must be all hex; one containing 'g' fails without falling back to the
    /// passphrase rule. Any other key passes when it encodes to 8 to 63 bytes, so "password" (8
    /// bytes) passes and "pass" fails.
    /// </summary>
    public static bool VerifyWpaSecurityKey(string key)
    {
      if (string.IsNullOrEmpty(key))
        return false;

      #region Verify on hex number key

      // WPA must contain 64 hex characters in range of 0-9 and/or A-F.
      if (key.Length == 64)
        return Regex.IsMatch(key, HEX_NUMBER_PATTERN);

      #endregion Verify on hex number key

      int length = Encoding.Default.GetBytes(key).Length;

      return length >= 8 && length < 64;
    }

    /// <summary>
    /// Returns null for an empty key, or for an encryption method other than the four handled,
    /// since result then stays null. Under WEP, "0123456789" becomes the 5 bytes 0x01 0x23 0x45
    /// 0x67 0x89, while a 10-character non-hex key becomes its 10 encoded bytes.
    /// </summary>
    public static DCEncryptionKey ToDCEncryptionKey(DCEncryptionMethod encryption, string key)
    {
      if (string.IsNullOrEmpty(key))
        return null;
      DCEncryptionKey result = null;

      byte[] textKeyData;
      byte[] wepKeyData;
      byte[] keyData;
      switch (encryption)
      {
        case DCEncryptionMethod.Wep:
        case DCEncryptionMethod.WepEncryptionEnabled:
          if (key.Length == 10 || key.Length == 26)
          {
            if (Regex.IsMatch(key, HEX_NUMBER_PATTERN))
            {
              wepKeyData = ConvertHexStringToByteArray(key);
              result = new DCEncryptionKey { key = wepKeyData, len = wepKeyData.Length };
              break;
            }
          }

          textKeyData = Encoding.Default.GetBytes(key);
          result = new DCEncryptionKey { key = textKeyData, len = textKeyData.Length };
          break;

        case DCEncryptionMethod.Tkip:
        case DCEncryptionMethod.Aes:

          if (key.Length == 64 && Regex.IsMatch(key, HEX_NUMBER_PATTERN))
          {
            keyData = ConvertHexStringToByteArray(key);
            result = new DCEncryptionKey { key = keyData, len = keyData.Length };
          }
          else
          {
            textKeyData = Encoding.Default.GetBytes(key);

            result = new DCEncryptionKey { key = textKeyData, len = textKeyData.Length };
          }
          break;
      }

      return result;
    }

    /// <summary>
    /// Turns each pair of digits into one byte, so "1A2B" becomes 0x1A 0x2B. It needs an even
    /// length, and the shown caller passes only 10, 26 or 64 hex characters.
    /// </summary>
    private static byte[] ConvertHexStringToByteArray(string hexNumber)
    {
      int length = hexNumber.Length;

      byte[] data = new byte[(hexNumber.Length + 1) / 2];

      int j = 0;
      for (int i = 0; i < length; i = i + 2)
      {
        string h = hexNumber.Substring(i, 2);
        data[j] = byte.Parse(h, System.Globalization.NumberStyles.HexNumber);
        j++;
      }
      return data;
    }

    #endregion Methods
  }
}
