/*
 * Client side of an IPC link that manages wireless hotspot networks and their credentials. Public
 * methods build a markup command, stamp it with IPC_PROXY as its source and pass it through
 * SendCommand to the CommandTransmitter. Replies come back as markup events, handled by the on*
 * methods registered in ConfigureEventProcessor. Those handlers mirror the results into
 * NetworkCredentials, HotSpotNetworkList and the bool properties, then raise the matching change
 * events. Two pieces of state link a request to its later reply: recordAddedDCCredential with
 * AddCredentialEvent, and ConnectAddedDcn with the connect result. IPC state changes and card plug
 * events query card and radio state, then either refresh both lists or clear them.
 */
using System;
using System.Linq;
using Atheros.Remoting;
using System.Collections.ObjectModel;
using Brilerel.WirelessNetworkManagement.Models;
using Brilerel.Infrastructure;
using System.Threading;
using Microsoft.Win32;
using Brilerel.SocektServer.Services;

namespace Brilerel.WirelessNetworkManagement.Services
{
    /// <summary>
    /// Context returns this instance, so the base class passes the proxy itself to the command
    /// filter and to each event handler.
    /// </summary>
    public class WNMProxy : ProxyBase<IWNMProxy>, IWNMProxy
    {
        #region Field and Constructor
        /// <summary>
        /// Source tag put on outgoing commands, both by the ConfigureMarkupCommand filter and by
        /// each command builder below.
        /// </summary>
        public const string IPC_PROXY = "BRILEREL";
        /// <summary>
        /// Holds the auto-connect flags that back IsHotSpotAutoConnect and
        /// IsHotSpotAutoConnectEnabled; it is changed locally by SetHotSpotAutoConnect and by the
        /// reply handler.
        /// </summary>
        HotSpotData _hotspotData;
        bool _isConnecting;

        /// <summary>
        /// These backing fields are public, so writing them directly skips the change events raised
        /// by the private setters.
        /// </summary>
        public bool _isCardIn;
        public bool _canInternetAccess;
        public bool _connectResult;

        public WNMProxy()
            : base(WNMPortHelper.ManagementPort)
        {
            base.Initialize();
            NetworkCredentials = new ObservableCollection<DCCredential>();
            HotSpotNetworkList = new ObservableCollection<HotSpot20Network>();
            HotSpotState = new AthIhvSupplicantStateData();
            // Card and radio start out assumed present until card plug events or the radio reply
            // report otherwise.
            IsCardIn = true;
            IsRadioOn = true;

            _hotspotData = new HotSpotData();

            // Starts unsignaled and auto-resets, so each Set releases at most one waiting thread.
            AddCredentialEvent = new AutoResetEvent(false);
            // On console reconnect the handler reloads credentials from the service.
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Only ConsoleConnect is acted on. The file reload is requested before the full list,
            // so the list reply reflects the file's contents.
            if (e.Reason == SessionSwitchReason.ConsoleConnect)
            {
                Logging.Info("hotspot e.Reason== SessionSwitchReason.ConsoleConnect ReadCredentialFromFile & GetAllCredential");
                ReadCredentialFromFile();
                GetAllCredential();
            }
        }
        public AutoResetEvent AddCredentialEvent
        {
            get;
            set;

        }
        #endregion

        #region Property
        public bool IsHotSpotAutoConnect
        {
            get
            {
                return _hotspotData.IsHotSpotAutoConnect;
            }
        }

        public bool IsHotSpotAutoConnectEnabled
        {
            get
            {
                return _hotspotData.IsHotSpotAutoConnectEnabled;
            }
        }
        public AthIhvSupplicantStateData HotSpotState
        {
            get;
            private set;
        }

        /// <summary>
        /// When true, the next network list that DCCredentialHelp.IsFetchedAllData accepts raises
        /// HasFetchedRealmChanged and resets this flag to false.
        /// </summary>
        public bool WaitedForFetchRealm
        {
            get;
            set;
        }

        /// <summary>
        /// Credential tied to a pending connect. If the next connect result is not 1, matching
        /// credentials are deleted; the value is cleared on either result.
        /// </summary>
        public DCCredential ConnectAddedDcn
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike IsCardIn and the other flags, this raises IsConnectingChanged on every set, even
        /// when the value does not change.
        /// </summary>
        public bool IsConnecting
        {
            get
            {
                return _isConnecting;
            }
            set
            {
                _isConnecting = value;
                this.RaiseIsConnectingChanged();
            }
        }
        /// <summary>
        /// True when any listed network reports IsConnected; a null or empty list gives false.
        /// </summary>
        public bool IsConneced
        {
            get
            {
                if (HotSpotNetworkList == null || HotSpotNetworkList.Count == 0)
                {
                    return false;
                }
                else
                {
                    foreach (HotSpot20Network hn in HotSpotNetworkList)
                    {
                        if (hn.IsConnected)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The private setter raises IsCardPlugOutOrInChanged only on an actual change, so repeated
        /// plug events with the same state stay silent.
        /// </summary>
        public bool IsCardIn
        {
            get
            {
                return _isCardIn;
            }
            private set
            {
                if (_isCardIn != value)
                {
                    _isCardIn = value;
                    this.RaiseIsCardPlugOutOrInChanged();
                }
            }
        }
        public bool CanInternetAccess
        {
            get
            {
                return _canInternetAccess;
            }
            private set
            {
                if (_canInternetAccess != value)
                {
                    _canInternetAccess = value;
                    this.RaiseCanInternetAccess();
                }
            }
        }
        public bool ConnectResult
        {
            get
            {
                return _connectResult;
            }
            private set
            {
                if (_connectResult != value)
                {
                    _connectResult = value;
                    this.RaiseIsConnectDisconnectChanged();
                }
            }
        }
        /// <summary>
        /// Derived on each read from the IPC state, so it follows the link without any cached flag.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return Ipc.State == IpcState.Connected;
            }
        }

        /// <summary>
        /// The setter raises nothing; onRadioChanged raises IsRadioChanged itself after assigning.
        /// </summary>
        public bool IsRadioOn { get; set; }
        #endregion

        #region Event
        public event EventHandler IsAvailbleChanged;
        public event EventHandler IsCardPlugOutOrInChanged;
        public event EventHandler IsConnectDisconnectChanged;
        public event EventHandler IsHotSpotAutoConnectChanged;
        public event EventHandler IsDetectedHotSpotChanged;
        public event EventHandler CredentialListPreClear;
        public event EventHandler CanInternetAccessChanged;
        public event EventHandler HasFetchedRealmChanged;
        public event EventHandler IsConnectingChanged;
        public event EventHandler IsConnectedChanged;
        public event EventHandler IsRadioChanged;

        /// <summary>
        /// Each raise helper copies the delegate to a local first, so an unsubscribe between the
        /// null check and the call cannot turn the invocation into a null call.
        /// </summary>
        void RaiseIsConnectedChanged()
        {
            Logging.Info("hotspot RaiseIsConnectedChanged");
            EventHandler handler = IsConnectedChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        void RaiseIsRadioChanged()
        {
            Logging.Info("hotspot RaiseIsRadioChanged");
            EventHandler handler = IsRadioChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        void RaiseIsConnectingChanged()
        {
            EventHandler handler = IsConnectingChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        void RaiseHasFetchedRealmChanged()
        {
            EventHandler handler = HasFetchedRealmChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        void RaiseCanInternetAccess()
        {
            EventHandler handler = CanInternetAccessChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        void RaiseCredentialPreClear()
        {
            EventHandler handler = CredentialListPreClear;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        void RaiseIsDetectedHotSpotChanged()
        {
            EventHandler handler = IsDetectedHotSpotChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        void RaiseIsHotSpotAutoConnectChanged()
        {
            Logging.Info("hotspot RaiseIsHotSpotAutoConnectChanged");
            EventHandler handler = IsHotSpotAutoConnectChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        void RaiseIsAvailbleChanged()
        {
            EventHandler handler = IsAvailbleChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

        }
        void RaiseIsConnectDisconnectChanged()
        {
            EventHandler handler = IsConnectDisconnectChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

        }
        void RaiseIsCardPlugOutOrInChanged()
        {
            EventHandler handler = IsCardPlugOutOrInChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

        }
        #endregion

        public ObservableCollection<DCCredential> NetworkCredentials
        {
            get;
            set;
        }
        public ObservableCollection<HotSpot20Network> HotSpotNetworkList
        {
            get;
            set;
        }

        protected override IWNMProxy Context
        {
            get { return this; }
        }

        protected override void ConfigureCommandTransmitter()
        {
            this.CommandTransmitter.AddDataFilter(ConfigureMarkupCommand);
        }

        /// <summary>
        /// Sets Source on every outgoing command and returns true for all of them.
        /// </summary>
        private static Boolean ConfigureMarkupCommand(IMarkupCommand markupCommand, IWNMProxy proxy)
        {
            markupCommand.Source = IPC_PROXY;
            return true;
        }

        /// <summary>
        /// Registers ten handlers. Each one is tagged with MarkupEventHandlerAttribute naming the
        /// event type it casts its argument to.
        /// </summary>
        protected override void ConfigureEventProcessor()
        {
            this.EventProcessor.AddEventHandler(onGetAllCredentialList);
            this.EventProcessor.AddEventHandler(OnCardPlugOut);
            this.EventProcessor.AddEventHandler(OnCardPlugIn);
            this.EventProcessor.AddEventHandler(onGetAllNetworkList);
            this.EventProcessor.AddEventHandler(onConnectDisconnectNetwork);
            this.EventProcessor.AddEventHandler(onHotSpotSupplicantChanged);
            this.EventProcessor.AddEventHandler(onIsHotSpotAutoConnectChanged);
            this.EventProcessor.AddEventHandler(onDetectedHotSpotChanged);
            this.EventProcessor.AddEventHandler(onInternetAccessChanged);
            this.EventProcessor.AddEventHandler(onRadioChanged);
        }

        /// <summary>
        /// The list requests are asynchronous, and their results arrive later in
        /// onGetAllNetworkList and onGetAllCredentialList. The clearing branch takes effect at
        /// once.
        /// </summary>
        private void GetOrClearData()
        {
            if (IsAvailable && IsCardIn)
            {
                GetAllNetwork();
                GetAllCredential();
            }
            else
            {
                this.HotSpotNetworkList.Clear();
                this.NetworkCredentials.Clear();
                CanInternetAccess = false;
            }
        }

        /// <summary>
        /// GetIsCardIn is only sent here, so GetOrClearData decides with the IsCardIn value known
        /// before that request is answered.
        /// </summary>
        protected override void OnIpcStateChanged(IIpc ipc)
        {
            this.GetIsCardIn();
            GetOrClearData();

            if (IsAvailbleChanged != null)
            {
                this.RaiseIsAvailbleChanged();
            }
        }
        #region vs spot harmony
        /// <summary>
        /// Single outbound path; passes this as the proxy argument that ConfigureMarkupCommand
        /// receives.
        /// </summary>
        public void SendCommand(IMarkupCommand markupCommand)
        {
            CommandTransmitter.SendData(markupCommand, this);
        }
        #endregion

        #region work item from main to spot Brilerel WirelessNetworkManagment Core
        /// <summary>
        /// get data from spot
        /// </summary>
        public void GetAllCredential()
        {
            GetAll_CredentialListCommand cmd = new GetAll_CredentialListCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }
        public void DeleteCredential(DCCredential cdn)
        {
            DeleteCredentialCommand cmd = new DeleteCredentialCommand();
            cmd.Parameter = cdn;
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        /// <summary>
        /// Null input or an empty list returns without sending. Each credential matching
        /// CredentialName, RealName and EAP method gets its own delete command. DeleteCredential
        /// only sends a command, so the collection is not modified during the foreach; it changes
        /// only when a later list reply arrives.
        /// </summary>
        public void DeleteCredentialWithNetwork(DCCredential deleteCdn)
        {
            if (deleteCdn == null)
            {
                return;
            }
            if (NetworkCredentials == null)
            {
                return;
            }
            if (NetworkCredentials.Count == 0)
            {
                return;
            }
            foreach (DCCredential dcn in NetworkCredentials)
            {
                if (dcn.CredentialName.Equals(deleteCdn.CredentialName)
                    && dcn.RealName.Equals(deleteCdn.RealName)
                    && dcn.CredentialEapMethod == deleteCdn.CredentialEapMethod)
                {
                    DeleteCredential(dcn);
                }
            }
        }

        /// <summary>
        /// Packs id, name and new order into one OrderCredential parameter.
        /// </summary>
        public void SetCredentialPosition(int id,string credentialName, int position)
        {
            SetPositionCredentialCommand cmd = new SetPositionCredentialCommand();
            OrderCredential orderCredential = new OrderCredential();
            orderCredential.Id = id;
            orderCredential.CredentialName = credentialName;
            orderCredential.Order = position;
            cmd.Parameter = orderCredential;
            cmd.Source = IPC_PROXY;

            SendCommand(cmd);
        }
        /// <summary>
        /// Only the most recent add is remembered; a second AddCredential before the list reply
        /// overwrites it.
        /// </summary>
        DCCredential recordAddedDCCredential;
        public void AddCredential(DCCredential rd)
        {
            AddCredentialCommand cmd = new AddCredentialCommand();
            cmd.Parameter = rd;
            recordAddedDCCredential = rd;
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        public void EditCredential(DCCredential rd)
        {
            EditCredentialCommand cmd = new EditCredentialCommand();
            cmd.Parameter = rd;
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }
        public void GetAllNetwork()
        {
            GetAllNetworkListCommand cmd = new GetAllNetworkListCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }


        public void ConnectNetwork(HotSpot20Network net)
        {
            ConnectNetworkCommand cmd = new ConnectNetworkCommand();
            cmd.Parameter = net;
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        public void DisconnectNetwork(HotSpot20Network net)
        {
            DisconnectNetworkCommand cmd = new DisconnectNetworkCommand();
            cmd.Parameter = net;
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        /// <summary>
        /// Updates the local flag immediately and marks the toggle as not enabled until
        /// onIsHotSpotAutoConnectChanged confirms, which sets enabled back to true.
        /// IsHotSpotAutoConnectChanged therefore fires twice per change: once here and once on the
        /// reply.
        /// </summary>
        public void SetHotSpotAutoConnect(bool isAuto)
        {
            _hotspotData.IsHotSpotAutoConnectEnabled = false;
            _hotspotData.IsHotSpotAutoConnect = isAuto;
            RaiseIsHotSpotAutoConnectChanged();

            SetHotSpotAutoConnectCommand cmd = new SetHotSpotAutoConnectCommand();
            cmd.Parameter = isAuto;
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        /// <summary>
        /// No handler for a direct reply to this is registered; IsCardIn changes only through the
        /// plug-in and plug-out events.
        /// </summary>
        public void GetIsCardIn()
        {
            GetIsCardInCommand cmd = new GetIsCardInCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        public void GetInternetAccess()
        {
            GetIsInternetAccessCommand cmd = new GetIsInternetAccessCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        public void UpdateNetworkRealm()
        {
            UpdateNetworkRealmCommand cmd = new UpdateNetworkRealmCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }
        public void GetRadio()
        {
            Logging.Info("hotspot GetRadio");
            GetRadioCommand cmd = new GetRadioCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        #endregion

        public void ReadCredentialFromFile()
        {
            ReadCredentialFromFileCommand cmd = new ReadCredentialFromFileCommand();
            cmd.Source = IPC_PROXY;
            SendCommand(cmd);
        }

        #region ehs core
        /// <summary>
        /// Raises CredentialListPreClear before clearing, so listeners can react while the old
        /// items are still present. The collection is then fully replaced, and a null or empty list
        /// leaves it empty.
        /// </summary>
        [MarkupEventHandlerAttribute(typeof(GetAllCredentialListEvent))]
        void onGetAllCredentialList(IMarkupEvent markupEvent, IWNMProxy context)
        {
            GetAllCredentialListEvent evt = (GetAllCredentialListEvent)markupEvent;
            ObservableCollection<DCCredential> list = evt.Parameter;
            this.RaiseCredentialPreClear();
                NetworkCredentials.Clear();
            if (list != null)
            {
                if (list.Count != 0)
                {
                    foreach (DCCredential net in list)
                    {
                        NetworkCredentials.Add(net);
                        // Matching is by CredentialName only. The first list that holds the name
                        // clears the record and then releases one waiting thread, so that thread
                        // can record its next add and later refreshes leave the event unsignaled.
                        if (recordAddedDCCredential != null
                            && recordAddedDCCredential.CredentialName == net.CredentialName)
                        {
                            recordAddedDCCredential = null;
                            AddCredentialEvent.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the card flag is set first, so GetOrClearData sees the new value, then
        /// the radio state is queried.
        /// </summary>
        private void SetIsCardIn(bool isCardIn)
        {
            this.IsCardIn = isCardIn;
           this.GetOrClearData();
            GetRadio();
        }
        [MarkupEventHandlerAttribute(typeof(CardPlugOutEvent))]
        void OnCardPlugOut(IMarkupEvent markupEvent, IWNMProxy context)
        {
            SetIsCardIn(false);

            Logging.Info("hotspot OnCardPlugOut");
        }
        [MarkupEventHandlerAttribute(typeof(CardPlugInEvent))]
        void OnCardPlugIn(IMarkupEvent markupEvent, IWNMProxy context)
        {
            SetIsCardIn(true);

            Logging.Info("hotspot OnCardPlugIn");
        }
        /// <summary>
        /// Replaces HotSpotState without raising any event; readers must poll it.
        /// </summary>
        [MarkupEventHandlerAttribute(typeof(SupplicantStateChangeEvent))]
        private void onHotSpotSupplicantChanged(IMarkupEvent markupEvent, IWNMProxy context)
        {
            SupplicantStateChangeEvent evt = (SupplicantStateChangeEvent)markupEvent;
            this.HotSpotState = evt.Parameter;
        }

        /// <summary>
        /// Rebuilds the collection only when the list really differs, which avoids needless
        /// collection change notifications. A null list is handled by the separate check below.
        /// </summary>
        [MarkupEventHandlerAttribute(typeof(GetAllNetworkListEvent))]
        private void onGetAllNetworkList(IMarkupEvent markupEvent, IWNMProxy context)
        {
            GetAllNetworkListEvent evt = (GetAllNetworkListEvent)markupEvent;
            ObservableCollection<HotSpot20Network> list = evt.Parameter;
            //if network list  no change, don't raise event 
            if (list != null && DCCredentialHelp.CheckNotEqualNetworkList(list, HotSpotNetworkList))
            {
                Logging.Info("wirelessnetworkmanagement CheckNotEqualNetworkList=true");
                HotSpotNetworkList.Clear();
                if (list != null)
                {
                    if (list.Count != 0)
                    {
                        foreach (HotSpot20Network net in list)
                        {
                            HotSpotNetworkList.Add(net);
                        }
                    }
                }
            }
            // A null list clears any networks still shown, for example after a disconnect that
            // left stale entries.
            if (list ==null)
            if(HotSpotNetworkList.Count!=0)
            {
                HotSpotNetworkList.Clear();
            }

            // Checked on every reply, whether or not the list changed, so a realm fetch that
            // completes without list changes is still noticed.
            if (WaitedForFetchRealm && DCCredentialHelp.IsFetchedAllData(HotSpotNetworkList))
            {
                Logging.Info("passpoint _configProxy this.WaitedForFetchRealm==true");

                RaiseHasFetchedRealmChanged();
                WaitedForFetchRealm = false;
            }

            // Raised on every list reply, even when nothing changed.
            RaiseIsConnectedChanged();

        }
        /// <summary>
        /// A result of 1 is success; any other value counts as failure. For example, if
        /// ConnectResult was false and result is 1, the setter raises IsConnectDisconnectChanged
        /// and the final line raises it again, so listeners see it twice. On failure,
        /// ConnectAddedDcn drives deletion of its matching credentials, and a null value there
        /// makes DeleteCredentialWithNetwork return at once.
        /// </summary>
        [MarkupEventHandlerAttribute(typeof(ConnectDisconnectEvent))]
        private void onConnectDisconnectNetwork(IMarkupEvent markupEvent, IWNMProxy context)
        {
            ConnectDisconnectEvent evt = (ConnectDisconnectEvent)markupEvent;
            int result = evt.Parameter;
            if (result == 1)
            {
                Logging.Info("onConnectDisconnectNetwork success");
                ConnectResult = true;
                ConnectAddedDcn = null;
            }
            else
            {
                Logging.Info("onConnectDisconnectNetwork not success");
                ConnectResult = false;
                DeleteCredentialWithNetwork(ConnectAddedDcn);
                ConnectAddedDcn = null;
            }
            // Cleared before the refetch, so the rebuilt list starts empty and
            // CheckNotEqualNetworkList finds a difference whenever the reply has any items.
            HotSpotNetworkList.Clear();

            this.GetAllNetwork();//every connect or disconnect need get all network, because connect one, other will turn to disconnect. also include connecting state
            RaiseIsConnectDisconnectChanged();
        }
        [MarkupEventHandlerAttribute(typeof(SetHotSpotAutoConnectEvent))]
        private void onIsHotSpotAutoConnectChanged(IMarkupEvent markupEvent, IWNMProxy context)
        {
            // The service's confirmation sets the value and re-enables the toggle that
            // SetHotSpotAutoConnect disabled.
            SetHotSpotAutoConnectEvent evt = (SetHotSpotAutoConnectEvent)markupEvent;
            _hotspotData.IsHotSpotAutoConnect = evt.Parameter;
            _hotspotData.IsHotSpotAutoConnectEnabled = true;
            RaiseIsHotSpotAutoConnectChanged();
        }

        [MarkupEventHandlerAttribute(typeof(DetectedHotSpotEvent))]
        private void onDetectedHotSpotChanged(IMarkupEvent markupEvent, IWNMProxy context)
        {
            // A detected hotspot is forwarded only while auto-connect is on; otherwise the event
            // is dropped.
            if (IsHotSpotAutoConnect)
            {
                RaiseIsDetectedHotSpotChanged();
            }
        }

        [MarkupEventHandlerAttribute(typeof(GetIsInternetAccessEvent))]
        private void onInternetAccessChanged(IMarkupEvent markupEvent, IWNMProxy context)
        {
            // The setter raises CanInternetAccessChanged only when the value actually changes.
            GetIsInternetAccessEvent evt = (GetIsInternetAccessEvent)markupEvent;
            this.CanInternetAccess = evt.Parameter;
        }

        [MarkupEventHandlerAttribute(typeof(GetRadioEvent))]
        private void onRadioChanged(IMarkupEvent markupEvent, IWNMProxy context)
        {
            // Unlike the other flags, the radio event is raised on every reply, even when the
            // state did not change.
            GetRadioEvent evt = (GetRadioEvent)markupEvent;
            this.IsRadioOn = evt.Parameter;
            RaiseIsRadioChanged();
        }
        #endregion
    }
}
