// Stand-in for spectral\SocketServer.exe, the hotspot service: it serves WNMProxy on hotSpotPort
// on loopback, keeps credentials in a file of its data folder, reads the networks in range from
// networks.xml there, and takes device events (card, radio, detected hotspot, supplicant state)
// from its standard input, as the adapter would report them.
// Usage: SocketServer.exe <spectralPort> <hotSpotPort> [dataFolder]
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Atheros.Remoting;
using Brilerel.WirelessNetworkManagement.Models;

static class Program
{
    static readonly object SyncRoot = new object();
    static readonly List<StreamWriter> Clients = new List<StreamWriter>();
    /// <summary>
    /// The proxy whose command is being handled: it alone gets the answer. Device events go to all.
    /// </summary>
    static StreamWriter _requester;
    static string _credentialFile;
    static ObservableCollection<DCCredential> _credentials;
    static ObservableCollection<HotSpot20Network> _networks;
    static bool _cardIn = true;
    static bool _radioOn = true;
    static bool _autoConnect;
    static HotSpotSupplicantState _supplicantState;

    static void Main(string[] args)
    {
        // The folder of this program, also when it was started by a path in Windows' form.
        string dataFolder = args.Length > 2 ? args[2] : Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
        _credentialFile = Path.Combine(dataFolder, "credentials.xml");
        _networks = Load<HotSpot20Network>(Path.Combine(dataFolder, "networks.xml"));
        _credentials = Load<DCCredential>(_credentialFile);
        using (new Mutex(false, "{EB028547-0B5C-4BFF-A23E-78656D726C04}"))
        {
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            listener.Start();
            new Thread(ReadDeviceEvents) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
    }

    static ObservableCollection<T> Load<T>(string file)
    {
        if (!File.Exists(file))
        {
            return new ObservableCollection<T>();
        }
        using (var stream = File.OpenRead(file))
        {
            return (ObservableCollection<T>)new XmlSerializer(typeof(ObservableCollection<T>)).Deserialize(stream);
        }
    }

    static void Serve(TcpClient client)
    {
        NetworkStream stream = client.GetStream();
        var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
        lock (SyncRoot)
        {
            Clients.Add(writer);
        }
        try
        {
            var reader = new StreamReader(stream, Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (SyncRoot)
                {
                    _requester = writer;
                    Handle(line);
                    _requester = null;
                }
            }
        }
        catch (IOException)
        {
        }
        lock (SyncRoot)
        {
            Clients.Remove(writer);
            if (Clients.Count == 0)
            {
                Environment.Exit(0);
            }
        }
    }

    static T Parameter<T>(string line)
    {
        return (T)MarkupMessage.GetParameter(line, typeof(T));
    }

    static void Handle(string line)
    {
        string name = MarkupMessage.GetName(line);
        switch (name)
        {
            case "GET_ALL_CREDENTIAL_LIST":
                Send(name, _credentials);
                break;
            case "ADD_CREDENTIAL":
                DCCredential added = Parameter<DCCredential>(line);
                added.Id = _credentials.Count == 0 ? 1 : _credentials.Max(c => c.Id) + 1;
                _credentials.Add(added);
                SaveCredentials();
                break;
            case "EDIT_CREDENTIAL":
                DCCredential edited = Parameter<DCCredential>(line);
                int index = IndexOfCredential(edited.Id);
                if (index >= 0)
                {
                    _credentials[index] = edited;
                }
                SaveCredentials();
                break;
            case "DELETE_CREDENTIAL":
                index = IndexOfCredential(Parameter<DCCredential>(line).Id);
                if (index >= 0)
                {
                    _credentials.RemoveAt(index);
                }
                SaveCredentials();
                break;
            case "SET_POSITION_CREDENTIAL":
                OrderCredential order = Parameter<OrderCredential>(line);
                index = IndexOfCredential(order.Id);
                if (index >= 0)
                {
                    DCCredential moved = _credentials[index];
                    _credentials.RemoveAt(index);
                    _credentials.Insert(Math.Max(0, Math.Min(order.Order, _credentials.Count)), moved);
                }
                SaveCredentials();
                break;
            case "READ_CREDENTIAL_FROM_FILE":
                _credentials = Load<DCCredential>(_credentialFile);
                break;
            case "UPDATE_NETWORK_REALM":
                foreach (HotSpot20Network network in _networks)
                {
                    network.RealmFetched = true;
                }
                Send("GET_ALL_NETWORK_LIST", NetworksInRange());
                break;
            case "GET_ALL_NETWORK_LIST":
                Send(name, NetworksInRange());
                break;
            case "CONNECT_NETWORK":
                Connect(Parameter<HotSpot20Network>(line).NetWorkName);
                break;
            case "DISCONNECT_NETWORK":
                foreach (HotSpot20Network network in _networks)
                {
                    network.IsConnected = false;
                }
                Send("CONNECT_DISCONNECT", 1);
                SendInternetAccess(true);
                break;
            case "GET_IS_INTERNET_ACCESS":
                SendInternetAccess(false);
                break;
            case "GET_IS_CARD_IN":
                Send(_cardIn ? "CARD_PLUG_IN" : "CARD_PLUG_OUT", null);
                break;
            case "GET_RADIO":
                Send(name, _radioOn);
                break;
            case "SET_HOTSPOT_AUTO_CONNECT":
                _autoConnect = Parameter<bool>(line);
                Send(name, _autoConnect);
                break;
        }
    }

    /// <summary>
    /// The networks as the adapter knows them: realms only once they have been fetched.
    /// </summary>
    static ObservableCollection<HotSpot20Network> NetworksInRange()
    {
        return new ObservableCollection<HotSpot20Network>(_networks.Select(n => n.RealmFetched ? n : new HotSpot20Network(n) { SupportRealmList = null }));
    }

    static int IndexOfCredential(int id)
    {
        for (int i = 0; i < _credentials.Count; i++)
        {
            if (_credentials[i].Id == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Saves the list and answers with it, as every change of the credentials does.
    /// </summary>
    static void SaveCredentials()
    {
        using (var stream = File.Create(_credentialFile))
        {
            new XmlSerializer(typeof(ObservableCollection<DCCredential>)).Serialize(stream, _credentials);
        }
        Send("GET_ALL_CREDENTIAL_LIST", _credentials);
    }

    /// <summary>
    /// Joins the named network when a stored credential has one of its realms with the same EAP
    /// method; the others are left.
    /// </summary>
    static void Connect(string networkName)
    {
        HotSpot20Network target = _networks.FirstOrDefault(n => n.NetWorkName == networkName);
        bool matched = target != null && target.SupportRealmList != null
            && target.SupportRealmList.Any(r => _credentials.Any(c => c.RealName == r.RealmName && c.CredentialEapMethod == r.CredentialEapMethod));
        if (matched)
        {
            foreach (HotSpot20Network network in _networks)
            {
                network.IsConnected = network == target;
            }
        }
        Send("CONNECT_DISCONNECT", matched ? 1 : 0);
        if (matched)
        {
            SendInternetAccess(true);
        }
    }

    /// <summary>
    /// Whether the joined network reaches the internet: to the proxy that asked, or to every proxy
    /// when a connect joins a network or a disconnect drops it, as the adapter reports it.
    /// </summary>
    static void SendInternetAccess(bool toAll)
    {
        Send("GET_IS_INTERNET_ACCESS", _networks.Any(n => n.IsConnected && n.IsInternetAccess == InternetAccessType.True), toAll);
    }

    static void Send(string name, object parameter, bool toAll = false)
    {
        string line = MarkupMessage.Format(name, parameter);
        foreach (StreamWriter client in _requester != null && !toAll ? new[] { _requester } : Clients.ToArray())
        {
            try
            {
                client.WriteLine(line);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// One event a line: CARD_PLUG_OUT, CARD_PLUG_IN, DETECTED_HOTSPOT, GET_RADIO true|false,
    /// SUPPLICANT_STATE_CHANGE state.
    /// </summary>
    static void ReadDeviceEvents()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ');
            lock (SyncRoot)
            {
                switch (words[0])
                {
                    case "CARD_PLUG_OUT":
                    case "CARD_PLUG_IN":
                        _cardIn = words[0] == "CARD_PLUG_IN";
                        Send(words[0], null);
                        break;
                    case "DETECTED_HOTSPOT":
                        Send(words[0], new Nil());
                        break;
                    case "GET_RADIO":
                        _radioOn = bool.Parse(words[1]);
                        Send(words[0], _radioOn);
                        break;
                    case "SUPPLICANT_STATE_CHANGE":
                        var state = new AthIhvSupplicantStateData { PreviousState = _supplicantState };
                        state.CurrentState = _supplicantState = (HotSpotSupplicantState)Enum.Parse(typeof(HotSpotSupplicantState), words[1]);
                        Send(words[0], state);
                        break;
                }
            }
        }
    }
}
