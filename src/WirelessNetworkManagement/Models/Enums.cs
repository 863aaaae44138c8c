/*
 * Value sets shared by the wireless management models. Each member has an explicit number, so a
 * default or zeroed field reads as whichever member is 0.
 */
namespace Brilerel.WirelessNetworkManagement.Models
{
    /// <summary>
    /// Zero is Open, so an unset authentication type reads as open.
    /// </summary>
    public enum CRAuthenticationType
    {
        Open = 0,
        Shared = 1,
        WPA = 2,
        WPAPSK = 3,
        WPA2 = 4,
        WPA2PSK = 5
    }

    /// <summary>
    /// SupporCredentialToStringConvert maps each of these four values to a localized label.
    /// </summary>
    public enum CREapMethod
    {
        EAP_Invalid = 0,
        EAPTLS = 1,
        EAPTTLS = 2,
        EAPSIM = 3
    }

    /// <summary>
    /// An unset encryption type reads as TKIP.
    /// </summary>
    public enum CREncryptionType
    {
        TKIP = 0,
        AES = 1
    }

    /// <summary>
    /// Zero is the invalid marker, so an unset access type or credential type reads as invalid.
    /// </summary>
    public enum CredentialAccessType
    {
        CredAccessType_Invalid = 0,
        CredAccessType_AllUser = 1,
        CredAccessType_PerUser = 2
    }

    public enum CredentialType
    {
        CredType_Invalid = 0,
        CredType_UserNamePassword = 1,
        CredType_Sim = 2,
        CredType_Cert = 3
    }

    /// <summary>
    /// Zero means the credential passed; each other value names one rejected field or one
    /// duplicate.
    /// </summary>
    public enum DCCredentialVerificationResult
    {
        NoError = 0,
        InvalidCredentialName = 1,
        InvalidRealmName = 2,
        DupliacteCredentialName = 3,
        DupliacteRealmName = 4,
        InvalidEapMethod = 5,
        InvalidUserName = 6,
        InvalidPassword = 7,
        InvalidCaCert = 8
    }

    public enum HotSpot20NetworkType
    {
        NetworkType_Private = 0,
        NetworkType_PrviateWithGuestAccess = 1,
        NetworkType_ChargeablePublicNetwork = 2,
        NetworkType_FreePublicNetwork = 3,
        NetworkType_PersonalDeviceNetwork = 4,
        NetworkType_EmergencyServicesOnlyNetwork = 5,
        NetworkType_TestOrExperimental = 6,
        NetworkType_WildCard = 7
    }

    public enum HotSpotSupplicantState
    {
        SupplicantState_Invalid = 0,
        SupplicantState_Initialized = 1,
        SupplicantState_Connecting = 2,
        SupplicantState_Connected = 3,
        SupplicantState_Disconnecting = 4,
        SupplicantState_Disconnected = 5,
        SupplicantState_InterfaceDisabled = 6,
        SupplicantState_Scanning = 7,
        SupplicantState_Authenticating = 8,
        SupplicantState_Associating = 9,
        SupplicantState_Associated = 10,
        SupplicantState_Disassociating = 11,
        SupplicantState_Auth4WayHandshake = 12,
        SupplicantState_GroupHandshake = 13,
        /// <summary>
        /// Equals the number of members before it, 0 through 13.
        /// </summary>
        SupplicantState_Count = 14
    }

    public enum InternetAccessType
    {
        /// <summary>
        /// True is 0, so a default value reads as True rather than Unspecified.
        /// </summary>
        True = 0,
        False = 1,
        Unspecified = 2
    }

    public enum ProfileType
    {
        /// <summary>
        /// Default is 2, not 0, so an unset ProfileType reads as Legacy.
        /// </summary>
        Legacy = 0,
        HotSpot = 1,
        Default = 2
    }
}
