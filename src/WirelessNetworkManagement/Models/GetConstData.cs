/*
 * Supplies the EAP methods offered for credentials, EAP-TTLS then EAP-TLS, as a new array on each
 * call.
 */
namespace Brilerel.WirelessNetworkManagement.Models
{
    public static class GetConstData
    {
      #region EapMethod

      public static CREapMethod[] GetCREapMethodList()
      {
        return new CREapMethod[]
        {
            CREapMethod.EAPTTLS,
            CREapMethod.EAPTLS
        };
      }

      #endregion EapMethod
    }
}
