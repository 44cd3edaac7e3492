/*
 * Connects to a Photon master server on a fixed port with a Steam ticket, pumps network traffic,
 * routes game events to a server handler, and drives matchmaking by choosing, joining or creating
 * rooms. StartClient sets the address and requests the ticket, and the ticket callback connects
 * and arms Run. Run must then be called repeatedly, since its Service call dispatches incoming
 * traffic into OnEvent, OnOperationResponse and OnStatusChanged. Operation responses carry the
 * matchmaking flow: a lobby join notifies the connector and listeners, failed joins fall back to
 * another listed room or to the connector's CreateRoom, and successful creates or joins ask the
 * connector for init. Run and OnEvent share a timeout counter that raises and clears a
 * connection-problem state on the handler.
 */
namespace Landfall.Network
{
    using ExitGames.Client.Photon;
    using ExitGames.Client.Photon.LoadBalancing;
    using System;
    using System.Collections.Generic;
    using TABGPhoton.Common;
    using UnityEngine;
    using EventCode = TABGPhoton.Common.EventCode;
    using OperationCode = TABGPhoton.Common.OperationCode;

    /// <summary>
    /// Lobby listeners are held as multicast delegates, so every added action runs on each
    /// notification, in the order it was added.
    /// </summary>
    public class PhotonLoadBalancingClient : LoadBalancingClient
    {
        private const string APP_ID = "TABG TEST";
        /// <summary>
        /// Used both as base.AppVersion in StartClient and as the version argument of Connect in
        /// ConnectWithTicket.
        /// </summary>
        private string APP_VERSION = "YOUR_APP_VERSION";
        /// <summary>
        /// Gates Run: until a Connect request has been accepted, Run does not call Service, so no
        /// network callbacks fire.
        /// </summary>
        private bool m_Connected;
        /// <summary>
        /// Latches while a connection problem is being reported, so OnConnectionProblem fires once
        /// per outage; the next event that reaches the end of OnEvent clears it.
        /// </summary>
        private bool m_ConnectionProblem;
        private const int PORT = 5055;
        private string m_IPAddress;
        /// <summary>
        /// Seconds of unscaled time without a received event before a connection problem is
        /// reported.
        /// </summary>
        private float m_maxTimedOutValue = 1f;
        private Action m_OnConnectedToLobbyAction;
        private Action m_OnConnecionProblemAction;
        private Action<ConnectionError> m_OnConnectionToLobbyFailedAction;
        private PhotonServerConnector m_ServerConnector;
        private PhotonServerHandler m_ServerHandler;
        /// <summary>
        /// Unscaled seconds since the last event that reached the end of OnEvent; Run adds to it
        /// and OnEvent sets it back to zero.
        /// </summary>
        private float m_timedOutCounter;

        /// <summary>
        /// The ip is not used here; StartClient later joins it with PORT to form the master server
        /// address.
        /// </summary>
        public PhotonLoadBalancingClient(PhotonServerConnector connector, string ip) : base(ConnectionProtocol.Udp)
        {
            this.m_ServerConnector = connector;
            this.m_IPAddress = ip;
        }

        public void AddOnConnectectionToLobbyFailed(Action<ConnectionError> a)
        {
            // Delegate.Combine appends to the existing chain, and a null chain is fine, so adding
            // the same action twice makes it run twice.
            this.m_OnConnectionToLobbyFailedAction = (Action<ConnectionError>)Delegate.Combine(this.m_OnConnectionToLobbyFailedAction, a);
        }

        public void AddOnConnectedToLobbyAction(Action a)
        {
            this.m_OnConnectedToLobbyAction = (Action)Delegate.Combine(this.m_OnConnectedToLobbyAction, a);
        }

        /// <summary>
        /// Until this is called the handler is null, which Run and several event cases check for.
        /// </summary>
        public void AssignServerHandler(PhotonServerHandler handler)
        {
            this.m_ServerHandler = handler;
        }

        /// <summary>
        /// Called back by RequestSteamTicket from StartClient, so MasterServerAddress is already
        /// set when it runs.
        /// </summary>
        private void ConnectWithTicket(string ticket)
        {
            Debug.Log("Connecting with ticket: " + ticket + " :" + Time.frameCount);
            // When Connect refuses the request, only an error is logged and m_Connected stays
            // false, so Run keeps doing nothing.
            if (!base.Connect(this.MasterServerAddress, APP_ID, this.APP_VERSION, ticket, null))
            {
                base.DebugReturn(DebugLevel.ERROR, "Cant connect to: Master: " + this.MasterServerAddress);
            }
            else
            {
                this.m_Connected = true;
            }
        }

        /// <summary>
        /// Stores match mode and game mode as bytes in the room properties and exposes both to the
        /// lobby, which lets JoinFirstRoom and TryJoinRandomRoom filter rooms by them. A null room
        /// name lets the server pick one, and MaxPlayers 0 sets no player limit. The return value
        /// only says whether the request was sent; the outcome arrives in the CreateRoom case of
        /// OnOperationResponse.
        /// </summary>
        public bool CreateRoom(MatchmakingSettings settings)
        {
            bool requestSent;
            Hashtable customRoomProperties = new Hashtable(2);
            customRoomProperties.Add(TABGKeys.MATCHMODE_KEY, (byte)settings.MatchMode);
            customRoomProperties.Add(TABGKeys.GAMEMODE_KEY, (byte)settings.GameMode);
            // Same Hashtable instance as customRoomProperties; it is read only by the log line
            // below.
            Hashtable roomProperties = customRoomProperties;
            RoomOptions roomOptions = new RoomOptions
            {
                MaxPlayers = 0,
                CustomRoomProperties = customRoomProperties,
                CustomRoomPropertiesForLobby = new[] { TABGKeys.MATCHMODE_KEY, TABGKeys.GAMEMODE_KEY }
            };
            requestSent = base.OpCreateRoom(null, roomOptions, TypedLobby.Default, null);
            Debug.Log("Creating Room: Sent Status: " + (requestSent ? "SUCCESS" : "FAILURE") + " HASH: " + roomProperties[TABGKeys.MATCHMODE_KEY]);
            return requestSent;
        }

        /// <summary>
        /// Filters on match mode only, with 0 as the expected max players so room size does not
        /// narrow the search. The result comes back in the JoinRandomGame case, where a failure
        /// falls back to a listed room or to room creation.
        /// </summary>
        public void TryJoinRandomRoom(MatchMode searchMode)
        {
            MatchmakingMode matchmakingMode = MatchmakingMode.FillRoom;
            Hashtable expectedProperties = new Hashtable(1);
            expectedProperties.Add(TABGKeys.MATCHMODE_KEY, (byte)searchMode);
            base.OpJoinRandomRoom(expectedProperties, 0, matchmakingMode);
        }

        private void OnApplicationQuit()
        {
            base.Disconnect();
        }

        /// <summary>
        /// Meant to be called every frame; Service sends queued operations and dispatches received
        /// messages, and the connection-problem timer runs only once a handler is assigned.
        /// </summary>
        public void Run()
        {
            if (this.m_Connected)
            {
                base.Service();
                if (this.m_ServerHandler != null)
                {
                    this.TickConnectionProblemTimer();
                }
            }
        }

        private void TickConnectionProblemTimer()
        {
            // Unscaled time keeps a changed time scale from stretching or pausing the timeout. At
            // 60 frames per second about 0.0167 s is added per call, so roughly 60 calls with no
            // event reach the 1 s limit.
            this.m_timedOutCounter += Time.unscaledDeltaTime;
            if ((this.m_timedOutCounter >= this.m_maxTimedOutValue) && !this.m_ConnectionProblem)
            {
                this.m_ConnectionProblem = true;
                this.m_ServerHandler.OnConnectionProblem();
            }
        }

        /// <summary>
        /// The base class handles the event first, so its own room and player state is current
        /// before the game code acts on it. The code is then cast to the game's EventCode enum and
        /// routed, mostly to the server handler.
        /// </summary>
        public override void OnEvent(ExitGames.Client.Photon.EventData networkEvent)
        {
            base.OnEvent(networkEvent);
            EventCode code = (EventCode)networkEvent.Code;
            switch (code)
            {
                case EventCode.PLAYER_UPDATE:
                    // Only this case, JOIN and GAME_STATE_CHANGED check for a missing handler;
                    // their early return also skips the timer reset at the end of the method.
                    if (this.m_ServerHandler == null)
                    {
                        return;
                    }
                    this.m_ServerHandler.EnquePlayerUpdate(networkEvent);
                    break;

                case EventCode.LOBBY_JOINED:
                    Debug.Log("OnEventJoin");
                    break;

                case EventCode.LOBBY_LEFT:
                    Debug.Log("OnEventLeave");
                    break;

                case EventCode.LOBBY_DISCONNECT:
                    Debug.Log("OnEventDisconnect");
                    break;

                case EventCode.LOBBY_STATS_UPDATE:
                case EventCode.LOBBY_STATS_RESPONSE:
                    {
                        // A stats response is a full snapshot and replaces the whole room list,
                        // while a stats update is merged into the existing list.
                        if (networkEvent.Code == ((short)EventCode.LOBBY_STATS_RESPONSE))
                        {
                            RoomInfoList = new Dictionary<string, RoomInfo>();
                            Debug.Log("Made new RoomInfoList: ");
                        }
                        // Each key is a room name and its value is that room's property table;
                        // RoomInfo marks entries whose properties say the room is gone, and those
                        // are dropped from the list.
                        Hashtable gameList = (Hashtable)networkEvent[ParameterCode.GameList];
                        foreach (string k in gameList.Keys)
                        {
                            RoomInfo roomInfo = new RoomInfo(k, (Hashtable)gameList[k]);
                            if (roomInfo.removedFromList)
                            {
                                base.RoomInfoList.Remove(k);
                                Debug.Log("RoomInfoList Update: Removed GameName: " + k);
                            }
                            else
                            {
                                RoomInfoList[k] = roomInfo;
                            }
                        }
                        break;
                    }
                case EventCode.LOBBY_STATS:
                    break;

                case EventCode.APP_STATS:
                    break;

                case EventCode.ERROR_INFO:
                    break;

                case EventCode.AUTHENTICATION:
                    break;

                case EventCode.COUNT_2:
                    break;

                case EventCode.QUEUE_STATE:
                    break;

                case EventCode.ENCRYPTION_DATA:
                    break;

                case EventCode.INIT_2:
                    // Routed to the connector rather than the handler, so it is handled even
                    // before a handler has been assigned.
                    this.m_ServerConnector.HandlePlayerRoomInit(networkEvent);
                    break;

                case EventCode.JOIN:
                    if (this.m_ServerHandler == null)
                    {
                        return;
                    }
                    this.m_ServerHandler.HandlePlayerJoin(networkEvent);
                    break;

                case EventCode.LEAVE:
                    this.m_ServerHandler.HandlePlayerLeave(networkEvent);
                    break;

                case EventCode.PICKUP_WEAPON:
                    this.m_ServerHandler.HandleWeaponPickUp(networkEvent);
                    break;

                case EventCode.PLAYER_DAMAGE:
                    this.m_ServerHandler.HandlePlayerDamageEvent(networkEvent);
                    break;

                case EventCode.CAR_DAMAGE:
                    this.m_ServerHandler.HandleCarDamageEvent(networkEvent);
                    break;

                case EventCode.PLAYER_RESPAWN:
                    this.m_ServerHandler.HandlePlayerRespawn(networkEvent);
                    break;

                case EventCode.PLAYER_ITEM_DROP:
                    this.m_ServerHandler.HandleItemDrop(networkEvent);
                    break;

                case EventCode.THROW_ITEM:
                    this.m_ServerHandler.HandleItemThrow(networkEvent);
                    break;

                case EventCode.WEAPON_SPAWN:
                    this.m_ServerHandler.HandleWeaponSpawn(networkEvent);
                    break;

                case EventCode.PLAYER_INDIVIDUAL_LOOT:
                    this.m_ServerHandler.HandlePlayerDeathLoot(networkEvent);
                    break;

                case EventCode.GAME_STATE_CHANGED:
                    if (this.m_ServerHandler == null)
                    {
                        return;
                    }
                    this.m_ServerHandler.HandleGameStateChange(networkEvent);
                    break;

                case EventCode.CHANGE_WEAPON:
                    this.m_ServerHandler.HandlePlayerChangedWeapon(networkEvent);
                    break;

                case EventCode.SHUTDOWN:
                    this.m_ServerHandler.HandleServerShutDown();
                    break;

                case EventCode.SERVER_RESTART:
                    this.m_ServerHandler.HandleServerRestart(networkEvent);
                    break;

                case EventCode.GET_WEAPONS:
                    this.m_ServerHandler.HandleAllWeapons(networkEvent);
                    break;

                case EventCode.SEAT_PLAYER:
                    this.m_ServerHandler.HandleSeatAccept(networkEvent);
                    break;

                case EventCode.FORCE_SPECTATOR:
                    this.m_ServerHandler.HandleSpectatorForce(networkEvent);
                    break;

                case EventCode.PING_OBJECT:
                    this.m_ServerHandler.HandlePingRecieved(networkEvent);
                    break;

                case EventCode.ADD_MARKER:
                    this.m_ServerHandler.HandleMarkerRecieved(networkEvent);
                    break;

                case EventCode.PLAYER_DEAD:
                    this.m_ServerHandler.HandlePlayerDead(networkEvent);
                    break;

                case EventCode.TEAM_DEAD:
                    this.m_ServerHandler.HandleTeamDead(networkEvent);
                    break;

                case EventCode.RING_UPDATE:
                    this.m_ServerHandler.HandleRingUpdate(networkEvent);
                    break;

                case EventCode.PLAYER_AIR_DROP_START:
                    this.m_ServerHandler.HandlePlayerAirplaneDrop(networkEvent);
                    break;

                case EventCode.PLANE_UPDATE:
                    this.m_ServerHandler.HandlePlaneUpdate(networkEvent);
                    break;

                case EventCode.PLAYER_LAND:
                    this.m_ServerHandler.HandlePlayerLand(networkEvent);
                    break;

                case EventCode.PLAYER_AIR_DROP_END:
                    this.m_ServerHandler.HandleAllPlayersAirplaneDrop(networkEvent);
                    break;

                case EventCode.CHUNK_DOOR_ENTRY:
                    this.m_ServerHandler.HandleChunkEntry(networkEvent);
                    break;

                case EventCode.REQUEST_PLAYER_REVIVE:
                    this.m_ServerHandler.HandleReviveState(networkEvent);
                    break;

                case EventCode.CHUNK_ENTERED:
                    this.m_ServerHandler.HandlePlayerEnteredChunk(networkEvent);
                    break;

                case EventCode.CHUNK_DOOR_EXIT:
                    this.m_ServerHandler.HandleChunkExit(networkEvent);
                    break;

                case EventCode.MESSAGE_RECIVED:
                    this.m_ServerHandler.HandleChatMessageRecieved(networkEvent);
                    break;

                case EventCode.CHUNK_LEFT:
                    this.m_ServerHandler.HandlePlayerLeftChunk(networkEvent);
                    break;

                case EventCode.MESSAGE_THROW:
                    this.m_ServerHandler.HandleChatMessageThrow(networkEvent);
                    break;

                case EventCode.CONSUME_ITEM:
                    this.m_ServerHandler.HandlePlayerHealed(networkEvent);
                    break;

                case EventCode.PLAYER_EFFECT:
                    this.m_ServerHandler.HandlePlayerEffect(networkEvent);
                    break;

                case EventCode.PLAYER_GEAR_CHANGE:
                    this.m_ServerHandler.HandlePlayerGearChange(networkEvent);
                    break;

                case EventCode.FIRE_USE:
                    this.m_ServerHandler.HandlePlayerFire(networkEvent);
                    break;

                case EventCode.PLAYER_REG:
                    this.m_ServerHandler.HandlePlayerReg(networkEvent);
                    break;

                case EventCode.SERVER_LOOT_REMOVE:
                    this.m_ServerHandler.HandleLootRemovedFromMap(networkEvent);
                    break;

                case EventCode.ANTICHEAT:
                    this.m_ServerHandler.HandleACMessage(networkEvent);
                    break;

                case EventCode.SERVER_COMMAND:
                    break;

                case EventCode.PLAYER_KICK:
                    this.m_ServerHandler.HandleKickMessage(networkEvent);
                    break;
            }
            // Any event that reaches this point counts as proof of a live connection, including
            // codes the switch ignores; it ends a reported problem and restarts the timeout.
            if (this.m_ConnectionProblem)
            {
                this.m_ConnectionProblem = false;
                this.m_ServerHandler.OnConnectionProblemSolved();
            }
            this.m_timedOutCounter = 0f;
        }

        /// <summary>
        /// The base class processes the response first; the switch then moves the matchmaking flow
        /// on by operation code.
        /// </summary>
        public override void OnOperationResponse(OperationResponse operationResponse)
        {
            base.OnOperationResponse(operationResponse);
            short returnCode = operationResponse.ReturnCode;
            Debug.Log("Operation recieved: " + (OperationCode)operationResponse.OperationCode + " : " + returnCode);
            switch (((OperationCode)operationResponse.OperationCode))
            {
                case OperationCode.Join:
                    Debug.Log("OperationJoined");
                    break;

                case OperationCode.LeaveRoom:
                    Debug.Log("OperationLeft");
                    break;

                // Authenticate and AuthenticateOnce both fire the lobby listeners, which include
                // the ticket cancel that StartClient registers.
                case OperationCode.Authenticate:
                    if (this.m_OnConnectedToLobbyAction != null)
                    {
                        this.m_OnConnectedToLobbyAction();
                    }
                    break;

                case OperationCode.AuthenticateOnce:
                    if (this.m_OnConnectedToLobbyAction != null)
                    {
                        this.m_OnConnectedToLobbyAction();
                    }
                    break;

                // The failure listener is invoked here without a null check, so
                // AddOnConnectectionToLobbyFailed must have been called before a lobby join can
                // fail.
                case OperationCode.JoinLobby:
                    returnCode = operationResponse.ReturnCode;
                    if (returnCode != 0)
                    {
                        this.m_OnConnectionToLobbyFailedAction(ConnectionError.JoinLobbyFailed);
                    }
                    else
                    {
                        Debug.Log("Joined Master Server: " + this.MasterServerAddress);
                        foreach (TypedLobbyInfo info in base.LobbyStatistics)
                        {
                            Debug.Log("Game Server: " + info.Name + " Room Count: " + info.RoomCount + " Players: " + info.PlayerCount);
                        }
                        // Listeners can therefore run more than once per connection, once after
                        // authentication and again here.
                        this.m_ServerConnector.ConnectedToRegion();
                        if (this.m_OnConnectedToLobbyAction != null)
                        {
                            this.m_OnConnectedToLobbyAction();
                        }
                    }
                    break;

                case OperationCode.LeaveLobby:
                    Debug.Log("OperationLeftLobby");
                    break;

                // Success asks the connector for init; failure reports CreateRoomFailed to the
                // failure listeners.
                case OperationCode.CreateRoom:
                    returnCode = operationResponse.ReturnCode;
                    if (returnCode == 0)
                    {
                        foreach (TypedLobbyInfo lobbyInfo in base.LobbyStatistics)
                        {
                            Debug.Log("Game Server: " + lobbyInfo.Name + " Room Count: " + lobbyInfo.RoomCount + " Players: " + lobbyInfo.PlayerCount);
                        }
                        Debug.Log("Created Room: " + this.GameServerAddress + " Master: " + this.MasterServerAddress + "RoomName: " + CurrentRoom.Name);
                        this.m_ServerConnector.RequestInit();
                    }
                    else
                    {
                        Debug.LogError("Failed to create room!");
                        this.m_OnConnectionToLobbyFailedAction(ConnectionError.CreateRoomFailed);
                    }
                    break;

                // A failed join falls back to the connector creating a room, while a successful
                // one asks it for init; the CurrentRoom checks only guard the log lines.
                case OperationCode.JoinGame:

                    returnCode = operationResponse.ReturnCode;
                    if (returnCode != 0)
                    {
                        Debug.Log("Joined game failed: Creating");
                        this.m_ServerConnector.CreateRoom();
                        break;
                    }
                    if (CurrentRoom != null)
                    {
                        Debug.Log("Is Open: " + CurrentRoom.IsOpen);
                        Debug.Log("Is Visible: " + CurrentRoom.IsVisible);
                        Debug.Log("Blaa: " + CurrentRoom.MaxPlayers);
                        Debug.Log("GameMode: " + CurrentRoom.CustomProperties[TABGKeys.GAMEMODE_KEY]);
                    }
                    Debug.Log("Joined Game!!" + this.GameServerAddress);
                    this.m_ServerConnector.RequestInit();
                    if (CurrentRoom != null)
                    {
                        Debug.Log("Players: " + CurrentRoom.PlayerCount);
                    }
                    break;
                // Only a failed random join is handled here. The cached RoomInfoList is searched
                // for a room with space for the whole team before the connector is asked to create
                // one.
                case OperationCode.JoinRandomGame:
                    {
                        returnCode = operationResponse.ReturnCode;
                        if (returnCode != 0)
                        {
                            int roomCount = RoomInfoList.Count;
                            if (roomCount > 0)
                            {
                                Debug.LogError("Joinrandom room failed but there are rooms?");
                                int roomId = 1;
                                foreach (KeyValuePair<string, RoomInfo> roomEntry in RoomInfoList)
                                {
                                    Debug.Log(roomId + " Rooms free: " + roomEntry.Key + " : " + roomEntry.Value.ToStringFull());
                                    string[] teamMates = this.m_ServerConnector.GetTeamMates();
                                    // An empty team-mate array still counts as a team of one
                                    // player.
                                    int teamSize = (teamMates.Length != 0) ? teamMates.Length : 1;
                                    // Capacity is taken as 40 players here. Example: with 3 team
                                    // mates, a room with 38 players has 2 free places and is
                                    // skipped, while one with 37 has 3 and is joined with the team
                                    // mates passed as users.
                                    int freePlayerSpace = 40 - roomEntry.Value.PlayerCount;
                                    if (freePlayerSpace >= teamSize)
                                    {
                                        this.JoinRoom(roomEntry.Key, teamMates);
                                        return;
                                    }
                                    roomId++;
                                }
                                // Reached when no listed room had enough free places for the team.
                                this.m_ServerConnector.CreateRoom();
                            }
                            else
                            {
                                Debug.Log("Random room joined failed, creating room");
                                this.m_ServerConnector.CreateRoom();
                            }
                        }
                        break;
                    }
                case OperationCode.RaiseEvent:
                case OperationCode.SetProperties:
                case OperationCode.FindFriends:
                case OperationCode.GetLobbyStats:
                case OperationCode.WebRpc:
                case OperationCode.GetGameList:
                    break;
            }
        }

        /// <summary>
        /// Returns only whether the request was sent; the outcome arrives in the JoinGame case of
        /// OnOperationResponse.
        /// </summary>
        public bool JoinRoom(string roomName, string[] users = null)
        {
            return base.OpJoinRoom(roomName, users);
        }

        /// <summary>
        /// Among cached rooms that match the requested modes, are open and are not blacklisted,
        /// picks the one with the most players that stays below 50 minus f, or asks the connector
        /// to create a room if none qualifies. Players must strictly exceed the best count so far,
        /// which starts at 0, so empty rooms are never chosen and the first room wins a tie.
        /// Example: with f = 4 the limit is 46, so among rooms of 30, 46 and 45 players the 46 room
        /// is excluded and the 45 room is joined.
        /// </summary>
        public void JoinFirstRoom(int f, MatchmakingSettings settings, List<string> blackList)
        {
            int numbOfPlayersInMatch = f;
            string bestRoom = string.Empty;
            int maxPlayers = 0;
            int index = 0;
            RoomInfo selectedRoom = null;
            Debug.Log("Started searching for room: " + (base.RoomInfoList.Count) + " Rooms in region");
            byte searchForMatchMode = (byte)settings.MatchMode;
            byte searchForGameMode = (byte)settings.GameMode;
            foreach (KeyValuePair<string, RoomInfo> pair in base.RoomInfoList)
            {
                // A room without a match-mode property passes this filter.
                if (pair.Value.CustomProperties.ContainsKey(TABGKeys.MATCHMODE_KEY))
                {
                    // Unboxing to byte matches how CreateRoom stores the value; a property boxed
                    // as another type would throw InvalidCastException.
                    byte checkMatchMode = (byte)pair.Value.CustomProperties[TABGKeys.MATCHMODE_KEY];
                    if (checkMatchMode != searchForMatchMode)
                    {
                        Debug.Log("Match found but is not the same matchmode: Wanted: " + searchForMatchMode + " Got: " + checkMatchMode);
                        continue;
                    }
                }
                if (pair.Value.CustomProperties.ContainsKey(TABGKeys.GAMEMODE_KEY))
                {
                    byte checkGameMode = (byte)pair.Value.CustomProperties[TABGKeys.GAMEMODE_KEY];
                    if (checkGameMode != searchForGameMode)
                    {
                        Debug.Log("Match found but is not the same matchmode: Wanted: " + searchForGameMode + " Got: " + checkGameMode);
                        continue;
                    }
                }
                else if (settings.GameMode != GameMode.BIG_TEAMS)
                {
                    continue;
                }
                if (pair.Value.IsOpen)
                {
                    int playerCount = pair.Value.PlayerCount;
                    string roomName = pair.Value.Name;
                    if (blackList.Contains(roomName))
                    {
                        continue;
                    }
                    if (playerCount > maxPlayers && ((playerCount) < (50 - numbOfPlayersInMatch)))
                    {
                        maxPlayers = playerCount;
                        bestRoom = roomName;
                        selectedRoom = pair.Value;
                        Debug.Log("Room: " + index + " : PLayers: " + playerCount + " : " + selectedRoom);
                    }
                    // Counts open, non-blacklisted rooms that passed the mode filters; it is used
                    // only in the log.
                    index++;
                }
            }
            if (selectedRoom == null)
            {
                Debug.Log("No rooms was found: Creating.. ");
                this.m_ServerConnector.CreateRoom();
            }
            else
            {
                bool joinGameResult = this.JoinRoom(bestRoom);
                Debug.Log("Joining room: " + bestRoom + " : " + maxPlayers + " : " + selectedRoom.ToStringFull() + " STATUS: " + joinGameResult);
            }
        }

        /// <summary>
        /// Sets app id, version and the "ip:port" master address, then requests a Steam ticket with
        /// ConnectWithTicket as its callback. The lambda captures the handle returned through the
        /// out parameter and cancels that ticket once a lobby-connected notification arrives. Each
        /// call adds another cancel listener.
        /// </summary>
        public void StartClient()
        {
            uint ticketHandle;
            base.AppId = APP_ID;
            base.AppVersion = this.APP_VERSION;
            base.MasterServerAddress = this.m_IPAddress + ":" + PORT.ToString();
            this.m_ServerConnector.RequestSteamTicket(new Action<string>(this.ConnectWithTicket), out ticketHandle);
            this.AddOnConnectedToLobbyAction(() => this.m_ServerConnector.CancelTicket(ticketHandle));
        }

        public PhotonServerHandler PhotonServerHandler
        {
            get
            {
                return this.m_ServerHandler;
            }
        }

        /// <summary>
        /// The base class updates its state first; the switch then reacts to connection failures
        /// and disconnects.
        /// </summary>
        public override void OnStatusChanged(StatusCode statusCode)
        {
            base.OnStatusChanged(statusCode);
            switch (statusCode)
            {
                case StatusCode.Connect:
                    break;

                case StatusCode.ExceptionOnConnect:
                    // Only a failure to reach the master server is reported, and the failure
                    // listener must already be registered since it is invoked without a null
                    // check.
                    if (this.Server == ServerConnection.MasterServer)
                    {
                        this.m_OnConnectionToLobbyFailedAction(ConnectionError.Master);
                    }
                    break;

                case StatusCode.Disconnect:
                case StatusCode.TimeoutDisconnect:
                case StatusCode.DisconnectByServer:
                case StatusCode.DisconnectByServerUserLimit:
                    // The anti-cheat session is closed only for disconnects from a game server
                    // once the client state has reached Disconnected; disconnects from the master
                    // server leave it open.
                    if (this.Server == ServerConnection.GameServer)
                    {
                        if (base.State == ClientState.Disconnected)
                        {
                            AntiCheatClient.CloseSession();
                        }
                    }
                    break;
            }
        }
    }
}
