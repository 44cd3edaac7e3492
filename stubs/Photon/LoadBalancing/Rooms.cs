// Stand-in for the Photon LoadBalancing API (ExitGames.Client.Photon.LoadBalancing): rooms, room options, lobbies, auth values.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class AuthenticationValues
    {
        public string UserId { get; set; }
        public string Token { get; set; }
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
        public string Name = string.Empty;
        public LobbyType Type;

        public bool IsDefault
        {
            get
            {
                return string.IsNullOrEmpty(Name) && Type == LobbyType.Default;
            }
        }
    }

    public class TypedLobbyInfo : TypedLobby
    {
        public int PlayerCount;
        public int RoomCount;
    }

    public class RoomOptions
    {
        public bool IsVisible = true;
        public bool IsOpen = true;
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];

        // The game properties a create operation carries: well-known byte keys plus the string-keyed custom ones.
        internal Hashtable ToGameProperties()
        {
            Hashtable properties = new Hashtable();
            properties[GamePropertyKey.IsOpen] = IsOpen;
            properties[GamePropertyKey.IsVisible] = IsVisible;
            properties[GamePropertyKey.PropsListedInLobby] = CustomRoomPropertiesForLobby ?? new string[0];
            if (MaxPlayers > 0)
            {
                properties[GamePropertyKey.MaxPlayers] = MaxPlayers;
            }
            RoomInfo.MergeStringKeys(properties, CustomRoomProperties);
            return properties;
        }
    }

    public class RoomInfo
    {
        public bool removedFromList;
        private readonly Hashtable m_CustomProperties = new Hashtable();

        public RoomInfo(string roomName, Hashtable roomProperties)
        {
            Name = roomName;
            IsOpen = true;
            IsVisible = true;
            CacheProperties(roomProperties);
        }

        public string Name { get; internal set; }
        public Hashtable CustomProperties
        {
            get
            {
                return m_CustomProperties;
            }
        }
        public bool IsOpen { get; protected set; }
        public bool IsVisible { get; protected set; }
        public byte MaxPlayers { get; protected set; }
        protected int m_PlayerCount;

        public virtual int PlayerCount
        {
            get
            {
                return m_PlayerCount;
            }
        }

        // Well-known byte keys set the fields; string keys are custom properties (a null value removes one).
        protected internal void CacheProperties(Hashtable properties)
        {
            if (properties == null)
            {
                return;
            }
            if (properties.ContainsKey(GamePropertyKey.Removed))
            {
                removedFromList = (bool)properties[GamePropertyKey.Removed];
                if (removedFromList)
                {
                    return;
                }
            }
            if (properties.ContainsKey(GamePropertyKey.MaxPlayers))
            {
                MaxPlayers = Convert.ToByte(properties[GamePropertyKey.MaxPlayers]);
            }
            if (properties.ContainsKey(GamePropertyKey.IsOpen))
            {
                IsOpen = (bool)properties[GamePropertyKey.IsOpen];
            }
            if (properties.ContainsKey(GamePropertyKey.IsVisible))
            {
                IsVisible = (bool)properties[GamePropertyKey.IsVisible];
            }
            if (properties.ContainsKey(GamePropertyKey.PlayerCount))
            {
                m_PlayerCount = Convert.ToInt32(properties[GamePropertyKey.PlayerCount]);
            }
            foreach (KeyValuePair<object, object> pair in properties)
            {
                if (pair.Key is string)
                {
                    if (pair.Value == null)
                    {
                        m_CustomProperties.Remove(pair.Key);
                    }
                    else
                    {
                        m_CustomProperties[pair.Key] = pair.Value;
                    }
                }
            }
        }

        internal static void MergeStringKeys(Hashtable target, Hashtable source)
        {
            if (source == null)
            {
                return;
            }
            foreach (KeyValuePair<object, object> pair in source)
            {
                if (pair.Key is string)
                {
                    target[pair.Key] = pair.Value;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Room: '{0}' {1},{2} {4}/{3} players.", Name, IsVisible ? "visible" : "hidden",
                IsOpen ? "open" : "closed", MaxPlayers, PlayerCount);
        }

        public string ToStringFull()
        {
            return ToString() + "\ncustomProps: " + SupportClass.DictionaryToString(m_CustomProperties);
        }
    }

    // The room the client is in: the actors it knows of make up the player count once it has joined.
    public class Room : RoomInfo
    {
        private readonly SortedSet<int> m_Actors = new SortedSet<int>();

        internal Room(string roomName, RoomOptions options) : base(roomName, null)
        {
            if (options != null)
            {
                CacheProperties(options.ToGameProperties());
            }
        }

        public int LocalActorNr { get; internal set; }

        public override int PlayerCount
        {
            get
            {
                return m_Actors.Count > 0 ? m_Actors.Count : m_PlayerCount;
            }
        }

        internal void SetActors(int[] actors)
        {
            m_Actors.Clear();
            m_Actors.UnionWith(actors);
        }

        internal void AddActor(int actorNr)
        {
            m_Actors.Add(actorNr);
        }

        internal void RemoveActor(int actorNr)
        {
            m_Actors.Remove(actorNr);
        }
    }
}
