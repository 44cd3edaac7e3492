using System;

public enum GameState : byte
{
    WaitingForPlayers = 0,
    CountDown = 1,
    Flying = 2,
    Started = 3,
    Ended = 4,
    OpenDoors = 5
}

public enum GameMode : byte
{
    BattleRoyale = 0,
    Brawl = 1,
    BIG_TEAMS = 2
}

public enum MatchMode : byte
{
    SOLO = 0,
    SQUAD = 1
}

[Flags]
public enum TABGPlayerState : byte
{
    None = 0,
    Buffed = 1,
    Flying = Buffed,
    Transcending = 2,
    HandCuffed = Transcending
}

public static class PlayerState
{
    public const TABGPlayerState Ript = TABGPlayerState.Buffed;
    public const TABGPlayerState Transcendant = TABGPlayerState.Transcending;
}

[Flags]
public enum DrivingState : byte
{
    None = 0,
    CarUpdate = 1,
    OnSeat = 2
}

[Flags]
public enum CarDrivingState : byte
{
    None = 0,
    TokyoDrift = 1,
    DRIFTING = TokyoDrift,
    Honking = 2,
    HONK = Honking
}

[Flags]
public enum FiringMode : byte
{
    None = 0,
    Semi = 1,
    Burst = 2,
    FullAutoStart = 4,
    FullAutoStop = 8,
    ContainsDirection = 16,
    HasShootData = ContainsDirection
}

public enum SeatAction : byte
{
    GetIn = 0,
    Sit = GetIn,
    GetOut = 1
}

public enum WeaponType : byte
{
    Gun = 0,
    Melee = 1,
    MELEE = Melee
}

public enum ReviveState : byte
{
    Start = 0,
    Stop = 1,
    Finished = 2
}

public enum MarkerActionType : byte
{
    Add = 0,
    Remove = 1
}

public enum WeaponEffect : byte
{
    Tase = 0,
    Skydiving = 1
}

public enum KickMessage : byte
{
    Kick_Auth_Invalid = 0,
    Kick_Ban = 1,
    Kick_Cache_Invalid = 2,
    Kick_Cache_Timeout = 3,
    Kick_Timeout1 = 4,
    Kick_Timeout15 = 5,
    Kick_Agent_Turned_Off = 6,
    Kick_FirstTimeUsingThisCheat = 7,
    Kick_FirstTimeUsingThisCheat_After = 8
}

public enum ServerResponse : byte
{
    Accepted = 0,
    Error = 1,
    SquadDontFit = 2
}

public enum EventNetworkCode : byte
{
    RequestInit = 1,
    PlayerUpdate = 2,
    CarUpdate = 3,
    CarTempUpdate = 4,
    PlayerInSeatUpdate = 5,
    PlayerFire = 6,
    DamageEntity = 7,
    DamageCar = 8,
    WeaponChanged = 9,
    RequestPlayerGearChange = 10,
    WeaponPickUpCommand = 11,
    ItemCommand = 12,
    ItemThrowCommand = 13,
    HealPlayer = 14,
    RequestPlayerAirplaneDrop = 15,
    PlayerSkydivingLand = 16,
    RequestSeat = 17,
    ReviveState = 18,
    AddMarker = 19,
    RequestWeaponEffect = 20,
    RequestPlayerState = 21,
    SendMessage = 22,
    RequestChatMessageThrow = 23,
    RequestPlayerSuicide = 24,
    RequestSpectator = 25,
    SendCacheState = 26,
    SendACCommand = 27,
    PingMessage = 28
}

public enum OperationCode : byte
{
    Ping = 210,
    RaiseEvent = 253
}

public enum ParameterCode : byte
{
    OwnerKey = 16,
    UserId = 225,
    Code = 244,
    Data = 245
}

public enum ConnectionError
{
    None,
    Master,
    RoomJoin,
    ServerBusy,
    JoinLobbyFailed,
    CreateRoomFailed
}

public enum MenuError
{
    None,
    Disconnect
}

public enum Region
{
    EU,
    NA_EAST,
    NA_WEST,
    ASIA,
    SA,
    OCE
}

public struct MatchmakingSettings
{
    public MatchMode MatchMode;
    public GameMode GameMode;
    public bool FillUpSquad;
}

public enum SteamLobbyMessageType : byte
{
    None = 0,
    JoinRoom = 1
}

public static class ByteExtensions
{
    public static bool IsBitSet(this byte value, int bit)
    {
        return (value & (1 << bit)) != 0;
    }

    public static byte SetBit(this byte value, int bit)
    {
        return (byte)(value | (1 << bit));
    }
}

public interface IServerEntity
{
}
