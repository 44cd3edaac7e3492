// Stand-in for Steamworks.NET (Steamworks): the local Steam state (user, friends, lobbies) and the driver calls tests use for other users.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamStandIn
    {
        public class Friend
        {
            public CSteamID Id;
            public string Name;
            public uint AppId;
            public CSteamID Lobby;
        }

        public class ChatEntry
        {
            public CSteamID User;
            public byte[] Data;
        }

        public class Lobby
        {
            public CSteamID Id;
            public CSteamID Owner;
            public ELobbyType Type;
            public int MaxMembers;
            public bool Joinable = true;
            public List<CSteamID> Members = new List<CSteamID>();
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<ulong, Dictionary<string, string>> MemberData = new Dictionary<ulong, Dictionary<string, string>>();
            public List<ChatEntry> Chat = new List<ChatEntry>();
        }

        public static readonly CSteamID LocalUser = CSteamID.Make(1000, 1, 1);
        public static bool Initialized;
        public static string PersonaName = "Player";
        public static readonly List<Friend> Friends = new List<Friend>();
        public static readonly Dictionary<ulong, Lobby> Lobbies = new Dictionary<ulong, Lobby>();
        public static readonly List<KeyValuePair<CSteamID, CSteamID>> Invites = new List<KeyValuePair<CSteamID, CSteamID>>();
        public static readonly List<uint> CancelledTickets = new List<uint>();
        internal static readonly Random Rng = new Random();
        internal static uint NextTicket = 1;
        private static uint s_NextAccount = 1001;
        private static uint s_NextLobby = 1;

        // Steamworks.NET throws this when called before SteamAPI.Init succeeded.
        internal static void Check()
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }

        internal static void LoadSettings()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_USER_NAME");
            PersonaName = string.IsNullOrEmpty(name) ? "Player" : name;
            string friends = Environment.GetEnvironmentVariable("STEAM_FRIENDS");
            if (string.IsNullOrEmpty(friends))
            {
                return;
            }
            foreach (string entry in friends.Split(','))
            {
                string[] parts = entry.Trim().Split(':');
                uint appId = 0;
                if (parts[0].Length > 0 && !Friends.Exists(f => f.Name == parts[0]) && (parts.Length < 2 || uint.TryParse(parts[1], out appId)))
                {
                    AddFriend(parts[0], appId);
                }
            }
        }

        public static void Reset()
        {
            SteamDispatcher.Clear();
            Friends.Clear();
            Lobbies.Clear();
            Invites.Clear();
            CancelledTickets.Clear();
            Initialized = false;
        }

        public static CSteamID AddFriend(string name, uint playingAppId = 0)
        {
            Friend friend = new Friend();
            friend.Id = CSteamID.Make(s_NextAccount++, 1, 1);
            friend.Name = name;
            friend.AppId = playingAppId;
            Friends.Add(friend);
            return friend.Id;
        }

        internal static Friend FindFriend(CSteamID id)
        {
            return Friends.Find(f => f.Id == id);
        }

        internal static Lobby NewLobby(CSteamID owner, ELobbyType type, int maxMembers)
        {
            Lobby lobby = new Lobby();
            lobby.Id = CSteamID.Make(s_NextLobby++, 8, 0x60000);
            lobby.Owner = owner;
            lobby.Type = type;
            lobby.MaxMembers = Math.Max(1, maxMembers);
            lobby.Members.Add(owner);
            Lobbies[lobby.Id.m_SteamID] = lobby;
            return lobby;
        }

        // The lobby, if the local user is in it (Steam answers member queries only to members).
        internal static Lobby Joined(CSteamID id)
        {
            Lobby lobby;
            if (Lobbies.TryGetValue(id.m_SteamID, out lobby) && lobby.Members.Contains(LocalUser))
            {
                return lobby;
            }
            return null;
        }

        internal static void SetData(Lobby lobby, Dictionary<string, string> data, CSteamID changed, string key, string value)
        {
            string old;
            if (data.TryGetValue(key, out old) && old == value)
            {
                return;
            }
            data[key] = value;
            if (lobby.Members.Contains(LocalUser))
            {
                LobbyDataUpdate_t update = new LobbyDataUpdate_t();
                update.m_ulSteamIDLobby = lobby.Id.m_SteamID;
                update.m_ulSteamIDMember = changed.m_SteamID;
                update.m_bSuccess = 1;
                SteamDispatcher.Post(update);
            }
        }

        private static void ChatUpdate(Lobby lobby, CSteamID user, EChatMemberStateChange change)
        {
            if (user == LocalUser || !lobby.Members.Contains(LocalUser))
            {
                return;
            }
            LobbyChatUpdate_t update = new LobbyChatUpdate_t();
            update.m_ulSteamIDLobby = lobby.Id.m_SteamID;
            update.m_ulSteamIDUserChanged = user.m_SteamID;
            update.m_ulSteamIDMakingChange = user.m_SteamID;
            update.m_rgfChatMemberStateChange = (uint)change;
            SteamDispatcher.Post(update);
        }

        public static void RemoteLeave(CSteamID lobbyId, CSteamID user)
        {
            Lobby lobby;
            if (!Lobbies.TryGetValue(lobbyId.m_SteamID, out lobby) || !lobby.Members.Remove(user))
            {
                return;
            }
            lobby.MemberData.Remove(user.m_SteamID);
            if (lobby.Members.Count == 0)
            {
                Lobbies.Remove(lobbyId.m_SteamID);
                return;
            }
            if (lobby.Owner == user)
            {
                lobby.Owner = lobby.Members[0];
            }
            ChatUpdate(lobby, user, EChatMemberStateChange.k_EChatMemberStateChangeLeft);
        }

        // Another user (a friend) makes a lobby of their own.
        public static CSteamID RemoteCreateLobby(CSteamID friend, int maxMembers = 4)
        {
            Lobby lobby = NewLobby(friend, ELobbyType.k_ELobbyTypePrivate, maxMembers);
            Friend f = FindFriend(friend);
            if (f != null)
            {
                f.Lobby = lobby.Id;
            }
            return lobby.Id;
        }

        public static bool RemoteJoin(CSteamID lobbyId, CSteamID user)
        {
            Lobby lobby;
            if (!Lobbies.TryGetValue(lobbyId.m_SteamID, out lobby) || lobby.Members.Contains(user) || lobby.Members.Count >= lobby.MaxMembers)
            {
                return false;
            }
            lobby.Members.Add(user);
            ChatUpdate(lobby, user, EChatMemberStateChange.k_EChatMemberStateChangeEntered);
            return true;
        }

        public static void RemoteSetMemberData(CSteamID lobbyId, CSteamID user, string key, string value)
        {
            Lobby lobby;
            if (!Lobbies.TryGetValue(lobbyId.m_SteamID, out lobby) || !lobby.Members.Contains(user))
            {
                return;
            }
            Dictionary<string, string> data;
            if (!lobby.MemberData.TryGetValue(user.m_SteamID, out data))
            {
                data = new Dictionary<string, string>();
                lobby.MemberData[user.m_SteamID] = data;
            }
            SetData(lobby, data, user, key, value);
        }

        // A chat message goes to every member, the sender included.
        public static bool RemoteSendChat(CSteamID lobbyId, CSteamID user, byte[] data, int length)
        {
            Lobby lobby;
            if (!Lobbies.TryGetValue(lobbyId.m_SteamID, out lobby) || !lobby.Members.Contains(user) || length < 0 || length > 4096)
            {
                return false;
            }
            ChatEntry entry = new ChatEntry();
            entry.User = user;
            entry.Data = new byte[Math.Min(length, data.Length)];
            Array.Copy(data, entry.Data, entry.Data.Length);
            lobby.Chat.Add(entry);
            if (lobby.Members.Contains(LocalUser))
            {
                LobbyChatMsg_t msg = new LobbyChatMsg_t();
                msg.m_ulSteamIDLobby = lobbyId.m_SteamID;
                msg.m_ulSteamIDUser = user.m_SteamID;
                msg.m_eChatEntryType = (byte)EChatEntryType.k_EChatEntryTypeChatMsg;
                msg.m_iChatID = (uint)(lobby.Chat.Count - 1);
                SteamDispatcher.Post(msg);
            }
            return true;
        }

        // A friend invites the local user to their lobby (LobbyInvite_t carries the game's app id).
        public static void RemoteInvite(CSteamID friend, CSteamID lobbyId, uint gameAppId)
        {
            LobbyInvite_t invite = new LobbyInvite_t();
            invite.m_ulSteamIDUser = friend.m_SteamID;
            invite.m_ulSteamIDLobby = lobbyId.m_SteamID;
            invite.m_ulGameID = gameAppId;
            SteamDispatcher.Post(invite);
        }

        // The user accepted a join through the Steam overlay.
        public static void RemoteJoinRequest(CSteamID friend, CSteamID lobbyId)
        {
            GameLobbyJoinRequested_t request = new GameLobbyJoinRequested_t();
            request.m_steamIDLobby = lobbyId;
            request.m_steamIDFriend = friend;
            SteamDispatcher.Post(request);
        }
    }
}
