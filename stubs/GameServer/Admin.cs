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
        public const string Help = "state waiting|countdown SECS|flying [HEIGHT]|started|ended [GROUP]|opendoors; plane PROGRESS; drop IDX; dropend; land IDX X Y Z; "
            + "input IDX FLAGS(fwd,back,strafe,sprint,crouch,prone,gangsta,jump|none) [DX DY DZ]; seat IDX CAR SLOT; drive IDX X Y Z [YAW [THROTTLE [STEER]]]; "
            + "ring time SECS|set STATE X Y Z SIZE|move; kill VICTIM [KILLER]; damage VICTIM AMOUNT [INFLICTER]; "
            + "effect VICTIM tase|skydiving [MULT]; reg IDX; revive REVIVER FRIEND start|stop|finished; gear IDX G C ...; respawn IDX; spectate IDX; "
            + "kick IDX REASON; message [IDX] TEXT; ping; anticheat; chunk enter|leave IDX; loot ITEM QTY X Y Z; deathloot X Y Z; "
            + "car TYPE SEATS X Y Z [YAW [PART...]]; spawn X Y Z; marker IDX X Y Z|remove; keepalive SECS; restart; shutdown; refuse error|squad; addplayer NAME [GROUP]; move IDX X Y Z; leave IDX; players; cars; help; "
            + "pickup IDX NETID [SLOT]; weapon IDX SLOTS W1 W2 W3 [ATT...]; fire IDX semi|burst|fullautostart|fullautostop [X Y Z DX DY DZ]; weapons; weaponspawn ITEM X Y Z";

        // A fake driver's car: its speed at full throttle (m/s, about the host car's), how fast it gets there (m/s²)
        // and its turn at full steering (degrees a second).
        public float MaxCarSpeed = 14f;
        public float CarAcceleration = 15f;
        public float CarTurnRate = 60f;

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
                Quaternion rot = Quaternion.Euler(0f, a.Length > 6 ? Float(a[6]) : 0f, 0f);
                string[] parts = a.Skip(7).ToArray();
                StartCars.Add(new ServerCar { CarType = Int(a[1]), SeatNetIndices = new int[Int(a[2])], Position = V3(a, 3), Rotation = rot, PartNames = parts });
                if (ActiveRoom != null)
                {
                    ActiveRoom.Cars.Add(NewCar(ActiveRoom, Int(a[1]), Int(a[2]), V3(a, 3), rot, parts));
                }
                return "car added (seen by players who join from now on)";
            }
            if (verb == "keepalive")
            {
                KeepAliveInterval = Float(a[1]);
                return "keep-alive every " + KeepAliveInterval.ToString(CultureInfo.InvariantCulture) + " s";
            }
            if (verb == "spawn")
            {
                SpawnPosition = V3(a, 1);
                return "players who join from now on spawn at " + SpawnPosition;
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
                case "drop":
                    return Drop(room, Player(room, a[1]), PlaneEnd - PlaneStart);
                case "land":
                    return Land(room, Player(room, a[1]), V3(a, 2));
                case "seat":
                {
                    ServerPlayer o = Player(room, a[1]);
                    Seat(room, o, Int(a[2]), Int(a[2]) * 10 + Int(a[3]), SeatAction.GetIn);
                    return o + (o.CarIndex < 0 ? " found no free seat" : " sits in car " + o.CarIndex);
                }
                case "drive":
                {
                    // A fake driver's car update as its client would send it (CarUpdate: the car's place and the driver's
                    // input, x steering and z throttle), relayed at the next tick.
                    ServerPlayer o = Player(room, a[1]);
                    Quaternion rot = Quaternion.Euler(0f, a.Length > 5 ? Float(a[5]) : 0f, 0f);
                    o.CarInput = new Vector3(a.Length > 7 ? Float(a[7]) : 0f, 0f, a.Length > 6 ? Float(a[6]) : 0f);
                    o.Position = V3(a, 2);
                    MoveCar(room, o.CarIndex, o.Position, rot);
                    o.PendingUpdate = Events.CarEntry(o, o.Position, rot, o.CarInput, 0);
                    return o + " drives car " + o.CarIndex + " throttle " + o.CarInput.z.ToString(CultureInfo.InvariantCulture)
                        + " steering " + o.CarInput.x.ToString(CultureInfo.InvariantCulture);
                }
                case "input":
                {
                    // A fake player's input as its client would send it, relayed at the next tick; a jump goes out once.
                    ServerPlayer o = Player(room, a[1]);
                    o.MoveFlags = MoveFlags(a[2]);
                    o.MoveDir = a.Length > 5 ? V3(a, 3) : o.MoveDir;
                    o.PendingUpdate = Events.OnFootEntry(o);
                    o.MoveFlags &= 0x7f;
                    return o + " flags " + Convert.ToString(o.PendingUpdate[o.PendingUpdate.Length - 1], 2);
                }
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
                    // With an inflicter the hit comes from its position: an impulse of 10 × AMOUNT on the victim's first body part.
                    ServerPlayer v = Player(room, a[1]);
                    ServerPlayer by = a.Length > 3 ? Player(room, a[3]) : null;
                    Vector3 dir = by != null ? (v.Position - by.Position).normalized : Vector3.zero;
                    ApplyDamage(room, v.Index, by != null ? by.Index : byte.MaxValue, v.Health - Float(a[2]), dir, dir * 10f * Float(a[2]),
                        by != null ? (byte)0 : byte.MaxValue, (byte)ForceMode.Impulse, null);
                    return v.ToString();
                }
                case "effect":
                {
                    WeaponEffect effect = (WeaponEffect)Enum.Parse(typeof(WeaponEffect), a[2], true);
                    ToAll(room, Ev.PLAYER_EFFECT, Events.PlayerEffect(Player(room, a[1]).Index, (byte)effect, a.Length > 3 ? Float(a[3]) : 1f));
                    return "effect " + effect + " on " + a[1];
                }
                case "reg":
                {
                    ServerPlayer o = Player(room, a[1]);
                    o.Health = 100f;
                    ToAll(room, Ev.PLAYER_REG, new[] { o.Index });
                    return o.Index + " regenerates";
                }
                case "revive":
                {
                    ReviveState state = (ReviveState)Enum.Parse(typeof(ReviveState), a[3], true);
                    Revive(room, state, Player(room, a[1]).Index, Player(room, a[2]).Index);
                    return "revive " + state + " of " + a[2] + " by " + a[1];
                }
                case "gear":
                {
                    ServerPlayer o = Player(room, a[1]);
                    o.Gear = a.Skip(2).Select(Int).ToArray();
                    ToAll(room, Ev.PLAYER_GEAR_CHANGE, Events.GearChange(o));
                    return o.Index + " wears " + string.Join(",", o.Gear);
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
                case "marker":
                {
                    ServerPlayer sender = Player(room, a[1]);
                    bool add = a[2] != "remove";
                    SendMarker(room, sender, add ? MarkerActionType.Add : MarkerActionType.Remove, add ? V3(a, 2) : Vector3.zero, Vector3.up);
                    return "marker " + (add ? "placed" : "removed") + " by " + sender.Index;
                }
                case "restart":
                    foreach (ServerPlayer o in room.Players)
                    {
                        o.Dead = false;
                        o.Down = false;
                        o.Health = 100f;
                        o.Dropped = false;
                    }
                    room.Deaths.Clear();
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
                    SendPlace(room, o);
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
                case "pickup":
                {
                    ServerPlayer o = Player(room, a[1]);
                    return PickUpLoot(room, o, Int(a[2]), a.Length > 3 ? Byte(a[3]) : (byte)0) ? o.Index + " picked up " + a[2] : "no loot " + a[2];
                }
                case "weapon":
                {
                    ServerPlayer o = Player(room, a[1]);
                    ChangeWeapon(room, o, Byte(a[2]), Int(a[3]), Int(a[4]), Int(a[5]), a.Skip(6).Select(Int).ToArray());
                    return o.Index + " holds " + (o.Weapon == int.MaxValue ? "nothing" : o.Weapon.ToString());
                }
                case "fire":
                {
                    ServerPlayer o = Player(room, a[1]);
                    FiringMode mode;
                    if (!Enum.TryParse(a[2], true, out mode))
                    {
                        return "fire IDX semi|burst|fullautostart|fullautostop [X Y Z DX DY DZ]";
                    }
                    Vector3 pos = a.Length > 8 ? V3(a, 3) : Vector3.zero;
                    Quaternion dir = a.Length > 8 ? Quaternion.LookRotation(V3(a, 6)) : Quaternion.identity;
                    mode = a.Length > 8 ? mode | FiringMode.HasShootData : mode;
                    ToAll(room, Ev.FIRE_USE, Events.FireUse(o.Index, (byte)mode, pos, dir), o);
                    return o.Index + " fires " + mode;
                }
                case "weapons":
                    ToAll(room, Ev.GET_WEAPONS, Events.AllWeapons(room.Loot));
                    return "weapons " + room.Loot.Count;
                case "weaponspawn":
                {
                    ServerLoot loot = new ServerLoot { NetId = room.NextNetId++, Type = Int(a[1]), Quantity = 1, Position = V3(a, 2) };
                    room.Loot.Add(loot);
                    ToAll(room, Ev.WEAPON_SPAWN, Events.WeaponSpawn(loot));
                    return "weapon spawn " + loot.NetId;
                }
                case "players":
                    return "room " + room.Name + " state " + room.State + "\n" + string.Join("\n", room.Players.Select(Describe));
                case "cars":
                    return "cars " + room.Cars.Count + "\n" + string.Join("\n", room.Cars.Select(Describe));
            }
            return "unknown command: " + verb + " (" + Help + ")";
        }

        // Fake drivers drive on between drive commands, as their clients would: each tick the car moves along its
        // heading at a speed the throttle raises (MaxCarSpeed at full), turns with the steering, and the update goes out.
        private void DriveFakes(ServerRoom room, float dt)
        {
            foreach (ServerPlayer o in room.Players.Where(o => o.IsFake && (o.CarInput != Vector3.zero || o.CarSpeed != 0f)))
            {
                ServerCar car = CarOf(room, o);
                if (car == null)
                {
                    o.CarInput = Vector3.zero;
                    o.CarSpeed = 0f;
                    continue;
                }
                o.CarSpeed = Mathf.MoveTowards(o.CarSpeed, o.CarInput.z * MaxCarSpeed, CarAcceleration * dt);
                Quaternion rot = Quaternion.Euler(0f, car.Rotation.eulerAngles.y + o.CarInput.x * CarTurnRate * dt, 0f);
                o.Position = car.Position + rot * Vector3.forward * (o.CarSpeed * dt);
                MoveCar(room, o.CarIndex, o.Position, rot);
                o.PendingUpdate = Events.CarEntry(o, o.Position, rot, o.CarInput, 0);
            }
        }

        // A player as the server holds him: his look (RotX, RotY), worn gear, weapons (the three slots, the held one)
        // and the firing modes of the PlayerFire requests he sent.
        private static string Describe(ServerPlayer o)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} look ({1:F1}, {2:F1}) gear {3} weapons {4} holding {5} fired {6}",
                o, o.RotX, o.RotY, o.Gear.Length == 0 ? "none" : string.Join(",", o.Gear), string.Join(",", o.Equip.Take(3)), o.Weapon == int.MaxValue ? "nothing" : o.Weapon.ToString(),
                o.Fired.Count == 0 ? "nothing" : string.Join(",", o.Fired));
        }

        private static string Describe(ServerCar c)
        {
            return string.Format(CultureInfo.InvariantCulture, "car {0} type {1} at ({2:F1}, {3:F1}, {4:F1}) velocity ({5:F1}, {6:F1}, {7:F1}) seats {8} parts {9}",
                c.CarIndex, c.CarType, c.Position.x, c.Position.y, c.Position.z, c.Velocity.x, c.Velocity.y, c.Velocity.z,
                string.Join(",", c.Occupants.Select(i => i == byte.MaxValue ? "-" : i.ToString())),
                c.Parts.Count == 0 ? "none" : string.Join(", ", c.Parts.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} '{1}' {2:F0}",
                    p.Key, p.Key < c.PartNames.Length ? c.PartNames[p.Key] : "Part" + p.Key, p.Value))));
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
                    if (a.Length > 2)
                    {
                        PlaneStart.y = PlaneEnd.y = Float(a[2]);
                    }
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
                    return "state waiting|countdown SECS|flying [HEIGHT]|started|ended [GROUP]|opendoors";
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
                // His place first, so the body a client makes for him stands there (the chunk entry carries none).
                ServerCar car = CarOf(room, who);
                if (car == null)
                {
                    SendPlace(room, who);
                }
                ToAll(room, Ev.CHUNK_ENTERED, Events.ChunkEntered(who, car), who);
                Send(who, Ev.CHUNK_DOOR_ENTRY, Events.ChunkDoorEntry(who.Index, others, room.Loot, room.Cars));
            }
            else
            {
                ToAll(room, Ev.CHUNK_LEFT, Events.ChunkLeft(who.Index, others), who);
                Send(who, Ev.CHUNK_DOOR_EXIT, Events.ChunkDoorExit(who.Index, others, room.Loot, room.Cars));
            }
            return "chunk " + (enter ? "enter " : "leave ") + who.Index + ": " + others.Count + " players, " + room.Loot.Count + " loot";
        }

        private void SendPlace(ServerRoom room, ServerPlayer o)
        {
            ToAll(room, Ev.PLAYER_UPDATE, Events.PlayerUpdate(new List<byte[]> { Events.OnFootEntry(o) }, new List<byte[]>()), o);
        }

        // A player takes a loot item: everyone sees who took it (PICKUP_WEAPON), the others take it off their map (SERVER_LOOT_REMOVE).
        private bool PickUpLoot(ServerRoom room, ServerPlayer p, int netId, byte slot)
        {
            ServerLoot loot = room.Loot.Find(l => l.NetId == netId);
            if (loot == null)
            {
                return false;
            }
            room.Loot.Remove(loot);
            ToAll(room, Ev.PICKUP_WEAPON, Events.PickupWeapon(p.Index, loot, slot));
            ToAll(room, Ev.SERVER_LOOT_REMOVE, Events.LootRemove(netId), p);
            return true;
        }

        // A player's three weapons, the held slot flags (1, 2, 4; 8 the throwable) and attachments (barrel, other per weapon): the others see CHANGE_WEAPON.
        private void ChangeWeapon(ServerRoom room, ServerPlayer p, byte slots, int w1, int w2, int w3, int[] attachments)
        {
            p.Equip = new[] { w1, w2, w3, slots };
            p.Attachments = attachments;
            p.Weapon = slots == 1 ? w1 : slots == 2 ? w2 : slots == 4 ? w3 : int.MaxValue;
            ToAll(room, Ev.CHANGE_WEAPON, Events.ChangeWeapon(p), p);
        }

        // Movement flag bits (PROTOCOL PlayerUpdate): a number or names joined by commas.
        private static byte MoveFlags(string flags)
        {
            byte value;
            if (byte.TryParse(flags, out value))
            {
                return value;
            }
            string[] names = { "fwd", "back", "strafe", "sprint", "crouch", "prone", "gangsta", "jump" };
            foreach (string name in flags.ToLowerInvariant().Split(','))
            {
                int bit = Array.IndexOf(names, name);
                if (bit < 0 && name != "none")
                {
                    throw new FormatException("unknown flag " + name);
                }
                value |= (byte)(bit < 0 ? 0 : 1 << bit);
            }
            return value;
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
