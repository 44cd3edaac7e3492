// Stand-in for the Photon transport: an in-process network where stand-in servers register addresses (not Photon API).
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.StandIn
{
    public interface IStandInServer
    {
        void OnConnect(StandInConnection connection);
        void OnOperation(StandInConnection connection, byte opCode, Dictionary<byte, object> parameters, bool reliable);
        void OnDisconnect(StandInConnection connection);
    }

    public static class StandInNetwork
    {
        public static readonly object SyncRoot = new object();
        private static readonly Dictionary<string, IStandInServer> s_Servers = new Dictionary<string, IStandInServer>();
        private static readonly List<StandInConnection> s_Connections = new List<StandInConnection>();
        private static int s_NextId;

        public static void Register(string address, IStandInServer server)
        {
            lock (SyncRoot)
            {
                s_Servers[Normalize(address)] = server;
            }
        }

        // Ends every live connection to the address (the clients see DisconnectByServer), then forgets it.
        public static void Unregister(string address)
        {
            lock (SyncRoot)
            {
                string key = Normalize(address);
                foreach (StandInConnection connection in GetConnections(key))
                {
                    connection.Close(StatusCode.DisconnectByServer);
                }
                s_Servers.Remove(key);
            }
        }

        public static bool IsRegistered(string address)
        {
            lock (SyncRoot)
            {
                return s_Servers.ContainsKey(Normalize(address));
            }
        }

        // Live connections to one address, or to all addresses when address is null.
        public static List<StandInConnection> GetConnections(string address)
        {
            lock (SyncRoot)
            {
                string key = address == null ? null : Normalize(address);
                return s_Connections.FindAll(c => key == null || c.Address == key);
            }
        }

        // Where a client's connect goes: the REGION_HOST setting points every address at that host
        // (the client's region table keeps its values).
        public static string Resolve(string address)
        {
            string result = address.Trim();
            string host = Environment.GetEnvironmentVariable("REGION_HOST");
            if (!string.IsNullOrEmpty(host))
            {
                int colon = result.LastIndexOf(':');
                result = host + (colon < 0 ? string.Empty : result.Substring(colon));
            }
            return Normalize(result);
        }

        // Photon's UDP default port is 5055; "localhost" means the loopback address.
        public static string Normalize(string address)
        {
            string result = address.Trim();
            if (result.StartsWith("localhost", StringComparison.OrdinalIgnoreCase))
            {
                result = "127.0.0.1" + result.Substring(9);
            }
            return result.Contains(":") ? result : result + ":5055";
        }

        internal static IStandInServer Find(string address)
        {
            IStandInServer server;
            return s_Servers.TryGetValue(address, out server) ? server : null;
        }

        internal static void Add(StandInConnection connection)
        {
            s_Connections.Add(connection);
        }

        internal static void Remove(StandInConnection connection)
        {
            s_Connections.Remove(connection);
        }

        internal static int NextId()
        {
            return ++s_NextId;
        }

        // What serialization does to a value: arrays and tables are copied, so neither side shares them.
        internal static object Copy(object value)
        {
            if (value is Array)
            {
                Array array = (Array)((Array)value).Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(Copy(array.GetValue(i)), i);
                    }
                }
                return array;
            }
            if (value is Hashtable)
            {
                Hashtable table = new Hashtable(((Hashtable)value).Count);
                foreach (KeyValuePair<object, object> pair in (Hashtable)value)
                {
                    table[pair.Key] = Copy(pair.Value);
                }
                return table;
            }
            if (value is Dictionary<byte, object>)
            {
                Dictionary<byte, object> parameters = new Dictionary<byte, object>();
                foreach (KeyValuePair<byte, object> pair in (Dictionary<byte, object>)value)
                {
                    parameters[pair.Key] = Copy(pair.Value);
                }
                return parameters;
            }
            return value;
        }
    }

    // One client's link as the server sees it. Messages sent here reach the client on its next Service().
    public sealed class StandInConnection
    {
        private readonly PhotonPeer m_Peer;

        internal StandInConnection(PhotonPeer peer, IStandInServer server, string address, string applicationName)
        {
            m_Peer = peer;
            Server = server;
            Address = address;
            ApplicationName = applicationName;
            Id = StandInNetwork.NextId();
            IsConnected = true;
        }

        public int Id { get; private set; }
        public string Address { get; private set; }
        public string ApplicationName { get; private set; }
        public IStandInServer Server { get; private set; }
        public bool IsConnected { get; private set; }
        public object UserData { get; set; }

        public void SendEvent(byte code, Dictionary<byte, object> parameters)
        {
            lock (StandInNetwork.SyncRoot)
            {
                if (IsConnected)
                {
                    m_Peer.Receive(this, new EventData { Code = code, Parameters = CopyParameters(parameters) });
                }
            }
        }

        public void SendResponse(byte opCode, short returnCode, Dictionary<byte, object> parameters, string debugMessage = null)
        {
            lock (StandInNetwork.SyncRoot)
            {
                if (IsConnected)
                {
                    m_Peer.Receive(this, new OperationResponse
                    {
                        OperationCode = opCode,
                        ReturnCode = returnCode,
                        DebugMessage = debugMessage,
                        Parameters = CopyParameters(parameters)
                    });
                }
            }
        }

        // Server-side disconnect: messages already sent are still delivered, then DisconnectByServerLogic and Disconnect.
        public void Disconnect()
        {
            Close(StatusCode.DisconnectByServerLogic);
        }

        // Ends the link once and tells the server (OnDisconnect runs whichever side ended it).
        internal void Close(StatusCode? causeForClient = null)
        {
            lock (StandInNetwork.SyncRoot)
            {
                if (!IsConnected)
                {
                    return;
                }
                IsConnected = false;
                StandInNetwork.Remove(this);
                if (causeForClient.HasValue)
                {
                    m_Peer.ClosedByServer(this, causeForClient.Value);
                }
                Server.OnDisconnect(this);
            }
        }

        private static Dictionary<byte, object> CopyParameters(Dictionary<byte, object> parameters)
        {
            return (Dictionary<byte, object>)StandInNetwork.Copy(parameters ?? new Dictionary<byte, object>());
        }
    }
}
