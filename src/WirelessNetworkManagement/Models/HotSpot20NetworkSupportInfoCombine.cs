using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Models
{
    /// <summary>
    /// Represent one HotSpot20NetworkSupportInfo item displayed in Provisioning Wizard Connect Frame Credential Create Page.
    /// </summary>
    public class HotSpot20NetworkSupportInfoCombine
    {
        public string RealmName { get; set; }

        /// <summary>
        /// Get the supported EAP methods be used in Provisioning Wizard Connect Frame Credential Create Page.
        /// </summary>
        public CREapMethod[] SupportedCREapMethods
        {
            // Returns the full list from GetConstData when HasTwoEapMethods is set, otherwise a
            // one-element array built fresh on each read.
            get
            {
                if (this.HasTwoEapMethods)
                {
                    return GetConstData.GetCREapMethodList();
                }
                return new CREapMethod[] { this.CredentialEapMethod };
            }
        }

        /// <summary>
        /// When true, CredentialEapMethod is not consulted by SupportedCREapMethods.
        /// </summary>
        public bool HasTwoEapMethods { get; set; }

        /// <summary>
        /// If HasTwoEapMethods is false, the CredentialEapMethod can be used.
        /// Otherwise, CredentialEapMethod is not set.
        /// </summary>
        public CREapMethod CredentialEapMethod { get; set; }
    }
}
