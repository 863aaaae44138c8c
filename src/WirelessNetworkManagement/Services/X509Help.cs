using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Brilerel.Infrastructure;

namespace Brilerel.WirelessNetworkManagement.Services
{
    /// <summary>
    /// Helpers for X509 certificate stores
    /// </summary>
    public static class X509Help
    {
        /// <summary>
        /// Find a cert from cert list with thumbprint.
        /// </summary>
        /// <param name="col">Cert list.</param>
        /// <param name="thumbprint">Thumbprint is the hash value of cert.</param>
        /// <returns>The cert we find.</returns>
        public static X509Certificate2 FindX509WithThumbprint(X509Certificate2Collection col, string thumbprint)
        {
            // A null or empty collection gives null, the same as no match.
            if (col == null || col.Count == 0)
            {
                return null;
            }
            foreach (X509Certificate2 cert in col)
            {
                // The comparison ignores case, so upper and lower hex thumbprints match.
                if (string.Compare(thumbprint, cert.Thumbprint, true) == 0)
                {
                    return cert;
                }
            }
            return null;
        }

        /// <summary>
        /// Get local machine personal cert list.
        /// </summary>
        /// <returns>X509Certificate2 list</returns>
        public static X509Certificate2Collection GetPersonalLocalMachineCertList()
        {
            return GetCertList(StoreName.My, StoreLocation.LocalMachine);
        }
        /// <summary>
        /// Get user personal cert list.
        /// </summary>
        /// <returns>X509Certificate2 list</returns>
        public static X509Certificate2Collection GetPersonalCurrentUserCertList()
        {
            return GetCertList(StoreName.My, StoreLocation.CurrentUser);
        }
        /// <summary>
        /// Get trust root local machine cert list
        /// </summary>
        /// <returns>X509Certificate2 list</returns>
        public static X509Certificate2Collection GetTrustRootLocalMachineCertList()
        {
            return GetCertList(StoreName.Root, StoreLocation.LocalMachine);
        }
        /// <summary>
        /// Get trust root current user cert list
        /// </summary>
        /// <returns>X509Certificate2 list</returns>
        public static X509Certificate2Collection GetTrustRootCurrentUserCertList()
        {
            return GetCertList(StoreName.Root, StoreLocation.CurrentUser);
        }
        /// <summary>
        /// Returns null when the store cannot be opened; OpenExistingOnly stops a missing store
        /// being created.
        /// </summary>
        private static X509Certificate2Collection GetCertList(StoreName storeName, StoreLocation location)
        {
            try
            {
                X509Store store = new X509Store(storeName, location);
                store.Open(OpenFlags.OpenExistingOnly);
                // The collection is taken before Close and is still returned after the store is
                // closed.
                X509Certificate2Collection collection = new X509Certificate2Collection(store.Certificates);
                store.Close();

                return collection;
            }
            catch (Exception ex)
            {
                Logging.Info(ex.Message);
            }
            return null;
        }
    }
}
