// Stand-in for the game's server: the admin command lines the host and the tests use to move the match on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExitGames.Client.Photon.StandIn;
using UnityEngine;
using Ev = TABGPhoton.Common.EventCode;
using PP = ExitGames.Client.Photon.LoadBalancing.ParameterCode;

namespace GameServer
{
    public partial class StandInGameServer
    {
        public const string Help = "state waiting|countdown SECS|flying|started|ended [GROUP]|opendoors; plane PROGRESS; dropend; "
            + "ring time SECS|set STATE X Y Z SIZE|move; kill VICTIM [KILLER]; damage VICTIM AMOUNT; respawn IDX; spectate IDX; "
            + "kick IDX REASON; message [IDX] TEXT; ping; anticheat; chunk enter|leave IDX; loot ITEM QTY X Y Z; deathloot X Y Z; "
            + "car TYPE SEATS X Y Z; restart; shutdown; refuse error|squad; addplayer NAME [GROUP]; move IDX X Y Z; leave IDX; players; help";

        private int m_NextPingId;
        private int m_NextFake;

        public string Admin(string command)
        {
            lock (StandInNetwork.SyncRoot)
            {
                string[] a = (command ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0)
                {
                    return "empty command (" + Help + ")";
                }
                try
                {
                    return Run(a[0].ToLowerInvariant(), a, command.Trim());
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    return "bad arguments for '" + a[0] + "': " + e.Message;
                }
            }
        }

        private string Run(string verb, string[] a, string line)
        {
            if (verb == "help")
            {
                return Help;
            }
            if (verb == "refuse")
            {
                m_RefuseNext = a[1] == "squad" ? ServerResponse.SquadDontFit : ServerResponse.Error;
                return "next login refused: " + m_RefuseNext;
            }
            if (verb == "car")
            {
                StartCars.Add(new ServerCar { CarType = Int(a[1]), SeatNetIndices = new int[Int(a[2])], Position = V3(a, 3) });
                if (ActiveRoom != null)
                {
                    ActiveRoom.Cars.Add(NewCar(ActiveRoom, Int(a[1]), Int(a[2]), V3(a, 3)));
                }
                return "car added (seen by players who join from now on)";
            }
            ServerRoom room = ActiveRoom;
            if (room == null)
            {
                return "no room";
            }
            switch (verb)
            {
                case "state":
                    return SetState(room, a);
                case "plane":
                    room.PlaneProgress = Mathf.Clamp01(Float(a[1]));
                    ToAll(room, Ev.PLANE_UPDATE, Events.Float(room.PlaneProgress));
                    return "plane at " + room.PlaneProgress.ToString(CultureInfo.InvariantCulture);
                case "dropend":
                {
                    Vector3 start = PlanePosition(room);
                    foreach (ServerPlayer o in room.Players.Where(o => !o.Dropped))
                    {
                        o.Dropped = true;
                        o.Skydiving = true;
                        o.Position = start;
                    }
                    ToAll(room, Ev.PLAYER_AIR_DROP_END, Events.Vector(start));
                    return "everyone dropped at " + start;
                }
                case "ring":
                    if (a[1] == "time")
                    {
                        ToAll(room, Ev.RING_UPDATE, Events.RingTime(Float(a[2])));
                    }
                    else if (a[1] == "set")
                    {
                        ToAll(room, Ev.RING_UPDATE, Events.RingSet(Byte(a[2]), V3(a, 3), Float(a[6])));
                    }
                    else if (a[1] == "move")
                    {
                        ToAll(room, Ev.RING_UPDATE, new byte[] { 2 });
                    }
                    else
                    {
                        return "ring time SECS | ring set STATE X Y Z SIZE | ring move";
                    }
                    return "ring " + a[1];
                case "kill":
                {
                    ServerPlayer v = Player(room, a[1]);
                    Kill(room, v, a.Length > 2 ? Byte(a[2]) : byte.MaxValue);
                    return "killed " + v.Index;
                }
                case "damage":
                {
                    ServerPlayer v = Player(room, a[1]);
                    ApplyDamage(room, v.Index, byte.MaxValue, v.Health - Float(a[2]), Vector3.zero, Vector3.zero, byte.MaxValue, 0, null);
                    return v.ToString();
                }
                case "respawn":
                {
                    ServerPlayer v = Player(room, a[1]);
                    v.Dead = false;
                    v.Down = false;
                    v.Health = 100f;
                    v.Position = SpawnPosition + new Vector3(2f * v.Index, 0f, 0f);
                    ToAll(room, Ev.PLAYER_RESPAWN, Events.Respawn(v));
                    return v.ToString();
                }
                case "spectate":
                    ToAll(room, Ev.FORCE_SPECTATOR, new[] { Player(room, a[1]).Index });
                    return "spectate " + a[1];
                case "kick":
                    return Kick(room, Player(room, a[1]), a.Length > 2 ? a[2] : "Kick_Ban");
                case "message":
                {
                    ServerPlayer sender = a.Length > 2 && room.Players.Any(o => o.Index.ToString() == a[1]) ? Player(room, a[1]) : room.Players.FirstOrDefault();
                    if (sender == null)
                    {
                        return "no player to send it";
                    }
                    string text = sender.Index.ToString() == a[1] && a.Length > 2 ? Rest(line, 2) : Rest(line, 1);
                    ToAll(room, Ev.MESSAGE_RECIVED, Events.Message(sender.Index, text));
                    return sender.Index + " says " + text;
                }
                case "ping":
                {
                    int id = ++m_NextPingId;
                    foreach (ServerPlayer o in room.Players.Where(o => o.Session != null && o.Inited).ToList())
                    {
                        SendRaw(o.Session, (byte)Ev.PING_OBJECT, new Dictionary<byte, object> { { DataKey, BitConverter.GetBytes(id) } });
                    }
                    return "ping " + id;
                }
                case "anticheat":
                {
                    byte[] key = Guid.NewGuid().ToByteArray();
                    ToAll(room, Ev.ANTICHEAT, Events.AntiCheat(key, (ulong)room.NextNetId));
                    return "anticheat key sent; cache states: " + string.Join(", ", room.Players.Select(o => o.Index + "=" + o.CacheState));
                }
                case "chunk":
                    return Chunk(room, a[1] == "enter", Player(room, a[2]));
                case "loot":
                {
                    ServerLoot loot = new ServerLoot { NetId = room.NextNetId++, Type = Int(a[1]), Quantity = Int(a[2]), Position = V3(a, 3) };
                    room.Loot.Add(loot);
                    ToAll(room, Ev.PLAYER_ITEM_DROP, Events.ItemDrop(loot));
                    return "loot " + loot.NetId;
                }
                case "deathloot":
                {
                    Vector3 pos = V3(a, 1);
                    List<ServerLoot> items = Enumerable.Range(0, 3)
                        .Select(i => new ServerLoot { NetId = room.NextNetId++, Type = i, Quantity = 1, Position = pos }).ToList();
                    room.Loot.AddRange(items);
                    ToAll(room, Ev.PLAYER_INDIVIDUAL_LOOT, Events.IndividualLoot(pos, items));
                    return "death loot " + string.Join(",", items.Select(l => l.NetId));
                }
                case "restart":
                    foreach (ServerPlayer o in room.Players)
                    {
                        o.Dead = false;
                        o.Down = false;
                        o.Health = 100f;
                        o.Dropped = false;
                    }
                    room.State = GameState.WaitingForPlayers;
                    ToAll(room, Ev.SERVER_RESTART, new[] { (byte)room.State });
                    return "restarted";
                case "shutdown":
                    ToAll(room, Ev.SHUTDOWN, new byte[0]);
                    room.IsOpen = false;
                    ListChanged(room, false);
                    return "shutdown sent";
                case "addplayer":
                {
                    ServerPlayer fake = new ServerPlayer
                    {
                        Index = (byte)room.NextPlayerIndex++, Name = a[1], UserId = "fake-" + (++m_NextFake),
                        Group = a.Length > 2 ? Byte(a[2]) : (byte)room.NextGroup++
                    };
                    room.NextGroup = Math.Max(room.NextGroup, fake.Group + 1);
                    fake.Position = SpawnPosition + new Vector3(2f * fake.Index, 0f, 0f);
                    room.Players.Add(fake);
                    ToAll(room, Ev.JOIN, Events.OtherJoined(fake), fake, new Dictionary<byte, object> { { PP.UserId, fake.UserId } });
                    ListChanged(room, false);
                    return fake.ToString();
                }
                case "move":
                {
                    ServerPlayer o = Player(room, a[1]);
                    Vector3 to = V3(a, 2);
                    o.MoveDir = (to - o.Position).normalized;
                    o.Position = to;
                    ToAll(room, Ev.PLAYER_UPDATE, Events.PlayerUpdate(new List<byte[]> { Events.OnFootEntry(o) }, new List<byte[]>()), o);
                    return o.ToString();
                }
                case "leave":
                {
                    ServerPlayer o = Player(room, a[1]);
                    if (o.Session != null)
                    {
                        o.Session.Connection.Disconnect();
                        return "disconnected " + o.Index;
                    }
                    RemovePlayer(room, o);
                    ListChanged(room, false);
                    return "left " + o.Index;
                }
                case "players":
                    return "room " + room.Name + " state " + room.State + "\n" + string.Join("\n", room.Players.Select(o => o.ToString()));
            }
            return "unknown command: " + verb + " (" + Help + ")";
        }

        private string SetState(ServerRoom room, string[] a)
        {
            float secs = 0f;
            switch (a[1])
            {
                case "waiting":
                    room.State = GameState.WaitingForPlayers;
                    break;
                case "countdown":
                    room.State = GameState.CountDown;
                    secs = Float(a[2]);
                    room.CountdownEnd = Clock() + secs;
                    break;
                case "flying":
                    room.State = GameState.Flying;
                    room.PlaneProgress = 0f;
                    break;
                case "started":
                    room.State = GameState.Started;
                    break;
                case "ended":
                    room.State = GameState.Ended;
                    room.Winner = a.Length > 2 ? Byte(a[2]) : (byte)room.Players.Where(o => !o.Dead).Select(o => (int)o.Group).DefaultIfEmpty(255).First();
                    break;
                case "opendoors":
                    room.State = GameState.OpenDoors;
                    break;
                default:
                    return "state waiting|countdown SECS|flying|started|ended [GROUP]|opendoors";
            }
            ToAll(room, Ev.GAME_STATE_CHANGED, Events.GameStateChanged(room.State, secs, PlaneStart, PlaneEnd, room.TimeOfDay, room.Winner));
            return "state " + room.State;
        }

        private string Kick(ServerRoom room, ServerPlayer target, string reason)
        {
            KickMessage message;
            byte code;
            if (byte.TryParse(reason, out code))
            {
                message = (KickMessage)code;
            }
            else if (!Enum.TryParse(reason, true, out message))
            {
                return "unknown kick reason: " + reason + " (" + string.Join(", ", Enum.GetNames(typeof(KickMessage))) + ")";
            }
            if (target.Session == null)
            {
                RemovePlayer(room, target);
                return "fake player " + target.Index + " removed";
            }
            SendRaw(target.Session, (byte)Ev.PLAYER_KICK, new Dictionary<byte, object>
            {
                { (byte)ParameterCode.OwnerKey, target.Index }, { (byte)ParameterCode.Code, (byte)message }
            });
            target.Session.Connection.Disconnect();
            return "kicked " + target.Index + ": " + message;
        }

        // enter: the others see IDX arrive (CHUNK_ENTERED) and IDX gets the chunk's contents (CHUNK_DOOR_ENTRY);
        // leave: the others see IDX go (CHUNK_LEFT) and IDX drops the chunk's contents (CHUNK_DOOR_EXIT).
        private string Chunk(ServerRoom room, bool enter, ServerPlayer who)
        {
            List<ServerPlayer> others = room.Players.Where(o => o != who && !o.Dead).ToList();
            if (enter)
            {
                ToAll(room, Ev.CHUNK_ENTERED, Events.ChunkEntered(who, CarOf(room, who)), who);
                Send(who, Ev.CHUNK_DOOR_ENTRY, Events.ChunkDoorEntry(who.Index, others, room.Loot, room.Cars));
            }
            else
            {
                ToAll(room, Ev.CHUNK_LEFT, Events.ChunkLeft(who.Index, others), who);
                Send(who, Ev.CHUNK_DOOR_EXIT, Events.ChunkDoorExit(who.Index, others, room.Loot, room.Cars));
            }
            return "chunk " + (enter ? "enter " : "leave ") + who.Index + ": " + others.Count + " players, " + room.Loot.Count + " loot";
        }

        private static ServerPlayer Player(ServerRoom room, string index)
        {
            ServerPlayer p = room.Find(Byte(index));
            if (p == null)
            {
                throw new FormatException("no player " + index);
            }
            return p;
        }

        private static string Rest(string line, int skip)
        {
            string rest = line;
            for (int i = 0; i < skip; i++)
            {
                rest = rest.Substring(rest.IndexOf(' ') + 1).TrimStart();
            }
            return rest;
        }

        private static Vector3 V3(string[] a, int at) => new Vector3(Float(a[at]), Float(a[at + 1]), Float(a[at + 2]));

        private static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        private static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);

        private static byte Byte(string s) => byte.Parse(s, CultureInfo.InvariantCulture);
    }
}
