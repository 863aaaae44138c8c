/*
 * Picks two free ports for the socket server and writes them to the registry values that
 * StartSocketServer and the port helpers read. This happens only when the mutex check finds no
 * running server.
 */
using Brilerel.Infrastructure;
using System.Xml.Serialization;
using System.Windows;

namespace Brilerel.SocektServer.Services
{
    public static class TCPPortProxy
    {
        /// <summary>
        /// Create TCP Port list. The list contains SpectralPort and HotSpotPort.
        /// </summary>
        public static void CreateTCPPort()
        {
            if (PredictSocketServer.IsSocektServerNotExist())
            {
                // The first port becomes SpectralPort and the second becomes HotSpotPort.
                int[] portList = TCPHelper.GetFreePort(8001, 8999, 2);
                if(portList == null)
                {
                    Logging.Info("TCPPortProxy portList==null");
                    // Without a readable TCP table, the defaults 8001 and 8002 are used.
                    portList = new int[] { SpectralPortHelper.DEFAULT_MANAGEMENT_PORT, WNMPortHelper.DEFAULT_MANAGEMENT_PORT };
                }
                Logging.Info("TCPPortProxy SpectralPort=" + portList[0].ToString() + ",HotSpotPort" +
                    portList[1].ToString());
                // The ports are written as ints, which become DWORD values that the int casts in
                // the port helpers accept.
                RegGetSetHelper.SetValue("HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel", "SpectralPort", portList[0]);
                RegGetSetHelper.SetValue("HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel", "HotSpotPort", portList[1]);
            }
        }
    }
}
