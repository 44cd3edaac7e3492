// Stand-in for the game's server: the master (authenticate, lobby, room list, create/join) and the game room (op 212 login, requests → events).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.StandIn;
using UnityEngine;
using Ev = TABGPhoton.Common.EventCode;
using Op = ExitGames.Client.Photon.LoadBalancing.OperationCode;
using PP = ExitGames.Client.Photon.LoadBalancing.ParameterCode;
using PE = ExitGames.Client.Photon.LoadBalancing.EventCode;
using Prop = ExitGames.Client.Photon.LoadBalancing.GamePropertyKey;
using Err = ExitGames.Client.Photon.LoadBalancing.ErrorCode;

namespace GameServer
{
    public partial class StandInGameServer : IStandInServer
    {
        public const string DefaultAddress = "127.0.0.1:5055";
        private const byte LoginOp = 212;
        private const byte CodeKey = 19;
        private const byte DataKey = 18;
        private const byte InitKey = 17;
        private const byte TargetKey = 14;

        private static int s_NextUser;
        private readonly List<Session> m_Sessions = new List<Session>();
        private readonly List<ServerRoom> m_Rooms = new List<ServerRoom>();
        private readonly Dictionary<string, string> m_PendingRoom = new Dictionary<string, string>();
        private ServerResponse? m_RefuseNext;
        private float m_LastFlush;
        private int m_NextRoom;

        public Vector3 SpawnPosition = new Vector3(0f, 2f, 0f);
        public Vector3 PlaneStart = new Vector3(-500f, 200f, 0f);
        public Vector3 PlaneEnd = new Vector3(500f, 200f, 0f);
        public float TickInterval = 0.05f;
        public float KeepAliveInterval = 0.5f;
        public float HealAmount = 50f;
        public float DropSpeed = 20f;
        public byte DefaultMap;
        public readonly List<ServerCar> StartCars = new List<ServerCar>();
        public Func<float> Clock = () => Time.realtimeSinceStartup;

        public string Address { get; private set; }
        public ServerRoom ActiveRoom { get; private set; }

        public IReadOnlyList<ServerRoom> Rooms => m_Rooms;

        public IReadOnlyList<ServerPlayer> Players => ActiveRoom != null ? ActiveRoom.Players : new List<ServerPlayer>();

        public GameState State => ActiveRoom != null ? ActiveRoom.State : GameState.WaitingForPlayers;

        // The master and the game server share one address: a client that asked the master for a room comes back
        // (with the UserId it was given) and creates or joins that room again, which makes it a game-room link.
        public static StandInGameServer Start(string address = DefaultAddress)
        {
            StandInGameServer server = new StandInGameServer();
            server.Address = StandInNetwork.Normalize(address);
            StandInNetwork.Register(server.Address, server);
            Ping.RegisterAddress(server.Address.Split(':')[0], 20);
            EngineLoop.BeforeFrame += server.Tick;
            return server;
        }

        public void Stop()
        {
            EngineLoop.BeforeFrame -= Tick;
            Ping.RegisterAddress(Address.Split(':')[0], -1);
            StandInNetwork.Unregister(Address);
            lock (StandInNetwork.SyncRoot)
            {
                m_Sessions.Clear();
                m_Rooms.Clear();
                ActiveRoom = null;
            }
        }

        // Sends the batched player updates (at most once per TickInterval) and a keep-alive to quiet links.
        public void Tick()
        {
            lock (StandInNetwork.SyncRoot)
            {
                float now = Clock();
                if (now < m_LastFlush)
                {
                    m_LastFlush = now;
                    m_Sessions.ForEach(s => s.LastSent = now);
                }
                if (now - m_LastFlush >= TickInterval)
                {
                    float dt = now - m_LastFlush;
                    m_LastFlush = now;
                    m_Rooms.ForEach(r => DriveFakes(r, dt));
                    m_Rooms.ForEach(Flush);
                }
                foreach (Session s in m_Sessions.ToList())
                {
                    if (s.Player != null && now - s.LastSent >= KeepAliveInterval)
                    {
                        Send(s, Ev.PLAYER_UPDATE, Events.PlayerUpdate(new List<byte[]>(), new List<byte[]>()));
                    }
                }
            }
        }

        public void OnConnect(StandInConnection connection)
        {
            Session s = new Session { Connection = connection, LastSent = Clock() };
            connection.UserData = s;
            m_Sessions.Add(s);
        }

        public void OnDisconnect(StandInConnection connection)
        {
            Session s = connection.UserData as Session;
            if (s != null)
            {
                m_Sessions.Remove(s);
                LeaveRoom(s);
            }
        }

        public void OnOperation(StandInConnection connection, byte opCode, Dictionary<byte, object> parameters, bool reliable)
        {
            Session s = (Session)connection.UserData;
            switch (opCode)
            {
                case Op.Authenticate:
                case Op.AuthenticateOnce:
                    s.UserId = parameters.ContainsKey(PP.UserId) && !string.IsNullOrEmpty(parameters[PP.UserId] as string)
                        ? (string)parameters[PP.UserId] : "user-" + (++s_NextUser) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    s.NickName = parameters.ContainsKey(PP.NickName) ? parameters[PP.NickName] as string : null;
                    Respond(s, opCode, Err.Ok, new Dictionary<byte, object> { { PP.UserId, s.UserId } });
                    break;
                case Op.JoinLobby:
                    s.InLobby = true;
                    Respond(s, opCode, Err.Ok, null);
                    Hashtable all = new Hashtable();
                    m_Rooms.ForEach(r => all[r.Name] = RoomProperties(r));
                    SendRaw(s, PE.GameList, new Dictionary<byte, object> { { PP.GameList, all } });
                    break;
                case Op.LeaveLobby:
                    s.InLobby = false;
                    Respond(s, opCode, Err.Ok, null);
                    break;
                case Op.CreateGame:
                case Op.JoinGame:
                case Op.JoinRandomGame:
                    string pending;
                    if (!s.InLobby && s.UserId != null && m_PendingRoom.TryGetValue(s.UserId, out pending))
                    {
                        m_PendingRoom.Remove(s.UserId);
                        EnterRoom(s, opCode, pending, parameters);
                    }
                    else
                    {
                        MasterRoomRequest(s, opCode, parameters);
                    }
                    break;
                case Op.Leave:
                    LeaveRoom(s);
                    Respond(s, opCode, Err.Ok, null);
                    break;
                case LoginOp:
                    if (s.Room != null && parameters.ContainsKey(DataKey))
                    {
                        Login(s, (byte[])parameters[DataKey]);
                    }
                    break;
                case Op.RaiseEvent:
                    if (s.Player != null && parameters.ContainsKey(CodeKey) && parameters.ContainsKey(DataKey))
                    {
                        try
                        {
                            Request(s, (EventNetworkCode)(byte)parameters[CodeKey], (byte[])parameters[DataKey]);
                        }
                        catch (EndOfStreamException e)
                        {
                            Console.WriteLine("GameServer: bad request " + parameters[CodeKey] + ": " + e.Message);
                        }
                    }
                    break;
                case (byte)OperationCode.Ping:
                    if (parameters.ContainsKey(DataKey))
                    {
                        SendRaw(s, (byte)Ev.PING_OBJECT, new Dictionary<byte, object> { { DataKey, parameters[DataKey] } });
                    }
                    break;
            }
            Tick();
        }

        // ---- master role ----

        private void MasterRoomRequest(Session s, byte opCode, Dictionary<byte, object> parameters)
        {
            Hashtable props = parameters.ContainsKey(PP.GameProperties) ? parameters[PP.GameProperties] as Hashtable : null;
            string name = parameters.ContainsKey(PP.RoomName) ? parameters[PP.RoomName] as string : null;
            ServerRoom room;
            if (opCode == Op.CreateGame)
            {
                if (name != null && FindRoom(name) != null)
                {
                    Respond(s, opCode, Err.GameIdAlreadyExists, null, "Game id already exists");
                    return;
                }
                room = CreateRoom(name, props);
            }
            else if (opCode == Op.JoinGame)
            {
                room = name != null ? FindRoom(name) : null;
                if (room == null || !room.IsOpen)
                {
                    Respond(s, opCode, room == null ? Err.GameDoesNotExist : Err.GameClosed, null, "No such open game");
                    return;
                }
            }
            else
            {
                room = m_Rooms.FirstOrDefault(r => r.IsOpen && Matches(r, props));
                if (room == null)
                {
                    Respond(s, opCode, Err.NoRandomMatchFound, null, "No match found");
                    return;
                }
            }
            m_PendingRoom[s.UserId ?? string.Empty] = room.Name;
            Respond(s, opCode, Err.Ok, new Dictionary<byte, object> { { PP.Address, Address }, { PP.RoomName, room.Name } });
        }

        private ServerRoom CreateRoom(string name, Hashtable props)
        {
            ServerRoom room = new ServerRoom { Name = name ?? "room-" + (++m_NextRoom), Map = DefaultMap };
            if (props != null)
            {
                room.MatchMode = props["MATCHMODE"] is byte ? (byte)props["MATCHMODE"] : (byte)0;
                room.GameMode = props["GAMEMODE"] is byte ? (byte)props["GAMEMODE"] : (byte)0;
                room.Map = props["MAP"] is byte ? (byte)props["MAP"] : DefaultMap;
            }
            if (room.GameMode == (byte)GameMode.Brawl)
            {
                room.Lives = 3;
                room.KillsToWin = 20;
            }
            for (int i = 0; i < 10; i++)
            {
                float angle = i * Mathf.PI * 2f / 10f;
                // On the ground the players spawn 1.5 m above.
                Vector3 pos = new Vector3(SpawnPosition.x + 4f * Mathf.Cos(angle), SpawnPosition.y - 1.5f, SpawnPosition.z + 4f * Mathf.Sin(angle));
                room.Loot.Add(new ServerLoot { NetId = room.NextNetId++, Type = i, Quantity = i < 5 ? 1 : 30, Position = pos });
            }
            foreach (ServerCar template in StartCars)
            {
                room.Cars.Add(NewCar(room, template.CarType, template.SeatNetIndices.Length, template.Position, template.Rotation, template.PartNames));
            }
            m_Rooms.Add(room);
            ActiveRoom = ActiveRoom ?? room;
            ListChanged(room, false);
            return room;
        }

        // The damage parts of each car type, as a real server knows them: the names of the spawned car's Damagables
        // and their health (host/Prefabs/CarPrefab.cs).
        public static readonly Dictionary<int, Dictionary<string, float>> CarParts = new Dictionary<int, Dictionary<string, float>>
        {
            { 0, new Dictionary<string, float> { { "Jeep(Clone)", 500f } } }
        };

        // Parts named in the admin's car command stand instead of the type's (100 health where the type has no such part).
        private ServerCar NewCar(ServerRoom room, int carType, int seats, Vector3 pos, Quaternion rot, string[] parts)
        {
            int index = room.Cars.Count;
            Dictionary<string, float> known = CarParts.ContainsKey(carType) ? CarParts[carType] : new Dictionary<string, float>();
            parts = parts.Length > 0 ? parts : known.Keys.ToArray();
            ServerCar car = new ServerCar
            {
                CarType = carType, CarIndex = index, Position = pos, Rotation = rot, SeatNetIndices = new int[seats], Occupants = new byte[seats], PartNames = parts,
                MovedAt = Clock()
            };
            for (int i = 0; i < parts.Length; i++)
            {
                car.Parts[(byte)i] = known.ContainsKey(parts[i]) ? known[parts[i]] : 100f;
            }
            for (int i = 0; i < seats; i++)
            {
                car.SeatNetIndices[i] = index * 10 + i;
                car.Occupants[i] = byte.MaxValue;
            }
            return car;
        }

        private static bool Matches(ServerRoom room, Hashtable expected)
        {
            if (expected == null)
            {
                return true;
            }
            Hashtable props = RoomProperties(room);
            return expected.Where(e => e.Key is string).All(e => Equals(props[e.Key], e.Value));
        }

        private ServerRoom FindRoom(string name) => m_Rooms.Find(r => r.Name == name);

        private static Hashtable RoomProperties(ServerRoom room)
        {
            Hashtable props = new Hashtable();
            props["MATCHMODE"] = room.MatchMode;
            props["GAMEMODE"] = room.GameMode;
            props["MAP"] = room.Map;
            props[Prop.IsOpen] = room.IsOpen;
            props[Prop.IsVisible] = true;
            props[Prop.PlayerCount] = (byte)Math.Min(255, room.PlayerCount);
            return props;
        }

        private void ListChanged(ServerRoom room, bool removed)
        {
            Hashtable entry = removed ? new Hashtable { { Prop.Removed, true } } : RoomProperties(room);
            Hashtable games = new Hashtable { { room.Name, entry } };
            foreach (Session s in m_Sessions.Where(x => x.InLobby).ToList())
            {
                SendRaw(s, PE.GameListUpdate, new Dictionary<byte, object> { { PP.GameList, games } });
            }
        }

        // ---- game-room role ----

        private void EnterRoom(Session s, byte opCode, string roomName, Dictionary<byte, object> parameters)
        {
            ServerRoom room = FindRoom(roomName);
            if (room == null && opCode == Op.CreateGame)
            {
                room = CreateRoom(roomName, parameters.ContainsKey(PP.GameProperties) ? parameters[PP.GameProperties] as Hashtable : null);
            }
            if (room == null)
            {
                Respond(s, opCode, Err.GameDoesNotExist, null, "No such game");
                return;
            }
            s.Room = room;
            s.ActorNr = room.NextActorNr++;
            room.Sessions.Add(s);
            int[] actors = room.Sessions.Select(x => x.ActorNr).ToArray();
            Respond(s, opCode, Err.Ok, new Dictionary<byte, object>
            {
                { PP.GameProperties, RoomProperties(room) }, { PP.ActorNr, s.ActorNr }, { PP.ActorList, actors }
            });
            foreach (Session o in room.Sessions.Where(x => x != s).ToList())
            {
                SendRaw(o, PE.Join, new Dictionary<byte, object> { { PP.ActorNr, s.ActorNr }, { PP.ActorList, actors } });
            }
            ListChanged(room, false);
        }

        private void LeaveRoom(Session s)
        {
            ServerRoom room = s.Room;
            if (room == null)
            {
                return;
            }
            s.Room = null;
            room.Sessions.Remove(s);
            if (s.Player != null)
            {
                RemovePlayer(room, s.Player);
                s.Player = null;
            }
            foreach (Session o in room.Sessions.ToList())
            {
                SendRaw(o, PE.Leave, new Dictionary<byte, object> { { PP.ActorNr, s.ActorNr } });
            }
            if (room.PlayerCount == 0)
            {
                m_Rooms.Remove(room);
                ListChanged(room, true);
                if (ActiveRoom == room)
                {
                    ActiveRoom = m_Rooms.LastOrDefault();
                }
            }
            else
            {
                ListChanged(room, false);
            }
        }

        private void RemovePlayer(ServerRoom room, ServerPlayer p)
        {
            room.Players.Remove(p);
            foreach (ServerCar car in room.Cars)
            {
                for (int i = 0; i < car.Occupants.Length; i++)
                {
                    car.Occupants[i] = car.Occupants[i] == p.Index ? byte.MaxValue : car.Occupants[i];
                }
            }
            ToAll(room, Ev.LEAVE, Events.Leave(p.Index, true), p);
        }

        // Op 212 (PROTOCOL §3 "Login"): str name, str userId, u64 lobby, bool lobbyMaster, byte partySize, i32[] gear, str ticket.
        private void Login(Session s, byte[] data)
        {
            ServerRoom room = s.Room;
            string name, userId;
            ulong lobbyId;
            byte partySize;
            int[] gear;
            using (BinaryReader r = new BinaryReader(new MemoryStream(data)))
            {
                name = r.ReadString();
                userId = r.ReadString();
                lobbyId = r.ReadUInt64();
                r.ReadBoolean();
                partySize = r.ReadByte();
                gear = r.ReadInts();
                r.ReadString();
            }
            userId = string.IsNullOrEmpty(userId) ? s.UserId : userId;
            Dictionary<byte, object> keys = new Dictionary<byte, object> { { TargetKey, userId } };
            if (m_RefuseNext.HasValue)
            {
                keys[InitKey] = Events.InitRefused(m_RefuseNext.Value, (byte)Math.Min(255, room.Players.Count), partySize, 0);
                m_RefuseNext = null;
                SendRaw(s, (byte)Ev.INIT_2, keys);
                return;
            }
            ServerPlayer p = s.Player;
            if (p == null)
            {
                p = new ServerPlayer { Index = (byte)room.NextPlayerIndex++, Name = name, UserId = userId, Session = s, LobbyId = lobbyId, Gear = gear };
                p.Group = GroupFor(room, lobbyId);
                p.Position = SpawnPosition + new Vector3(2f * p.Index, 0f, 0f);
                room.Players.Add(p);
                s.Player = p;
            }
            ActiveRoom = room;
            string reservations = string.Join(",", room.Players.Where(o => o.Group == p.Group).Select(o => o.UserId));
            keys[InitKey] = Events.InitAccepted(p.Index, p.Group, reservations, p.UserId);
            SendRaw(s, (byte)Ev.INIT_2, keys);
        }

        // Solo: a group of one. Squad: players from the same Steam lobby share a group.
        private static byte GroupFor(ServerRoom room, ulong lobbyId)
        {
            byte group;
            if (room.MatchMode == (byte)MatchMode.SQUAD && lobbyId != 0 && room.LobbyGroups.TryGetValue(lobbyId, out group))
            {
                return group;
            }
            group = (byte)room.NextGroup++;
            if (lobbyId != 0)
            {
                room.LobbyGroups[lobbyId] = group;
            }
            return group;
        }

        private Vector3 PlanePosition(ServerRoom room) => Vector3.Lerp(PlaneStart, PlaneEnd, room.PlaneProgress);

        private void SendWorldState(Session s)
        {
            ServerRoom room = s.Room;
            ServerPlayer p = s.Player;
            p.Inited = true;
            float countdown = Mathf.Max(0f, room.CountdownEnd - Clock());
            Send(s, Ev.JOIN, Events.WorldState(room, p, p.Position, PlaneStart, PlaneEnd, countdown), new Dictionary<byte, object> { { TargetKey, p.UserId } });
            ToAll(room, Ev.JOIN, Events.OtherJoined(p), p, new Dictionary<byte, object> { { PP.UserId, p.UserId } });
            GameState shown = room.State == GameState.Flying ? GameState.Started : room.State;
            Send(s, Ev.GAME_STATE_CHANGED, Events.GameStateChanged(shown, countdown, PlaneStart, PlaneEnd, room.TimeOfDay, room.Winner));
            List<byte[]> others = room.Players.Where(o => o != p && !o.Dead).Select(Events.OnFootEntry).ToList();
            if (others.Count > 0)
            {
                Send(s, Ev.PLAYER_UPDATE, Events.PlayerUpdate(others, new List<byte[]>()));
            }
        }

        // One client request (PROTOCOL §3 "Client → server") → the event the clients wait for.
        private void Request(Session s, EventNetworkCode code, byte[] data)
        {
            ServerRoom room = s.Room;
            ServerPlayer p = s.Player;
            BinaryReader r = new BinaryReader(new MemoryStream(data));
            switch (code)
            {
                case EventNetworkCode.RequestInit:
                    SendWorldState(s);
                    break;
                case EventNetworkCode.PlayerUpdate:
                    r.ReadByte();
                    p.Position = r.ReadV3();
                    p.RotX = r.ReadSingle();
                    p.RotY = r.ReadSingle();
                    p.Ads = r.ReadBoolean();
                    p.MoveDir = r.ReadV3();
                    p.MoveFlags = r.ReadByte();
                    p.PendingUpdate = Events.OnFootEntry(p);
                    break;
                case EventNetworkCode.CarUpdate:
                {
                    r.ReadByte();
                    Vector3 pos = r.ReadV3();
                    Quaternion rot = r.ReadQ();
                    Vector3 input = r.ReadV3();
                    byte carState = r.ReadByte();
                    MoveCar(room, p.CarIndex, pos, rot);
                    p.Position = pos;
                    p.PendingUpdate = Events.CarEntry(p, pos, rot, input, carState);
                    break;
                }
                case EventNetworkCode.PlayerInSeatUpdate:
                    r.ReadByte();
                    p.RotX = r.ReadSingle();
                    p.RotY = r.ReadSingle();
                    if (p.PendingUpdate != null && (p.PendingUpdate[1] & (byte)DrivingState.CarUpdate) != 0)
                    {
                        BitConverter.GetBytes(p.RotX).CopyTo(p.PendingUpdate, 42);
                        BitConverter.GetBytes(p.RotY).CopyTo(p.PendingUpdate, 46);
                    }
                    else
                    {
                        p.PendingUpdate = Events.SeatEntry(p);
                    }
                    break;
                case EventNetworkCode.CarTempUpdate:
                {
                    r.ReadByte();
                    Vector3 pos = r.ReadV3();
                    Quaternion rot = r.ReadQ();
                    int carIndex = r.ReadInt32();
                    MoveCar(room, carIndex, pos, rot);
                    room.PendingTempCars.Add(Events.TempCarEntry(carIndex, pos, rot));
                    break;
                }
                case EventNetworkCode.PlayerFire:
                {
                    r.ReadByte();
                    byte mode = r.ReadByte();
                    bool hasData = (mode & (byte)FiringMode.HasShootData) != 0;
                    Vector3 pos = hasData ? r.ReadV3() : Vector3.zero;
                    Quaternion dir = hasData ? r.ReadQ() : Quaternion.identity;
                    p.Fired.Add((FiringMode)mode);
                    ToAll(room, Ev.FIRE_USE, Events.FireUse(p.Index, mode, pos, dir), p);
                    break;
                }
                case EventNetworkCode.DamageEntity:
                {
                    byte attacker = r.ReadByte();
                    byte victim = r.ReadByte();
                    float health = r.ReadSingle();
                    Vector3 dir = r.ReadV3();
                    Vector3 force = r.ReadV3();
                    ApplyDamage(room, victim, attacker, health, dir, force, r.ReadByte(), r.ReadByte(), p.UserId);
                    break;
                }
                case EventNetworkCode.WeaponChanged:
                    r.ReadByte();
                    ChangeWeapon(room, p, r.ReadByte(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInts());
                    break;
                case EventNetworkCode.RequestPlayerGearChange:
                    r.ReadByte();
                    p.Gear = r.ReadInts();
                    ToAll(room, Ev.PLAYER_GEAR_CHANGE, Events.GearChange(p));
                    break;
                case EventNetworkCode.WeaponPickUpCommand:
                {
                    r.ReadByte();
                    int netId = r.ReadInt32();
                    PickUpLoot(room, p, netId, r.ReadByte());
                    break;
                }
                case EventNetworkCode.ItemCommand:
                {
                    r.ReadByte();
                    ServerLoot loot = new ServerLoot { NetId = room.NextNetId++, Type = r.ReadInt32(), Quantity = r.ReadInt32(), Position = r.ReadV3() };
                    room.Loot.Add(loot);
                    ToAll(room, Ev.PLAYER_ITEM_DROP, Events.ItemDrop(loot));
                    break;
                }
                case EventNetworkCode.ItemThrowCommand:
                {
                    r.ReadByte();
                    ServerLoot loot = new ServerLoot { NetId = room.NextNetId++, Type = r.ReadInt32(), Quantity = r.ReadInt32(), Position = r.ReadV3() };
                    room.Loot.Add(loot);
                    ToAll(room, Ev.THROW_ITEM, Events.ThrowItem(p.Index, loot, r.ReadV3()));
                    break;
                }
                case EventNetworkCode.HealPlayer:
                    r.ReadByte();
                    r.ReadInt32();
                    p.Health = Mathf.Min(100f, p.Health + HealAmount);
                    ToAll(room, Ev.CONSUME_ITEM, Events.ConsumeItem(p.Index, p.Health));
                    break;
                case EventNetworkCode.RequestPlayerAirplaneDrop:
                    r.ReadByte();
                    Drop(room, p, r.ReadV3());
                    break;
                case EventNetworkCode.PlayerSkydivingLand:
                    r.ReadByte();
                    Land(room, p, r.ReadV3());
                    break;
                case EventNetworkCode.RequestSeat:
                    r.ReadByte();
                    Seat(room, p, r.ReadInt32(), r.ReadInt32(), (SeatAction)r.ReadByte());
                    break;
                case EventNetworkCode.DamageCar:
                {
                    r.ReadByte();
                    byte part = r.ReadByte();
                    int carIndex = r.ReadInt32();
                    float health = r.ReadSingle();
                    ServerCar car = room.Cars.Find(c => c.CarIndex == carIndex);
                    if (car != null)
                    {
                        car.Parts[part] = health;
                        ToAll(room, Ev.CAR_DAMAGE, Events.CarDamage(part, carIndex, health));
                    }
                    break;
                }
                case EventNetworkCode.ReviveState:
                {
                    ReviveState state = (ReviveState)r.ReadByte();
                    byte reviver = r.ReadByte();
                    r.ReadByte();
                    Revive(room, state, reviver, r.ReadByte());
                    break;
                }
                case EventNetworkCode.AddMarker:
                {
                    r.ReadByte();
                    MarkerActionType type = (MarkerActionType)r.ReadByte();
                    Vector3 pos = type == MarkerActionType.Add ? r.ReadV3() : Vector3.zero;
                    Vector3 normal = type == MarkerActionType.Add ? r.ReadV3() : Vector3.zero;
                    SendMarker(room, p, type, pos, normal);
                    break;
                }
                case EventNetworkCode.RequestWeaponEffect:
                    ToAll(room, Ev.PLAYER_EFFECT, Events.PlayerEffect(r.ReadByte(), r.ReadByte(), r.ReadSingle()));
                    break;
                case EventNetworkCode.RequestPlayerState:
                    r.ReadByte();
                    p.State = r.ReadByte();
                    ToAll(room, Ev.CHUNK_ENTERED, Events.ChunkEntered(p, CarOf(room, p)), p);
                    break;
                case EventNetworkCode.SendMessage:
                    r.ReadByte();
                    ToAll(room, Ev.MESSAGE_RECIVED, Events.Message(p.Index, r.ReadString()));
                    break;
                case EventNetworkCode.RequestChatMessageThrow:
                    ToAll(room, Ev.MESSAGE_THROW, Events.MessageThrow(p, r.ReadString()));
                    break;
                case EventNetworkCode.RequestPlayerSuicide:
                    Kill(room, p, p.Index);
                    break;
                case EventNetworkCode.RequestSpectator:
                    Send(s, Ev.FORCE_SPECTATOR, new[] { r.ReadByte() });
                    break;
                case EventNetworkCode.SendCacheState:
                    p.CacheState = r.ReadUInt64();
                    break;
                case EventNetworkCode.PingMessage:
                    SendRaw(s, (byte)Ev.PING_OBJECT, new Dictionary<byte, object> { { DataKey, BitConverter.GetBytes(r.ReadInt32()) } });
                    break;
            }
        }

        // A jump from the plane: once per player, from where the plane is now, along the asked heading.
        private string Drop(ServerRoom room, ServerPlayer p, Vector3 forward)
        {
            if (p.Dropped)
            {
                return p.Index + " has dropped already";
            }
            p.Dropped = true;
            p.Skydiving = true;
            p.Position = PlanePosition(room);
            ToAll(room, Ev.PLAYER_AIR_DROP_START, Events.AirDropStart(p.Index, p.Position, forward.normalized * DropSpeed));
            return p.Index + " dropped at " + p.Position;
        }

        private string Land(ServerRoom room, ServerPlayer p, Vector3 pos)
        {
            p.Position = pos;
            p.Skydiving = false;
            ToAll(room, Ev.PLAYER_LAND, Events.PlayerLand(p.Index, p.Position), p);
            return p.Index + " landed at " + pos;
        }

        // A marker goes to the sender's teammates only.
        private void SendMarker(ServerRoom room, ServerPlayer sender, MarkerActionType type, Vector3 pos, Vector3 normal)
        {
            byte[] marker = Events.Marker(sender.Index, type, pos, normal);
            foreach (ServerPlayer mate in room.Players.Where(o => o.Group == sender.Group && o != sender).ToList())
            {
                Send(mate, Ev.ADD_MARKER, marker);
            }
        }

        private void MoveCar(ServerRoom room, int carIndex, Vector3 pos, Quaternion rot)
        {
            ServerCar car = room.Cars.Find(c => c.CarIndex == carIndex);
            if (car != null)
            {
                float now = Clock();
                car.Velocity = now > car.MovedAt ? (pos - car.Position) / (now - car.MovedAt) : car.Velocity;
                car.MovedAt = now;
                car.Position = pos;
                car.Rotation = rot;
            }
        }

        private static ServerCar CarOf(ServerRoom room, ServerPlayer p) => p.CarIndex < 0 ? null : room.Cars.Find(c => c.CarIndex == p.CarIndex);

        private void Seat(ServerRoom room, ServerPlayer p, int carIndex, int seatNetIndex, SeatAction action)
        {
            ServerCar car = room.Cars.Find(c => c.CarIndex == carIndex);
            int slot = car == null ? -1 : Array.IndexOf(car.SeatNetIndices, seatNetIndex);
            if (slot < 0)
            {
                return;
            }
            if (action == SeatAction.GetIn)
            {
                if (car.Occupants[slot] != byte.MaxValue && car.Occupants[slot] != p.Index)
                {
                    return;
                }
                car.Occupants[slot] = p.Index;
                p.CarIndex = carIndex;
            }
            else
            {
                car.Occupants[slot] = car.Occupants[slot] == p.Index ? byte.MaxValue : car.Occupants[slot];
                p.CarIndex = -1;
            }
            ToAll(room, Ev.SEAT_PLAYER, Events.SeatPlayer(p.Index, carIndex, seatNetIndex, action, car.Position, car.Rotation));
        }

        // One revive step of REVIVER on FRIEND: a start sends the progress to begin from (0: the reviver's
        // client raises it to 100), the finish stands the friend up with 15 health.
        private void Revive(ServerRoom room, ReviveState state, byte reviver, byte friendIndex)
        {
            ServerPlayer friend = room.Find(friendIndex);
            if (friend == null || friend.Dead)
            {
                return;
            }
            if (state == ReviveState.Finished)
            {
                friend.Down = false;
                friend.Health = 15f;
            }
            ToAll(room, Ev.REQUEST_PLAYER_REVIVE, Events.Revive(state, friend.Index, reviver, 0));
        }

        // Health is what the client computed; at ≤ 0 a player with a standing teammate goes down, else dies.
        private void ApplyDamage(ServerRoom room, byte victimIndex, byte attacker, float health, Vector3 dir, Vector3 force, byte body, byte forceMode, string inflicterId)
        {
            ServerPlayer v = room.Find(victimIndex);
            if (v == null || v.Dead)
            {
                return;
            }
            bool downed = false, dies = false;
            if (health <= 0f)
            {
                downed = !v.Down && room.Players.Any(o => o != v && o.Group == v.Group && !o.Dead && !o.Down);
                dies = !downed;
            }
            v.Health = health;
            Dictionary<byte, object> extra = inflicterId != null ? new Dictionary<byte, object> { { PP.UserId, inflicterId } } : null;
            ToAll(room, Ev.PLAYER_DAMAGE, Events.PlayerDamage(victimIndex, attacker, health, downed, dir, force, body, forceMode), null, extra);
            if (downed)
            {
                v.Down = true;
                v.Health = 100f;
                v.KilledBy = attacker;
            }
            else if (dies)
            {
                Kill(room, v, attacker);
            }
        }

        private void Kill(ServerRoom room, ServerPlayer v, byte killer)
        {
            if (v.Dead)
            {
                return;
            }
            v.Dead = true;
            v.Down = false;
            v.Health = 0f;
            v.KilledBy = killer;
            ServerPlayer mate = room.Players.FirstOrDefault(o => o.Group == v.Group && !o.Dead);
            byte spectate = mate != null ? mate.Index : byte.MaxValue;
            ToAll(room, Ev.PLAYER_DEAD, Events.PlayerDead(v.Index, killer, spectate, v.Name, KillWeapon(room, v, killer)));
            // Each death costs the team a life (brawl: 3); the team is out only with its last one.
            int deaths;
            room.Deaths[v.Group] = deaths = (room.Deaths.TryGetValue(v.Group, out deaths) ? deaths : 0) + 1;
            if (deaths < room.Lives)
            {
                return;
            }
            CheckTeam(room, v.Group);
        }

        // The killer's held weapon; int.MinValue (punch) when it holds none; -1 (no weapon shown) for the environment or oneself.
        private static int KillWeapon(ServerRoom room, ServerPlayer victim, byte killer)
        {
            ServerPlayer k = room.Find(killer);
            if (k == null || k == victim)
            {
                return -1;
            }
            return k.Weapon == int.MaxValue ? int.MinValue : k.Weapon;
        }

        // A group whose members are all down or dead is out: TEAM_DEAD with its placement carries the
        // kills of the downed, who die with it (the client counts those kills from it; PLAYER_DEAD
        // already counted the others).
        private void CheckTeam(ServerRoom room, byte group)
        {
            List<ServerPlayer> members = room.Players.Where(o => o.Group == group).ToList();
            if (members.Any(o => !o.Dead && !o.Down))
            {
                return;
            }
            List<ServerPlayer> downed = members.Where(o => o.Down).ToList();
            foreach (ServerPlayer down in downed)
            {
                down.Dead = true;
                down.Down = false;
            }
            int groupsLeft = room.Players.Where(o => !o.Dead).Select(o => o.Group).Distinct().Count();
            ToAll(room, Ev.TEAM_DEAD, Events.TeamDead(group, (byte)(groupsLeft + 1), downed));
        }

        // ---- sending ----

        private void Flush(ServerRoom room)
        {
            List<ServerPlayer> moved = room.Players.Where(o => o.PendingUpdate != null).ToList();
            if (moved.Count == 0 && room.PendingTempCars.Count == 0)
            {
                return;
            }
            foreach (ServerPlayer target in room.Players.Where(o => o.Session != null && o.Inited).ToList())
            {
                List<byte[]> entries = moved.Where(o => o != target).Select(o => o.PendingUpdate).Take(255).ToList();
                if (entries.Count > 0 || room.PendingTempCars.Count > 0)
                {
                    Send(target.Session, Ev.PLAYER_UPDATE, Events.PlayerUpdate(entries, room.PendingTempCars.Take(255).ToList()));
                }
            }
            moved.ForEach(o => o.PendingUpdate = null);
            room.PendingTempCars.Clear();
        }

        // An event to every player of the room who has its world state (fake players have no link).
        private void ToAll(ServerRoom room, Ev code, byte[] data, ServerPlayer except = null, Dictionary<byte, object> extra = null)
        {
            foreach (ServerPlayer target in room.Players.Where(o => o != except && o.Session != null && o.Inited).ToList())
            {
                Send(target.Session, code, data, extra);
            }
        }

        private void Send(ServerPlayer target, Ev code, byte[] data)
        {
            if (target.Session != null && target.Inited)
            {
                Send(target.Session, code, data);
            }
        }

        private void Send(Session s, Ev code, byte[] data, Dictionary<byte, object> extra = null)
        {
            Dictionary<byte, object> parameters = extra != null ? new Dictionary<byte, object>(extra) : new Dictionary<byte, object>();
            parameters[(byte)ParameterCode.Data] = data;
            SendRaw(s, (byte)code, parameters);
        }

        private void SendRaw(Session s, byte code, Dictionary<byte, object> parameters)
        {
            s.LastSent = Clock();
            s.Connection.SendEvent(code, parameters);
        }

        private static void Respond(Session s, byte opCode, short returnCode, Dictionary<byte, object> parameters, string message = null)
        {
            s.Connection.SendResponse(opCode, returnCode, parameters, message);
        }
    }
}
