using System;
using System.Collections.ObjectModel;
using System.Threading;
using Brilerel.WirelessNetworkManagement.Models;

namespace Brilerel.WirelessNetworkManagement.Services
{
    /// <summary>
    /// Interface to the hotspot management service: availability, card and radio state, connection
    /// state, stored credentials and nearby hotspots, each with change events.
    /// </summary>
    public interface IWNMProxy
    {
        /// <summary>
        /// tells whether the wnm proxy interface available.
        /// </summary>
        bool IsAvailable { get; }
        /// <summary>
        /// IsAvailbleChanged Event.
        /// </summary>
        event EventHandler IsAvailbleChanged;
        /// <summary>
        /// tells whether card is in available.
        /// </summary>
        bool IsCardIn { get; }
        /// <summary>
        /// IsCardPlugOutOrInChanged Event
        /// </summary>
        event EventHandler IsCardPlugOutOrInChanged;

        /// <summary>
        /// tells whether hotspot auto connection on.
        /// </summary>
        bool IsHotSpotAutoConnect { get; }
        /// <summary>
        /// tells whether hotspot auto connection can be changed.
        /// </summary>
        bool IsHotSpotAutoConnectEnabled { get; }
        /// <summary>
        /// set hotspot auto connect.
        /// </summary>
        /// <param name="isAuto"></param>
        void SetHotSpotAutoConnect(bool isAuto);
        /// <summary>
        /// hotspot auto connect event.
        /// </summary>
        event EventHandler IsHotSpotAutoConnectChanged;
        bool ConnectResult { get; }
        /// <summary>
        /// Shared between callers to signal completion of a credential add; the setter lets it be
        /// replaced.
        /// </summary>
        AutoResetEvent AddCredentialEvent { get; set; }
        AthIhvSupplicantStateData HotSpotState { get; }
        bool CanInternetAccess { get; }
        bool WaitedForFetchRealm { get; set; }
        bool IsConnecting { get; set; }
        bool IsConneced { get; }
        bool IsRadioOn { get; }
        event EventHandler IsConnectDisconnectChanged;
        event EventHandler IsDetectedHotSpotChanged;
        event EventHandler CredentialListPreClear;
        event EventHandler CanInternetAccessChanged;
        event EventHandler HasFetchedRealmChanged;
        event EventHandler IsConnectingChanged;
        event EventHandler IsConnectedChanged;
        event EventHandler IsRadioChanged;

        /// <summary>
        /// The credential most recently added as part of a connect step.
        /// </summary>
        DCCredential ConnectAddedDcn { get; set; }
        /// <summary>
        /// Credential list.
        /// </summary>
        ObservableCollection<DCCredential> NetworkCredentials { get; }
        /// <summary>
        /// nearby network list.
        /// </summary>
        ObservableCollection<HotSpot20Network> HotSpotNetworkList { get; }

        void GetAllCredential();
        /// <summary>
        /// delete credential.
        /// </summary>
        /// <param name="cdn"></param>
        void DeleteCredential(DCCredential cdn);
        /// <summary>
        /// Set credential priority.
        /// </summary>
        void SetCredentialPosition(int id,string credentialName, int position);
        /// <summary>
        /// add a credential.
        /// </summary>
        /// <param name="rd"></param>
        void AddCredential(DCCredential rd);
        /// <summary>
        /// edit a credential.
        /// </summary>
        /// <param name="rd"></param>
        void EditCredential(DCCredential rd);
        /// <summary>
        /// get all nearby network.
        /// </summary>
        void GetAllNetwork();
        /// <summary>
        /// connect network.
        /// </summary>
        /// <param name="net"></param>
        void ConnectNetwork(HotSpot20Network net);
        /// <summary>
        /// disconnect network
        /// </summary>
        /// <param name="net"></param>
        void DisconnectNetwork(HotSpot20Network net);

        void GetInternetAccess();
        void UpdateNetworkRealm();
        /// <summary>
        /// get radio state
        /// </summary>
        void GetRadio();
    }
}
