// Stand-in for the Photon LoadBalancing API (ExitGames.Client.Photon.LoadBalancing): LoadBalancingClient (master → lobby → game server flow).
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingClient : IPhotonPeerListener
    {
        private bool m_CreateOnGameServer;
        private RoomOptions m_LastRoomOptions;
        private TypedLobby m_LastLobby;
        private bool m_InLobby;

        public LoadBalancingPeer loadBalancingPeer;
        public string AppId;
        public string AppVersion;
        public string MasterServerAddress;
        public bool AutoJoinLobby = true;
        public TypedLobby CurrentLobby = TypedLobby.Default;
        public Room CurrentRoom;
        public Dictionary<string, RoomInfo> RoomInfoList = new Dictionary<string, RoomInfo>();
        public List<TypedLobbyInfo> LobbyStatistics = new List<TypedLobbyInfo>();

        public LoadBalancingClient(ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            loadBalancingPeer = new LoadBalancingPeer(this, protocol);
            State = ClientState.PeerCreated;
        }

        public string GameServerAddress { get; protected set; }
        public ServerConnection Server { get; private set; }
        public ClientState State { get; protected set; }
        public DisconnectCause DisconnectedCause { get; protected set; }
        public AuthenticationValues AuthValues { get; set; }
        public string NickName { get; set; }

        public string UserId
        {
            get
            {
                return AuthValues != null ? AuthValues.UserId : null;
            }
            set
            {
                if (AuthValues == null)
                {
                    AuthValues = new AuthenticationValues();
                }
                AuthValues.UserId = value;
            }
        }

        public virtual bool Connect()
        {
            DisconnectedCause = DisconnectCause.None;
            Server = ServerConnection.MasterServer;
            if (!loadBalancingPeer.Connect(MasterServerAddress, AppId))
            {
                return false;
            }
            State = ClientState.ConnectingToMasterserver;
            return true;
        }

        public bool Connect(string masterServerAddress, string appId, string appVersion, string nickName, AuthenticationValues authValues)
        {
            MasterServerAddress = masterServerAddress;
            AppId = appId;
            AppVersion = appVersion;
            NickName = nickName;
            AuthValues = authValues;
            return Connect();
        }

        public void Disconnect()
        {
            if (State == ClientState.Disconnected || State == ClientState.PeerCreated)
            {
                return;
            }
            State = ClientState.Disconnecting;
            DisconnectedCause = DisconnectCause.DisconnectByClientLogic;
            loadBalancingPeer.Disconnect();
        }

        public void Service()
        {
            loadBalancingPeer.Service();
        }

        public virtual bool OpJoinLobby(TypedLobby lobby)
        {
            CurrentLobby = lobby ?? TypedLobby.Default;
            return loadBalancingPeer.OpJoinLobby(CurrentLobby);
        }

        // On the master this asks for a game server; the client then moves there and creates the room again.
        public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby lobby, string[] expectedUsers = null)
        {
            RoomOptions options = roomOptions ?? new RoomOptions();
            if (!loadBalancingPeer.OpCreateRoom(roomName, options, lobby))
            {
                return false;
            }
            m_CreateOnGameServer = true;
            m_LastRoomOptions = options;
            m_LastLobby = lobby;
            CurrentRoom = new Room(roomName, options);
            return true;
        }

        public bool OpJoinRoom(string roomName, string[] expectedUsers = null)
        {
            if (!loadBalancingPeer.OpJoinRoom(roomName))
            {
                return false;
            }
            m_CreateOnGameServer = false;
            CurrentRoom = new Room(roomName, null);
            return true;
        }

        public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchmakingMode = MatchmakingMode.FillRoom)
        {
            if (!loadBalancingPeer.OpJoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, matchmakingMode))
            {
                return false;
            }
            m_CreateOnGameServer = false;
            return true;
        }

        public bool OpLeaveRoom()
        {
            if (Server != ServerConnection.GameServer || State != ClientState.Joined)
            {
                DebugReturn(DebugLevel.WARNING, "OpLeaveRoom() not possible in state " + State);
                return false;
            }
            if (!loadBalancingPeer.OpLeaveRoom())
            {
                return false;
            }
            State = ClientState.Leaving;
            return true;
        }

        public virtual void DebugReturn(DebugLevel level, string message)
        {
            Console.WriteLine("Photon " + level + ": " + message);
        }

        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
            switch (operationResponse.OperationCode)
            {
                case OperationCode.Authenticate:
                case OperationCode.AuthenticateOnce:
                    OnAuthenticated(operationResponse);
                    break;
                case OperationCode.JoinLobby:
                    if (operationResponse.ReturnCode == 0)
                    {
                        m_InLobby = true;
                        State = ClientState.JoinedLobby;
                    }
                    else
                    {
                        DebugReturn(DebugLevel.ERROR, "JoinLobby failed: " + operationResponse.ToStringFull());
                    }
                    break;
                case OperationCode.LeaveLobby:
                    m_InLobby = false;
                    State = ClientState.ConnectedToMaster;
                    break;
                case OperationCode.CreateGame:
                case OperationCode.JoinGame:
                case OperationCode.JoinRandomGame:
                    if (Server == ServerConnection.GameServer)
                    {
                        EnteredOnGameServer(operationResponse);
                    }
                    else
                    {
                        EnteredOnMaster(operationResponse);
                    }
                    break;
                case OperationCode.Leave:
                    DisconnectToReconnect(ClientState.DisconnectingFromGameserver);
                    break;
            }
        }

        private void OnAuthenticated(OperationResponse response)
        {
            if (response.ReturnCode != 0)
            {
                DebugReturn(DebugLevel.ERROR, "Authentication failed: " + response.ToStringFull());
                State = ClientState.Disconnecting;
                DisconnectedCause = DisconnectCause.InvalidAuthentication;
                loadBalancingPeer.Disconnect();
                return;
            }
            string userId = response[ParameterCode.UserId] as string;
            if (!string.IsNullOrEmpty(userId))
            {
                UserId = userId;
            }
            else if (string.IsNullOrEmpty(UserId))
            {
                UserId = NickName;
            }
            string secret = response[ParameterCode.Secret] as string;
            if (secret != null)
            {
                AuthValues.Token = secret;
            }
            if (Server == ServerConnection.GameServer)
            {
                State = ClientState.Joining;
                if (m_CreateOnGameServer)
                {
                    loadBalancingPeer.OpCreateRoom(CurrentRoom.Name, m_LastRoomOptions, m_LastLobby);
                }
                else
                {
                    loadBalancingPeer.OpJoinRoom(CurrentRoom.Name);
                }
                return;
            }
            State = ClientState.ConnectedToMaster;
            if (AutoJoinLobby)
            {
                OpJoinLobby(CurrentLobby);
            }
        }

        private void EnteredOnMaster(OperationResponse response)
        {
            if (response.ReturnCode != 0)
            {
                DebugReturn(DebugLevel.WARNING, "Entering a room failed on the master: " + response.ToStringFull());
                CurrentRoom = null;
                State = m_InLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster;
                return;
            }
            GameServerAddress = response[ParameterCode.Address] as string;
            string roomName = response[ParameterCode.RoomName] as string;
            if (CurrentRoom == null)
            {
                CurrentRoom = new Room(roomName, null);
            }
            else if (roomName != null)
            {
                CurrentRoom.Name = roomName;
            }
            DisconnectToReconnect(ClientState.DisconnectingFromMasterserver);
        }

        private void EnteredOnGameServer(OperationResponse response)
        {
            if (response.ReturnCode != 0)
            {
                DebugReturn(DebugLevel.WARNING, "Entering the room failed on the game server: " + response.ToStringFull());
                DisconnectToReconnect(ClientState.DisconnectingFromGameserver);
                return;
            }
            CurrentRoom.CacheProperties(response[ParameterCode.GameProperties] as Hashtable);
            if (response[ParameterCode.ActorNr] is int)
            {
                CurrentRoom.LocalActorNr = (int)response[ParameterCode.ActorNr];
                CurrentRoom.AddActor(CurrentRoom.LocalActorNr);
            }
            if (response[ParameterCode.ActorList] is int[])
            {
                CurrentRoom.SetActors((int[])response[ParameterCode.ActorList]);
            }
            State = ClientState.Joined;
        }

        private void DisconnectToReconnect(ClientState state)
        {
            m_InLobby = false;
            State = state;
            loadBalancingPeer.Disconnect();
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.Connect:
                    State = Server == ServerConnection.GameServer ? ClientState.ConnectedToGameserver : ClientState.ConnectedToMaster;
                    if (loadBalancingPeer.OpAuthenticate(AppId, AppVersion, AuthValues, NickName))
                    {
                        State = ClientState.Authenticating;
                    }
                    break;
                case StatusCode.Disconnect:
                    OnDisconnected();
                    break;
                case StatusCode.ExceptionOnConnect:
                case StatusCode.SecurityExceptionOnConnect:
                    SetDisconnecting(DisconnectCause.ExceptionOnConnect);
                    break;
                case StatusCode.Exception:
                case StatusCode.ExceptionOnReceive:
                    SetDisconnecting(DisconnectCause.Exception);
                    break;
                case StatusCode.TimeoutDisconnect:
                    SetDisconnecting(DisconnectCause.TimeoutDisconnect);
                    break;
                case StatusCode.DisconnectByServer:
                    SetDisconnecting(DisconnectCause.DisconnectByServer);
                    break;
                case StatusCode.DisconnectByServerLogic:
                    SetDisconnecting(DisconnectCause.DisconnectByServerLogic);
                    break;
                case StatusCode.DisconnectByServerUserLimit:
                    SetDisconnecting(DisconnectCause.DisconnectByServerUserLimit);
                    break;
            }
        }

        private void SetDisconnecting(DisconnectCause cause)
        {
            DisconnectedCause = cause;
            State = ClientState.Disconnecting;
        }

        private void OnDisconnected()
        {
            if (Server == ServerConnection.GameServer || State == ClientState.Disconnecting)
            {
                CurrentRoom = null;
            }
            if (State == ClientState.DisconnectingFromMasterserver)
            {
                Server = ServerConnection.GameServer;
                State = loadBalancingPeer.Connect(GameServerAddress, AppId) ? ClientState.ConnectingToGameserver : ClientState.Disconnected;
            }
            else if (State == ClientState.DisconnectingFromGameserver)
            {
                Server = ServerConnection.MasterServer;
                State = loadBalancingPeer.Connect(MasterServerAddress, AppId) ? ClientState.ConnectingToMasterserver : ClientState.Disconnected;
            }
            else
            {
                m_InLobby = false;
                State = ClientState.Disconnected;
            }
        }

        public virtual void OnEvent(EventData eventData)
        {
            switch (eventData.Code)
            {
                case EventCode.GameList:
                case EventCode.GameListUpdate:
                    Hashtable games = eventData[ParameterCode.GameList] as Hashtable;
                    if (games == null)
                    {
                        break;
                    }
                    if (eventData.Code == EventCode.GameList)
                    {
                        RoomInfoList = new Dictionary<string, RoomInfo>();
                    }
                    foreach (KeyValuePair<object, object> game in games)
                    {
                        string name = (string)game.Key;
                        RoomInfo info = new RoomInfo(name, game.Value as Hashtable);
                        if (info.removedFromList)
                        {
                            RoomInfoList.Remove(name);
                        }
                        else
                        {
                            RoomInfoList[name] = info;
                        }
                    }
                    break;
                case EventCode.Join:
                    if (CurrentRoom != null && eventData[ParameterCode.ActorNr] is int)
                    {
                        if (eventData[ParameterCode.ActorList] is int[])
                        {
                            CurrentRoom.SetActors((int[])eventData[ParameterCode.ActorList]);
                        }
                        CurrentRoom.AddActor((int)eventData[ParameterCode.ActorNr]);
                    }
                    break;
                case EventCode.Leave:
                    if (CurrentRoom != null && eventData[ParameterCode.ActorNr] is int)
                    {
                        CurrentRoom.RemoveActor((int)eventData[ParameterCode.ActorNr]);
                    }
                    break;
            }
        }
    }
}
