/*
 * Holds the player-facing texts for authentication, bans, kicks, anti-cheat, version, connection
 * and matchmaking failures. They are public static fields rather than constants, so any code can
 * read them and also reassign them at run time. They are not parameterized, so callers show them
 * exactly as written.
 */
using PlayFab;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ErrorMessages
{
    public static string TEST_VERSION = "This is a test version, this version does not represent the final product!";
    public static string VAC_BANNED = "You're VAC banned. This means that you are not allowed to play TABG online.";
    public static string AC_LAUNCH_FAILURE = "Failed to launch Anti Cheat. Please restart the game in order to reboot Anti Cheat!";
    /// <summary>
    /// Same meaning as KICK_CACHE_INVALID in different wording, so the player sees slightly
    /// different text depending on which field the caller picks.
    /// </summary>
    public static string KICK_INVALID_AUTH = "Failed authentication! Please try again.";
    public static string KICK_BAN = "You are banned and therefore no longer allowed to play online.";
    public static string KICK_CACHE_INVALID = "Failed authentication, please try again!";
    public static string KICK_CACHE_TIMEOUT = "Authentication timeout, please try again!";
    /// <summary>
    /// A plain kick message, while KICK_TIMEOUT_15 tells the player of a 15-minute ban.
    /// </summary>
    public static string KICK_TIMEOUT_1 = "You were kicked from the game! If you were doing something naughty, please stop it, otherwise try again!"; 
    public static string KICK_TIMEOUT_15 = "You have been given a temporary 15 minute ban, come back in a while. If you were doing something you shouldn't have, please stop.";
    public static string KICK_AGENT_TURNED_OFF = "Could not detect Anti Cheat, please restart the game in order to reboot Anti Cheat!";
    public static string INVALID_VERSION = "You are running an old version of TABG. Please exit the game and restart Steam to allow it to update TABG";
    public static string PERMISSION_DENIED = "Permission to play denied. Please try again!";
    public static string STEAM_UNINITIALIZED = "Could not detect Steam. Please restart the game using Steam!";
    public static string DISCONNECTED_BY_SERVER = "You were disconnected by the server.";
    public static string MATCHMAKING_FAILED = "Matchmaking failed, please try again! If it still doesn't work try pressing the Reload Menu button first.";
    public static string STILL_CONNECTING_TO_MASTER = "Still connecting to region master server, wait until number of players is displayed in the bottom right before pressing Ready.";
    public static string SERVERS_BUSY = "The server is busy, try again in a little while.";
    /// <summary>
    /// Used for a first detected cheat attempt; KICK_FIRST_TIME_USING_CHEAT_After tells a player
    /// that an earlier 15-minute ban is still in force.
    /// </summary>
    public static string KICK_FIRST_TIME_USING_CHEAT = "Cheat attempt detected, you have been temporarily banned for 15 minutes. If you try something naughty again it will result in a permanent ban.";
    public static string KICK_FIRST_TIME_USING_CHEAT_After = "Previous 15 minute temporary ban detected, come back in a while, and stop doing anything naughty that led up to this temporary ban.";
}
