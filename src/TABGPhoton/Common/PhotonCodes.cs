namespace TABGPhoton.Common
{
    public enum EventCode : byte
    {
        PLAYER_UPDATE = 1,
        INIT_2 = 2,
        JOIN = 3,
        LEAVE = 4,
        PICKUP_WEAPON = 5,
        PLAYER_DAMAGE = 6,
        CAR_DAMAGE = 7,
        PLAYER_RESPAWN = 8,
        PLAYER_ITEM_DROP = 9,
        THROW_ITEM = 10,
        WEAPON_SPAWN = 11,
        PLAYER_INDIVIDUAL_LOOT = 12,
        GAME_STATE_CHANGED = 13,
        CHANGE_WEAPON = 14,
        SHUTDOWN = 15,
        SERVER_RESTART = 16,
        GET_WEAPONS = 17,
        SEAT_PLAYER = 18,
        FORCE_SPECTATOR = 19,
        PING_OBJECT = 20,
        ADD_MARKER = 21,
        PLAYER_DEAD = 22,
        TEAM_DEAD = 23,
        RING_UPDATE = 24,
        PLAYER_AIR_DROP_START = 25,
        PLANE_UPDATE = 26,
        PLAYER_LAND = 27,
        PLAYER_AIR_DROP_END = 28,
        CHUNK_DOOR_ENTRY = 29,
        REQUEST_PLAYER_REVIVE = 30,
        CHUNK_ENTERED = 31,
        CHUNK_DOOR_EXIT = 32,
        MESSAGE_RECIVED = 33,
        CHUNK_LEFT = 34,
        MESSAGE_THROW = 35,
        CONSUME_ITEM = 36,
        PLAYER_EFFECT = 37,
        PLAYER_GEAR_CHANGE = 38,
        FIRE_USE = 39,
        PLAYER_REG = 40,
        SERVER_LOOT_REMOVE = 41,
        ANTICHEAT = 42,
        SERVER_COMMAND = 43,
        PLAYER_KICK = 44,

        COUNT_2 = 201,
        ENCRYPTION_DATA = 202,
        AUTHENTICATION = 223,
        LOBBY_STATS = 224,
        APP_STATS = 226,
        AppStats = APP_STATS,
        QUEUE_STATE = 228,
        LOBBY_STATS_UPDATE = 229,
        GameListUpdate = LOBBY_STATS_UPDATE,
        LOBBY_STATS_RESPONSE = 230,
        GameList = LOBBY_STATS_RESPONSE,
        ERROR_INFO = 251,
        ErrorInfo = ERROR_INFO,
        LOBBY_DISCONNECT = 252,
        LOBBY_LEFT = 254,
        LOBBY_JOINED = 255,
        Join = LOBBY_JOINED
    }

    public enum OperationCode : byte
    {
        Custom = 212,
        GetGameList = 217,
        WebRpc = 219,
        GetLobbyStats = 221,
        FindFriends = 222,
        JoinRandomGame = 225,
        JoinGame = 226,
        CreateRoom = 227,
        LeaveLobby = 228,
        JoinLobby = 229,
        Authenticate = 230,
        AuthenticateOnce = 231,
        SetProperties = 252,
        RaiseEvent = 253,
        LeaveRoom = 254,
        Join = 255
    }

    public static class TABGKeys
    {
        public const string MATCHMODE_KEY = "MATCHMODE";
    }
}
