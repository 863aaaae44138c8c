/*
 * Profile check results: zero is NoError, and each other value is one kind of rejection.
 */
namespace Brilerel.WirelessNetworkManagement
{
    public enum DCProfileVerificationResult
    {
        NoError = 0,
        InvalidProfileName = 1,
        InvalidSsid = 2,
        DuplicateProfileName = 3,
        InvalidAuthenticationMethod = 4,
        InvalidSecurityKey = 5
    }
}
