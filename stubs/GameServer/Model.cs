// Stand-in for the game's server: what the server holds (rooms, players, loot, cars) and the byte writer/reader helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExitGames.Client.Photon.StandIn;
using UnityEngine;

namespace GameServer
{
    // One client link: which user it is, which room it is in and (after op 212) which player it plays.
    public class Session
    {
        public StandInConnection Connection;
        public string UserId, NickName;
        public bool InLobby;
        public ServerRoom Room;
        public int ActorNr;
        public ServerPlayer Player;
        public float LastSent;
    }

    public class ServerPlayer
    {
        public byte Index, Group;
        public string Name, UserId;
        public Session Session;            // null for a fake player made by the admin
        public ulong LobbyId;
        public int[] Gear = new int[0];
        public float Health = 100f;
        public bool Down, Dead;
        public byte KilledBy = byte.MaxValue;
        public Vector3 Position;
        public float RotX, RotY;
        public bool Ads;
        public Vector3 MoveDir;
        public byte MoveFlags;
        public int Weapon = int.MaxValue;
        public int[] Equip = { -1, -1, -1, 0 };
        public int[] Attachments = new int[0];
        public readonly List<FiringMode> Fired = new List<FiringMode>();  // the modes of its PlayerFire requests
        public byte State;
        public bool Dropped, Skydiving;
        public int CarIndex = -1;
        public Vector3 CarInput;           // a fake driver's steering (x) and throttle (z)
        public float CarSpeed;             // a fake driver's speed along its car's heading
        public bool Inited;                // sent RequestInit and got its world state
        public ulong CacheState;
        public byte[] PendingUpdate;       // this tick's PLAYER_UPDATE entry

        public bool IsFake => Session == null;

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0} '{1}' group {2} at ({3:F1}, {4:F1}, {5:F1}) health {6:F0}{7}{8}{9}",
                Index, Name, Group, Position.x, Position.y, Position.z, Health, Down ? " down" : "", Dead ? " dead" : "", IsFake ? " fake" : "");
        }
    }

    public class ServerLoot
    {
        public int NetId, Type, Quantity;
        public Vector3 Position;
    }

    public class ServerCar
    {
        public int CarType, CarIndex;
        public int[] SeatNetIndices;
        public byte[] Occupants;           // per seat slot, 255 = empty
        public float Health = 100f;
        public Vector3 Position;
        public Quaternion Rotation = Quaternion.identity;
        public Vector3 Velocity;           // from its last two places
        public float MovedAt;
        public Dictionary<byte, float> Parts = new Dictionary<byte, float>();
        public string[] PartNames = new string[0];  // the car's damage parts by index (the names of its Damagables)
    }

    public class ServerRoom
    {
        public string Name;
        public byte MatchMode, GameMode, Map;
        public bool IsOpen = true;
        public readonly List<Session> Sessions = new List<Session>();
        public readonly List<ServerPlayer> Players = new List<ServerPlayer>();
        public readonly List<ServerLoot> Loot = new List<ServerLoot>();
        public readonly List<ServerCar> Cars = new List<ServerCar>();
        public readonly List<byte[]> PendingTempCars = new List<byte[]>();
        public readonly Dictionary<ulong, byte> LobbyGroups = new Dictionary<ulong, byte>();
        public int NextActorNr = 1;
        public int NextPlayerIndex, NextGroup;
        public int NextNetId = 1;

        public GameState State = GameState.WaitingForPlayers;
        public float CountdownEnd;
        public byte Winner = byte.MaxValue;
        public float PlaneProgress;
        public float TimeOfDay = 0.5f;
        public float TimeBeforeFirstRing = 60f;
        public float RingBaseTime = 30f;
        public float[] RingSizes = { 800f, 300f };
        public float[] RingSpeeds = { 10f, 6f };
        public int Lives = 1;
        public readonly Dictionary<byte, int> Deaths = new Dictionary<byte, int>();
        public ushort KillsToWin = 10;

        public ServerPlayer Find(int index) => Players.Find(p => p.Index == index);

        public int PlayerCount => Sessions.Count + Players.FindAll(p => p.IsFake).Count;
    }

    // BinaryWriter over a growing buffer, with the vector layouts of the wire format.
    public sealed class Packet
    {
        private readonly MemoryStream m_Stream = new MemoryStream();
        public readonly BinaryWriter W;

        public Packet()
        {
            W = new BinaryWriter(m_Stream, Encoding.UTF8);
        }

        public Packet B(byte v) { W.Write(v); return this; }
        public Packet Bool(bool v) { W.Write(v); return this; }
        public Packet I(int v) { W.Write(v); return this; }
        public Packet U16(ushort v) { W.Write(v); return this; }
        public Packet U64(ulong v) { W.Write(v); return this; }
        public Packet F(float v) { W.Write(v); return this; }
        public Packet S(string v) { W.Write(v ?? string.Empty); return this; }
        public Packet V3(Vector3 v) { W.Write(v.x); W.Write(v.y); W.Write(v.z); return this; }
        public Packet Q(Quaternion q) { W.Write(q.x); W.Write(q.y); W.Write(q.z); W.Write(q.w); return this; }
        public Packet Raw(byte[] v) { W.Write(v); return this; }

        public Packet Ints(int[] values)
        {
            W.Write(values.Length);
            foreach (int v in values)
            {
                W.Write(v);
            }
            return this;
        }

        public byte[] ToArray()
        {
            W.Flush();
            return m_Stream.ToArray();
        }
    }

    public static class ReaderExtensions
    {
        public static Vector3 ReadV3(this BinaryReader r) => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());

        public static Quaternion ReadQ(this BinaryReader r) => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());

        public static int[] ReadInts(this BinaryReader r)
        {
            int n = r.ReadInt32();
            if (n < 0 || n > (r.BaseStream.Length - r.BaseStream.Position) / 4)
            {
                throw new EndOfStreamException("bad count " + n);
            }
            int[] values = new int[n];
            for (int i = 0; i < n; i++)
            {
                values[i] = r.ReadInt32();
            }
            return values;
        }
    }
}
