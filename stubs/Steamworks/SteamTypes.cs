// Stand-in for Steamworks.NET (Steamworks): ids, handles, callback structs and enums (Steam's public values).
using System;

namespace Steamworks
{
    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();
        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        // Steam's layout: universe (8 bits) | account type (4) | instance (20) | account id (32).
        internal static CSteamID Make(uint accountId, uint accountType, uint instance)
        {
            return new CSteamID((1UL << 56) | ((ulong)accountType << 52) | ((ulong)instance << 32) | accountId);
        }

        private uint Universe { get { return (uint)(m_SteamID >> 56); } }
        private uint AccountType { get { return (uint)(m_SteamID >> 52) & 0xF; } }
        private uint Instance { get { return (uint)(m_SteamID >> 32) & 0xFFFFF; } }
        private uint AccountId { get { return (uint)m_SteamID; } }

        public bool IsValid()
        {
            uint type = AccountType;
            if (type == 0 || type > 10 || Universe == 0 || Universe > 4)
            {
                return false;
            }
            if (type == 1)
            {
                return AccountId != 0 && Instance <= 4;
            }
            if (type == 7)
            {
                return AccountId != 0 && Instance == 0;
            }
            return type != 3 || AccountId != 0;
        }

        public bool IsLobby()
        {
            return AccountType == 8 && (Instance & 0x40000) != 0;
        }

        public static explicit operator CSteamID(ulong value)
        {
            return new CSteamID(value);
        }

        public static bool operator ==(CSteamID a, CSteamID b)
        {
            return a.m_SteamID == b.m_SteamID;
        }

        public static bool operator !=(CSteamID a, CSteamID b)
        {
            return a.m_SteamID != b.m_SteamID;
        }

        public bool Equals(CSteamID other)
        {
            return m_SteamID == other.m_SteamID;
        }

        public override bool Equals(object obj)
        {
            return obj is CSteamID && Equals((CSteamID)obj);
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static bool operator ==(AppId_t a, AppId_t b)
        {
            return a.m_AppId == b.m_AppId;
        }

        public static bool operator !=(AppId_t a, AppId_t b)
        {
            return a.m_AppId != b.m_AppId;
        }

        public bool Equals(AppId_t other)
        {
            return m_AppId == other.m_AppId;
        }

        public override bool Equals(object obj)
        {
            return obj is AppId_t && Equals((AppId_t)obj);
        }

        public override int GetHashCode()
        {
            return m_AppId.GetHashCode();
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public AppId_t AppID()
        {
            return new AppId_t((uint)(m_GameID & 0xFFFFFF));
        }
    }

    public struct FriendGameInfo_t
    {
        public CGameID m_gameID;
        public CSteamID m_steamIDLobby;
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket();
        public uint m_HAuthTicket;

        public HAuthTicket(uint value)
        {
            m_HAuthTicket = value;
        }
    }

    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t();
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
        public uint m_rgfChatPermissions;
        public bool m_bLocked;
        public uint m_EChatRoomEnterResponse;
    }

    public struct LobbyDataUpdate_t
    {
        public ulong m_ulSteamIDLobby;
        public ulong m_ulSteamIDMember;
        public byte m_bSuccess;
    }

    public struct LobbyChatUpdate_t
    {
        public ulong m_ulSteamIDLobby;
        public ulong m_ulSteamIDUserChanged;
        public ulong m_ulSteamIDMakingChange;
        public uint m_rgfChatMemberStateChange;
    }

    public struct LobbyChatMsg_t
    {
        public ulong m_ulSteamIDLobby;
        public ulong m_ulSteamIDUser;
        public byte m_eChatEntryType;
        public uint m_iChatID;
    }

    public struct LobbyInvite_t
    {
        public ulong m_ulSteamIDUser;
        public ulong m_ulSteamIDLobby;
        public ulong m_ulGameID;
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
        public CSteamID m_steamIDFriend;
    }

    public struct GetAuthSessionTicketResponse_t
    {
        public HAuthTicket m_hAuthTicket;
        public EResult m_eResult;
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultNoConnection = 3,
    }

    public enum EChatEntryType
    {
        k_EChatEntryTypeInvalid = 0,
        k_EChatEntryTypeChatMsg = 1,
        k_EChatEntryTypeTyping = 2,
        k_EChatEntryTypeInviteGame = 3,
        k_EChatEntryTypeEmote = 4,
        k_EChatEntryTypeLeftConversation = 6,
        k_EChatEntryTypeEntered = 7,
        k_EChatEntryTypeWasKicked = 8,
        k_EChatEntryTypeWasBanned = 9,
        k_EChatEntryTypeDisconnected = 10,
        k_EChatEntryTypeHistoricalChat = 11,
        k_EChatEntryTypeLinkBlocked = 14,
    }

    [Flags]
    public enum EChatMemberStateChange
    {
        k_EChatMemberStateChangeEntered = 0x0001,
        k_EChatMemberStateChangeLeft = 0x0002,
        k_EChatMemberStateChangeDisconnected = 0x0004,
        k_EChatMemberStateChangeKicked = 0x0008,
        k_EChatMemberStateChangeBanned = 0x0010,
    }

    public enum EChatRoomEnterResponse
    {
        k_EChatRoomEnterResponseSuccess = 1,
        k_EChatRoomEnterResponseDoesntExist = 2,
        k_EChatRoomEnterResponseNotAllowed = 3,
        k_EChatRoomEnterResponseFull = 4,
        k_EChatRoomEnterResponseError = 5,
        k_EChatRoomEnterResponseBanned = 6,
        k_EChatRoomEnterResponseLimited = 7,
    }

    public enum ELobbyType
    {
        k_ELobbyTypePrivate = 0,
        k_ELobbyTypeFriendsOnly = 1,
        k_ELobbyTypePublic = 2,
        k_ELobbyTypeInvisible = 3,
    }

    [Flags]
    public enum EFriendFlags
    {
        k_EFriendFlagNone = 0x00,
        k_EFriendFlagBlocked = 0x01,
        k_EFriendFlagFriendshipRequested = 0x02,
        k_EFriendFlagImmediate = 0x04,
        k_EFriendFlagClanMember = 0x08,
        k_EFriendFlagOnGameServer = 0x10,
        k_EFriendFlagRequestingFriendship = 0x80,
        k_EFriendFlagRequestingInfo = 0x100,
        k_EFriendFlagIgnored = 0x200,
        k_EFriendFlagIgnoredFriend = 0x400,
        k_EFriendFlagChatMember = 0x1000,
        k_EFriendFlagAll = 0xFFFF,
    }
}
