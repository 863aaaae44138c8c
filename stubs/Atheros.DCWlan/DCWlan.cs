// Stand-in for the WLAN API wrapper (Atheros.DCWlan): an interface keeps its profiles in memory.
using System;
using System.Collections.Generic;

namespace Atheros.DCWlan
{
    public enum DCAuthMethod
    {
        None,
        Open,
        Shared,
        Wpa,
        WpaPsk,
        Wpa2,
        Wpa2Psk,
        GreenApPsk,
        Open1x
    }

    public enum DCEncryptionMethod
    {
        None,
        Disabled,
        Wep,
        WepEncryptionEnabled,
        WEPKey,
        Tkip,
        Aes
    }

    public enum DCProfileUserType
    {
        AllUser,
        PerUser
    }

    public enum DCConnectionStatus
    {
        Disconnected,
        Connected
    }

    public class DCEncryptionKey
    {
        public byte[] key;
        public int len;
    }

    public class DCProfile : IDisposable
    {
        public string profileName;
        public string ssid;
        public DCAuthMethod authentication;
        public DCEncryptionMethod encryption;
        public DCProfileUserType userType;
        public bool autoConnect;
        public bool enableBroadcast;
        public string wpapsk;
        public DCEncryptionKey[] keys = new DCEncryptionKey[4];

        /// <summary>
        /// The real profile frees native memory; this one holds none.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DCWlanVInterface
    {
        readonly List<DCProfile> _profiles = new List<DCProfile>();

        public DCConnectionStatus connectionStatus = DCConnectionStatus.Connected;

        public DCProfile[] GetProfileArray()
        {
            return _profiles.ToArray();
        }

        public void CreateProfileUsingNetsh(DCProfile profile)
        {
            _profiles.Add(profile);
        }

        /// <summary>
        /// The real one opens the system's profile editor owned by the window handle.
        /// </summary>
        public void EditProfile(string profileName, IntPtr ownerWindow)
        {
            if (!_profiles.Exists(p => p.profileName == profileName))
            {
                throw new InvalidOperationException("No profile named " + profileName);
            }
        }
    }
}
