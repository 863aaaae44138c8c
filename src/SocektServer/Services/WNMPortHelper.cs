/*
 * Reads the hotspot port from the HotSpotPort registry value written by TCPPortProxy, and falls
 * back to 8002.
 */
using System;
using Brilerel.Infrastructure;
using Microsoft.Win32;
namespace Brilerel.SocektServer.Services
{
    public static class WNMPortHelper
    {
        public const int DEFAULT_MANAGEMENT_PORT = 8002;

        /// <summary>
        /// Gets Wnm proxy interface port.
        /// </summary>
        public static int ManagementPort
        {
            get
            {
                try
                {
                    // A missing key yields null, and a string value fails the int cast; either
                    // throws, and the catch returns 8002.
                    return (int)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel", "HotSpotPort", DEFAULT_MANAGEMENT_PORT);
                }
                catch (Exception ex)
                {
                    Logging.Info(ex.ToString());
                    return DEFAULT_MANAGEMENT_PORT;
                }
            }
        }
    }
}
