// Stand-in for the Photon LoadBalancing API (ExitGames.Client.Photon.LoadBalancing): codes, keys and enums (Photon's public values).
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class OperationCode
    {
        public const byte AuthenticateOnce = 231;
        public const byte Authenticate = 230;
        public const byte JoinLobby = 229;
        public const byte LeaveLobby = 228;
        public const byte CreateGame = 227;
        public const byte JoinGame = 226;
        public const byte JoinRandomGame = 225;
        public const byte Leave = 254;
        public const byte RaiseEvent = 253;
    }

    public class EventCode
    {
        public const byte GameList = 230;
        public const byte GameListUpdate = 229;
        public const byte AppStats = 226;
        public const byte LobbyStats = 224;
        public const byte Join = 255;
        public const byte Leave = 254;
        public const byte ErrorInfo = 251;
    }

    public class ParameterCode
    {
        public const byte Address = 230;
        public const byte UserId = 225;
        public const byte ApplicationId = 224;
        public const byte MatchMakingType = 223;
        public const byte GameList = 222;
        public const byte Secret = 221;
        public const byte AppVersion = 220;
        public const byte LobbyName = 213;
        public const byte LobbyType = 212;
        public const byte NickName = 202;
        public const byte RoomName = 255;
        public const byte ActorNr = 254;
        public const byte ActorList = 252;
        public const byte GameProperties = 248;
        public const byte Data = 245;
        public const byte Code = 244;
    }

    public class GamePropertyKey
    {
        public const byte MaxPlayers = 255;
        public const byte IsVisible = 254;
        public const byte IsOpen = 253;
        public const byte PlayerCount = 252;
        public const byte Removed = 251;
        public const byte PropsListedInLobby = 250;
    }

    public class ErrorCode
    {
        public const short Ok = 0;
        public const short InvalidAuthentication = 32767;
        public const short GameIdAlreadyExists = 32766;
        public const short GameFull = 32765;
        public const short GameClosed = 32764;
        public const short GameDoesNotExist = 32758;
        public const short NoRandomMatchFound = 32760;
    }

    public enum ClientState
    {
        Uninitialized,
        PeerCreated,
        Authenticating,
        Authenticated,
        JoinedLobby,
        DisconnectingFromMasterserver,
        ConnectingToGameserver,
        ConnectedToGameserver,
        Joining,
        Joined,
        Leaving,
        DisconnectingFromGameserver,
        ConnectingToMasterserver,
        Disconnecting,
        Disconnected,
        ConnectedToMaster
    }

    public enum ServerConnection
    {
        MasterServer,
        GameServer,
        NameServer
    }

    public enum DisconnectCause
    {
        None,
        DisconnectByServerUserLimit,
        ExceptionOnConnect,
        DisconnectByServer,
        DisconnectByServerLogic,
        TimeoutDisconnect,
        Exception,
        InvalidAuthentication,
        DisconnectByClientLogic
    }

    public enum MatchmakingMode : byte
    {
        FillRoom = 0,
        SequentialRoom = 1,
        RandomMatching = 2
    }

    public enum LobbyType : byte
    {
        Default = 0,
        SqlLobby = 2,
        AsyncRandomLobby = 3
    }
}
