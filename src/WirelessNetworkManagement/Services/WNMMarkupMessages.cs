/*
 * Declares the typed messages of the markup messaging layer; the classes hold no logic. Each
 * command is tagged with a MarkupCommand name and each event with a MarkupEvent name. The base
 * class's generic argument gives the payload type, with Nil where a message carries nothing. The
 * name string identifies the message, so changing it breaks whatever sends or handles that name.
 * Several request and reply pairs reuse one name for both the command and the event.
 */
using System;
using System.Collections.ObjectModel;
using Brilerel.WirelessNetworkManagement.Models;
using Atheros.Toolkit.Modularity;
using Brilerel.Infrastructure;
using Atheros.Toolkit;
using Brilerel.WirelessNetworkManagement.Properties;
using Atheros.Remoting;
using System.Windows.Threading;

namespace Brilerel.WirelessNetworkManagement.Services
{        
    [MarkupCommand("GET_ALL_CREDENTIAL_LIST")]
    public class GetAll_CredentialListCommand : MarkupCommandBase<Nil>
    {
        public GetAll_CredentialListCommand()
        {
        }
    }
    /// <summary>
    /// Same name as the command above, carrying the full credential list as an observable
    /// collection.
    /// </summary>
    [MarkupEvent("GET_ALL_CREDENTIAL_LIST")]
    public class GetAllCredentialListEvent : MarkupEventBase<ObservableCollection<DCCredential>>
    {
        public GetAllCredentialListEvent()
        {
        }
    }

    /// <summary>
    /// Delete, add and edit each carry a single DCCredential. Reordering carries an OrderCredential
    /// instead.
    /// </summary>
    [MarkupCommand("DELETE_CREDENTIAL")]
    public class DeleteCredentialCommand : MarkupCommandBase<DCCredential>
    {
        public DeleteCredentialCommand()
        {
        }
    }
    [MarkupCommand("SET_POSITION_CREDENTIAL")]
    public class SetPositionCredentialCommand : MarkupCommandBase<OrderCredential>
    {
        public SetPositionCredentialCommand()
        {
        }
    }
    [MarkupCommand("ADD_CREDENTIAL")]
    public class AddCredentialCommand : MarkupCommandBase<DCCredential>
    {
        public AddCredentialCommand()
        {
        }
    }
    [MarkupCommand("EDIT_CREDENTIAL")]
    public class EditCredentialCommand : MarkupCommandBase<DCCredential> 
    {
        public EditCredentialCommand()
        {
        }
    }
    /// <summary>
    /// Plug-out and plug-in both carry a string and are told apart only by their names.
    /// </summary>
    [MarkupEvent("CARD_PLUG_OUT")]
    public class CardPlugOutEvent : MarkupEventBase<String>
    {
        public CardPlugOutEvent()
        {
        }
    }
    [MarkupEvent("CARD_PLUG_IN")]
    public class CardPlugInEvent : MarkupEventBase<String>
    {
        public CardPlugInEvent()
        {
        }
    }    

    [MarkupCommand("GET_ALL_NETWORK_LIST")]
    public class GetAllNetworkListCommand : MarkupCommandBase<Nil>
    {
        public GetAllNetworkListCommand()
        {
        }
    }

    /// <summary>
    /// Same name as the request above, carrying the networks as its payload.
    /// </summary>
    [MarkupEvent("GET_ALL_NETWORK_LIST")]
    public class GetAllNetworkListEvent : MarkupEventBase<ObservableCollection<HotSpot20Network>>
    {
        public GetAllNetworkListEvent()
        {
        }
    }


    /// <summary>
    /// Connect and disconnect both carry the target network, and no declared event shares either
    /// name.
    /// </summary>
    [MarkupCommand("CONNECT_NETWORK")]
    public class ConnectNetworkCommand : MarkupCommandBase<HotSpot20Network> 
    {
        public ConnectNetworkCommand()
        {
        }
    }

    [MarkupCommand("DISCONNECT_NETWORK")]
    public class DisconnectNetworkCommand : MarkupCommandBase<HotSpot20Network>
    {
        public DisconnectNetworkCommand()
        {
        }
    }

    /// <summary>
    /// Its payload is a plain int.
    /// </summary>
    [MarkupEvent("CONNECT_DISCONNECT")]
    public class ConnectDisconnectEvent : MarkupEventBase<int>
    {
        public ConnectDisconnectEvent()
        {
        }
    }

    [MarkupEvent("SUPPLICANT_STATE_CHANGE")]
    public class SupplicantStateChangeEvent : MarkupEventBase<AthIhvSupplicantStateData>
    {
        public SupplicantStateChangeEvent()
        {
        }
    }

    /// <summary>
    /// The auto-connect setting goes out as a Boolean, and an event of the same name carries a
    /// Boolean back.
    /// </summary>
    [MarkupCommand("SET_HOTSPOT_AUTO_CONNECT")]
    public class SetHotSpotAutoConnectCommand : MarkupCommandBase<Boolean>
    {
        public SetHotSpotAutoConnectCommand()
        {
        }
    }

    [MarkupEvent("SET_HOTSPOT_AUTO_CONNECT")]
    public class SetHotSpotAutoConnectEvent : MarkupEventBase<Boolean>
    {
        public SetHotSpotAutoConnectEvent()
        {
        }
    }

    /// <summary>
    /// Takes no payload, and none of the declared events is named GET_IS_CARD_IN.
    /// </summary>
    [MarkupCommand("GET_IS_CARD_IN")]
    public class GetIsCardInCommand : MarkupCommandBase<Nil>
    {
        public GetIsCardInCommand()
        {
        }
    }

    /// <summary>
    /// Carries no payload; the event name alone is the signal.
    /// </summary>
    [MarkupEvent("DETECTED_HOTSPOT")]
    public class DetectedHotSpotEvent : MarkupEventBase<Nil>
    {
        public DetectedHotSpotEvent()
        {
        }
    }

    [MarkupCommand("GET_IS_INTERNET_ACCESS")]
    public class GetIsInternetAccessCommand : MarkupCommandBase<Nil>
    {
        public GetIsInternetAccessCommand()
        {
        }
    }

    /// <summary>
    /// The Boolean payload answers the request of the same name.
    /// </summary>
    [MarkupEvent("GET_IS_INTERNET_ACCESS")]
    public class GetIsInternetAccessEvent : MarkupEventBase<Boolean>
    {
        public GetIsInternetAccessEvent()
        {
        }
    }

    /// <summary>
    /// The realm update, radio query and credential-file read all take no payload.
    /// </summary>
    [MarkupCommand("UPDATE_NETWORK_REALM")]
    public class UpdateNetworkRealmCommand : MarkupCommandBase<Nil>
    {
        public UpdateNetworkRealmCommand()
        {
        }
    }

    [MarkupCommand("GET_RADIO")]
    public class GetRadioCommand : MarkupCommandBase<Nil>
    {
        public GetRadioCommand()
        {
        }
    }

    [MarkupEvent("GET_RADIO")]
    public class GetRadioEvent : MarkupEventBase<Boolean>
    {
        public GetRadioEvent()
        {
        }
    }

    [MarkupCommand("READ_CREDENTIAL_FROM_FILE")]
    public class ReadCredentialFromFileCommand : MarkupCommandBase<Nil>
    {
        public ReadCredentialFromFileCommand()
        {
        }
    }
}
