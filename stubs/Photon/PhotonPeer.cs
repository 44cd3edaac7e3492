// Stand-in for the Photon client library (ExitGames.Client.Photon): PhotonPeer over the in-process stand-in network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ExitGames.Client.Photon.StandIn;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        private enum OutgoingKind
        {
            Connect,
            Operation,
            Disconnect
        }

        private struct Outgoing
        {
            public OutgoingKind Kind;
            public byte Code;
            public Dictionary<byte, object> Parameters;
            public bool Reliable;
        }

        private readonly Queue<Outgoing> m_Outgoing = new Queue<Outgoing>();
        private readonly Queue<object> m_Incoming = new Queue<object>();
        private StandInConnection m_Connection;
        private PeerStateValue m_State = PeerStateValue.Disconnected;
        private string m_ApplicationName;
        private int m_RoundTripTime;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
            UsedProtocol = protocolType;
            DisconnectTimeout = 10000;
        }

        public IPhotonPeerListener Listener { get; protected set; }
        public ConnectionProtocol UsedProtocol { get; private set; }
        public string ServerAddress { get; private set; }
        public int DisconnectTimeout { get; set; }

        public PeerStateValue PeerState
        {
            get
            {
                lock (StandInNetwork.SyncRoot)
                {
                    return m_State;
                }
            }
        }

        // Smoothed time in ms the server took to take in a reliable operation (the "ack"); in-process this is small.
        public int RoundTripTime
        {
            get
            {
                lock (StandInNetwork.SyncRoot)
                {
                    return m_RoundTripTime;
                }
            }
        }

        public virtual bool Connect(string serverAddress, string applicationName)
        {
            lock (StandInNetwork.SyncRoot)
            {
                if (m_State != PeerStateValue.Disconnected || string.IsNullOrEmpty(serverAddress))
                {
                    Listener.DebugReturn(DebugLevel.ERROR, "Connect() failed: peer state is " + m_State + ", address '" + serverAddress + "'.");
                    return false;
                }
                ServerAddress = StandInNetwork.Resolve(serverAddress);
                m_ApplicationName = applicationName;
                m_State = PeerStateValue.Connecting;
                m_Incoming.Clear();
                m_Outgoing.Enqueue(new Outgoing { Kind = OutgoingKind.Connect });
                return true;
            }
        }

        // Sends what is queued, then the disconnect, at once; the Disconnect status arrives with the next dispatch.
        public virtual void Disconnect()
        {
            lock (StandInNetwork.SyncRoot)
            {
                if (m_State == PeerStateValue.Disconnected || m_State == PeerStateValue.Disconnecting)
                {
                    return;
                }
                m_State = PeerStateValue.Disconnecting;
                m_Incoming.Clear();
                m_Outgoing.Enqueue(new Outgoing { Kind = OutgoingKind.Disconnect });
                SendOutgoingCommands();
            }
        }

        public virtual void StopThread()
        {
        }

        public virtual void Service()
        {
            SendOutgoingCommands();
            while (DispatchIncomingCommands())
            {
            }
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            lock (StandInNetwork.SyncRoot)
            {
                if (m_State != PeerStateValue.Connected)
                {
                    Listener.DebugReturn(DebugLevel.ERROR, "Cannot send op: " + customOpCode + " Not connected. PeerState: " + m_State);
                    return false;
                }
                m_Outgoing.Enqueue(new Outgoing
                {
                    Kind = OutgoingKind.Operation,
                    Code = customOpCode,
                    Parameters = (Dictionary<byte, object>)StandInNetwork.Copy(customOpParameters ?? new Dictionary<byte, object>()),
                    Reliable = sendReliable
                });
                return true;
            }
        }

        // Hands every queued command to the server registered at the address (synchronously). Returns false: nothing left.
        public virtual bool SendOutgoingCommands()
        {
            lock (StandInNetwork.SyncRoot)
            {
                while (m_Outgoing.Count > 0)
                {
                    Outgoing item = m_Outgoing.Dequeue();
                    switch (item.Kind)
                    {
                        case OutgoingKind.Connect:
                            OpenConnection();
                            break;
                        case OutgoingKind.Operation:
                            if (m_Connection != null && m_Connection.IsConnected)
                            {
                                Stopwatch watch = Stopwatch.StartNew();
                                m_Connection.Server.OnOperation(m_Connection, item.Code, item.Parameters, item.Reliable);
                                if (item.Reliable)
                                {
                                    m_RoundTripTime = (m_RoundTripTime * 3 + (int)watch.ElapsedMilliseconds) / 4;
                                }
                            }
                            break;
                        case OutgoingKind.Disconnect:
                            StandInConnection connection = m_Connection;
                            m_Connection = null;
                            m_State = PeerStateValue.Disconnected;
                            m_Incoming.Enqueue(StatusCode.Disconnect);
                            if (connection != null)
                            {
                                connection.Close();
                            }
                            break;
                    }
                }
                return false;
            }
        }

        // Delivers one queued status, response or event to the listener (outside the lock). Returns true if more are queued.
        public virtual bool DispatchIncomingCommands()
        {
            object message;
            lock (StandInNetwork.SyncRoot)
            {
                if (m_Incoming.Count == 0)
                {
                    return false;
                }
                message = m_Incoming.Dequeue();
            }
            if (message is StatusCode)
            {
                Listener.OnStatusChanged((StatusCode)message);
            }
            else if (message is OperationResponse)
            {
                Listener.OnOperationResponse((OperationResponse)message);
            }
            else
            {
                Listener.OnEvent((EventData)message);
            }
            lock (StandInNetwork.SyncRoot)
            {
                return m_Incoming.Count > 0;
            }
        }

        private void OpenConnection()
        {
            IStandInServer server = StandInNetwork.Find(ServerAddress);
            if (server == null)
            {
                m_State = PeerStateValue.Disconnected;
                m_Incoming.Enqueue(StatusCode.ExceptionOnConnect);
                m_Incoming.Enqueue(StatusCode.Disconnect);
                return;
            }
            m_Connection = new StandInConnection(this, server, ServerAddress, m_ApplicationName);
            m_State = PeerStateValue.Connected;
            m_Incoming.Enqueue(StatusCode.Connect);
            StandInNetwork.Add(m_Connection);
            server.OnConnect(m_Connection);
        }

        // Called by the connection (under the lock) when the server queues a message for this client.
        internal void Receive(StandInConnection connection, object message)
        {
            if (connection == m_Connection && m_State == PeerStateValue.Connected)
            {
                m_Incoming.Enqueue(message);
            }
        }

        // Called by the connection (under the lock) when the server side ends it.
        internal void ClosedByServer(StandInConnection connection, StatusCode cause)
        {
            if (connection != m_Connection)
            {
                return;
            }
            m_Connection = null;
            if (m_State == PeerStateValue.Connected)
            {
                m_State = PeerStateValue.Disconnected;
                m_Incoming.Enqueue(cause);
                m_Incoming.Enqueue(StatusCode.Disconnect);
            }
        }
    }
}
