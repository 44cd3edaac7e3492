// Stand-in for Steamworks.NET (Steamworks): SteamAPI, SteamUser, SteamFriends, SteamApps and SteamMatchmaking for one local user.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        // Settings: STEAM_NOT_RUNNING=1 (Init fails), STEAM_USER_NAME (persona name, default
        // "Player"), STEAM_FRIENDS ("Name[:appid],..."), STEAM_VAC_BANNED=1.
        public static bool Init()
        {
            SteamStandIn.Initialized = Environment.GetEnvironmentVariable("STEAM_NOT_RUNNING") != "1";
            if (SteamStandIn.Initialized)
            {
                SteamStandIn.LoadSettings();
            }
            return SteamStandIn.Initialized;
        }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        public static bool IsSteamRunning()
        {
            return Environment.GetEnvironmentVariable("STEAM_NOT_RUNNING") != "1";
        }

        public static void RunCallbacks()
        {
            SteamDispatcher.Run();
        }

        public static void Shutdown()
        {
            SteamStandIn.Initialized = false;
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            SteamStandIn.Check();
            return SteamStandIn.LocalUser;
        }

        // A ticket is random bytes; the response callback follows on the next RunCallbacks.
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            SteamStandIn.Check();
            int size = Math.Min(Math.Min(cbMaxTicket, pTicket.Length), 240);
            byte[] bytes = new byte[size];
            SteamStandIn.Rng.NextBytes(bytes);
            Array.Copy(bytes, pTicket, size);
            pcbTicket = (uint)size;
            HAuthTicket handle = new HAuthTicket(SteamStandIn.NextTicket++);
            GetAuthSessionTicketResponse_t response = new GetAuthSessionTicketResponse_t();
            response.m_hAuthTicket = handle;
            response.m_eResult = EResult.k_EResultOK;
            SteamDispatcher.Post(response);
            return handle;
        }

        public static void CancelAuthTicket(HAuthTicket hAuthTicket)
        {
            SteamStandIn.Check();
            SteamStandIn.CancelledTickets.Add(hAuthTicket.m_HAuthTicket);
        }
    }

    public static class SteamApps
    {
        public static bool BIsVACBanned()
        {
            SteamStandIn.Check();
            return Environment.GetEnvironmentVariable("STEAM_VAC_BANNED") == "1";
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            SteamStandIn.Check();
            return SteamStandIn.PersonaName;
        }

        public static int GetFriendCount(EFriendFlags iFriendFlags)
        {
            SteamStandIn.Check();
            return (iFriendFlags & (EFriendFlags.k_EFriendFlagImmediate)) != 0 ? SteamStandIn.Friends.Count : 0;
        }

        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
        {
            SteamStandIn.Check();
            if (iFriend < 0 || iFriend >= GetFriendCount(iFriendFlags))
            {
                return CSteamID.Nil;
            }
            return SteamStandIn.Friends[iFriend].Id;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            SteamStandIn.Check();
            if (steamIDFriend == SteamStandIn.LocalUser)
            {
                return SteamStandIn.PersonaName;
            }
            SteamStandIn.Friend friend = SteamStandIn.FindFriend(steamIDFriend);
            return friend != null ? friend.Name : "[unknown]";
        }

        public static bool GetFriendGamePlayed(CSteamID steamIDFriend, out FriendGameInfo_t pFriendGameInfo)
        {
            SteamStandIn.Check();
            pFriendGameInfo = new FriendGameInfo_t();
            SteamStandIn.Friend friend = SteamStandIn.FindFriend(steamIDFriend);
            if (friend == null || friend.AppId == 0)
            {
                return false;
            }
            pFriendGameInfo.m_gameID = new CGameID(new AppId_t(friend.AppId));
            pFriendGameInfo.m_steamIDLobby = friend.Lobby;
            return true;
        }
    }

    public static class SteamMatchmaking
    {
        public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.NewLobby(SteamStandIn.LocalUser, eLobbyType, cMaxMembers);
            LobbyCreated_t created = new LobbyCreated_t();
            created.m_eResult = EResult.k_EResultOK;
            created.m_ulSteamIDLobby = lobby.Id.m_SteamID;
            SteamAPICall_t call = SteamDispatcher.Post(created, true);
            SteamDispatcher.Post(Enter(lobby.Id, EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess));
            return call;
        }

        public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby;
            EChatRoomEnterResponse response = EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
            if (!SteamStandIn.Lobbies.TryGetValue(steamIDLobby.m_SteamID, out lobby))
            {
                response = EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
            }
            else if (!lobby.Members.Contains(SteamStandIn.LocalUser))
            {
                if (!lobby.Joinable)
                {
                    response = EChatRoomEnterResponse.k_EChatRoomEnterResponseNotAllowed;
                }
                else if (lobby.Members.Count >= lobby.MaxMembers)
                {
                    response = EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
                }
                else
                {
                    lobby.Members.Add(SteamStandIn.LocalUser);
                }
            }
            return SteamDispatcher.Post(Enter(steamIDLobby, response), true);
        }

        private static LobbyEnter_t Enter(CSteamID lobby, EChatRoomEnterResponse response)
        {
            LobbyEnter_t enter = new LobbyEnter_t();
            enter.m_ulSteamIDLobby = lobby.m_SteamID;
            enter.m_EChatRoomEnterResponse = (uint)response;
            return enter;
        }

        public static void LeaveLobby(CSteamID steamIDLobby)
        {
            SteamStandIn.Check();
            SteamStandIn.RemoteLeave(steamIDLobby, SteamStandIn.LocalUser);
        }

        public static int GetNumLobbyMembers(CSteamID steamIDLobby)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            return lobby != null ? lobby.Members.Count : 0;
        }

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            if (lobby == null || iMember < 0 || iMember >= lobby.Members.Count)
            {
                return CSteamID.Nil;
            }
            return lobby.Members[iMember];
        }

        public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            return lobby != null ? lobby.Owner : CSteamID.Nil;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby;
            string value;
            if (SteamStandIn.Lobbies.TryGetValue(steamIDLobby.m_SteamID, out lobby) && lobby.Data.TryGetValue(pchKey, out value))
            {
                return value;
            }
            return "";
        }

        // Only the owner may set lobby data; members get LobbyDataUpdate_t when a value changes.
        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            if (lobby == null || lobby.Owner != SteamStandIn.LocalUser)
            {
                return false;
            }
            SteamStandIn.SetData(lobby, lobby.Data, steamIDLobby, pchKey, pchValue);
            return true;
        }

        public static string GetLobbyMemberData(CSteamID steamIDLobby, CSteamID steamIDUser, string pchKey)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            Dictionary<string, string> data;
            string value;
            if (lobby != null && lobby.MemberData.TryGetValue(steamIDUser.m_SteamID, out data) && data.TryGetValue(pchKey, out value))
            {
                return value;
            }
            return "";
        }

        public static void SetLobbyMemberData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            SteamStandIn.Check();
            SteamStandIn.RemoteSetMemberData(steamIDLobby, SteamStandIn.LocalUser, pchKey, pchValue);
        }

        public static bool SetLobbyJoinable(CSteamID steamIDLobby, bool bLobbyJoinable)
        {
            SteamStandIn.Check();
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            if (lobby == null || lobby.Owner != SteamStandIn.LocalUser)
            {
                return false;
            }
            lobby.Joinable = bLobbyJoinable;
            return true;
        }

        public static bool SendLobbyChatMsg(CSteamID steamIDLobby, byte[] pvMsgBody, int cubMsgBody)
        {
            SteamStandIn.Check();
            return SteamStandIn.RemoteSendChat(steamIDLobby, SteamStandIn.LocalUser, pvMsgBody, cubMsgBody);
        }

        public static int GetLobbyChatEntry(CSteamID steamIDLobby, int iChatID, out CSteamID pSteamIDUser, byte[] pvData, int cubData, out EChatEntryType peChatEntryType)
        {
            SteamStandIn.Check();
            pSteamIDUser = CSteamID.Nil;
            peChatEntryType = EChatEntryType.k_EChatEntryTypeInvalid;
            SteamStandIn.Lobby lobby = SteamStandIn.Joined(steamIDLobby);
            if (lobby == null || iChatID < 0 || iChatID >= lobby.Chat.Count)
            {
                return 0;
            }
            SteamStandIn.ChatEntry entry = lobby.Chat[iChatID];
            pSteamIDUser = entry.User;
            peChatEntryType = EChatEntryType.k_EChatEntryTypeChatMsg;
            int size = Math.Min(Math.Min(cubData, pvData.Length), entry.Data.Length);
            Array.Copy(entry.Data, pvData, size);
            return size;
        }

        public static bool InviteUserToLobby(CSteamID steamIDLobby, CSteamID steamIDInvitee)
        {
            SteamStandIn.Check();
            if (SteamStandIn.Joined(steamIDLobby) == null || !steamIDInvitee.IsValid())
            {
                return false;
            }
            SteamStandIn.Invites.Add(new KeyValuePair<CSteamID, CSteamID>(steamIDLobby, steamIDInvitee));
            return true;
        }
    }
}
