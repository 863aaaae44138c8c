/*
 * Starts SocketServer.exe from a spectral folder beside the running executable, but only when the
 * mutex check finds no server. The spectral and hotspot ports come from the registry values
 * TCPPortProxy writes. Each is normalized to a decimal string, with 8001 or 8002 as the fallback,
 * and both are passed as arguments.
 */
using System;
using Brilerel.Infrastructure;
using System.Diagnostics;
namespace Brilerel.SocektServer.Services
{
    public static class StartSocketServer
    {
        public static void StartSocketServerInstance()
        {
            if (PredictSocketServer.IsSocektServerNotExist())
            {
                object SpectralPortObject = RegGetSetHelper.GetValue("HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel", "SpectralPort", "8001");
                string SpectralPort = null;

                object HotSpotPortObject = RegGetSetHelper.GetValue("HKEY_CURRENT_USER\\Software\\Atheros\\Brilerel", "HotSpotPort", "8002");
                string HotSpotPort = null;

                int portNumber;
                // Any value whose text parses as an int is kept: a DWORD 8005 or the string "8005"
                // gives "8005", while null or "abc" gives "8001". The hotspot check below reuses
                // portNumber in the same way.
                if (SpectralPortObject == null || !int.TryParse(SpectralPortObject.ToString(), out portNumber))
                {
                    SpectralPort = "8001";
                }
                else
                {
                    SpectralPort = portNumber.ToString();
                }

                if (HotSpotPortObject == null || !int.TryParse(HotSpotPortObject.ToString(), out portNumber))
                {
                    HotSpotPort = "8002";
                }
                else
                {
                    HotSpotPort = portNumber.ToString();
                }

                String SocketServerPathAndProcessName = System.Diagnostics.Process.GetCurrentProcess().
                                         MainModule.FileName;
                // Keeps everything before the last backslash, which is the running executable's
                // directory.
                String path = SocketServerPathAndProcessName.Substring(0, SocketServerPathAndProcessName.LastIndexOf("\\"));
                string SocketServerPath = path + "\\spectral\\SocketServer.exe";
                try
                {
                    ProcessStartInfo startserverinfo = new ProcessStartInfo(SocketServerPath);
                    Logging.Info("StartSocketServer socketserverPath=" + SocketServerPath);
                    // The spectral port comes first, then the hotspot port, separated by one
                    // space.
                    startserverinfo.Arguments = SpectralPort + " " + HotSpotPort;
                    Logging.Info("StartSocketServer Arguments=" + startserverinfo.Arguments);
                    Process.Start(startserverinfo);
                }
                catch (Exception ex)
                {
                    // A missing executable or a failed start is only logged and is not retried.
                    Logging.Info(ex.ToString());
                }
            }
        }
    }
}
