/*
 * Keeps the local player's Steam lobby in step with a PhotonServerConnector. It creates, joins,
 * leaves and hides the Steam lobby, publishes the player's Photon user id, gear and ready flag as
 * lobby member data, and feeds member changes back to the connector. Steam results arrive later
 * through the CallResult and Callback handlers registered in the constructor, which route into
 * UpdateCurrentLobby, Refresh and UpdateLobbyData. The lobby owner writes the lobby-wide region
 * and match mode, and once it joins a Photon room it announces the room name by lobby chat so the
 * other members follow it there. m_IsActive gates most operations and is switched off when a room
 * is joined or the player goes offline.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using Steamworks;

namespace Landfall.Network
{
    public class ClientSteamLobby
    {

        //Keys
        private const string PHOTON_USER_KEY = "PhotonKey";
        /// <summary>
        /// Gear and ready, like the Photon key, are per-member values each player writes for
        /// itself; region and match mode are lobby-wide values that only the owner writes.
        /// </summary>
        private const string TABG_GEAR_KEY = "GearKey";
        private const string READY_KEY = "ReadyKey";
        private const string REGION_KEY = "RegionKey";
        private const string MATCHMODE_KEY = "MatchModeKey";

        //TABG app id
        private readonly AppId_t TABG_APPID = new AppId_t(823130);

        //callbacks
        private CallResult<LobbyEnter_t> m_OnLobbyEnteredCallresult;
        private CallResult<LobbyCreated_t> m_OnLobbyCreatedCallresult;

        /// <summary>
        /// A Callback fires for every matching Steam broadcast, while the CallResults above fire
        /// only for the handle passed to Set. All of them are held in fields so the registrations
        /// stay referenced for as long as this object lives.
        /// </summary>
        Callback<GameLobbyJoinRequested_t> m_OnLobbyJoinRequest;
        private Callback<LobbyInvite_t> m_OnInviteCallBack;
        private Callback<LobbyChatUpdate_t> m_OnLobbyUpdated;
        private Callback<LobbyDataUpdate_t> m_OnLobbyMemberDataUpdated;
        private Callback<LobbyChatMsg_t> m_OnLobbyChatMessage;

        //server hanlder script
        private PhotonServerConnector m_Serverhandler;


        //variables
        private bool m_IsActive;


        /// <summary>
        /// Callbacks are registered only if Steam is already initialized at construction; otherwise
        /// every handler field stays null.
        /// </summary>
        public ClientSteamLobby(PhotonServerConnector serverHandler)
        {
            m_IsActive = SteamManager.Initialized;
            m_Serverhandler = serverHandler;
            if(m_IsActive)
                CreateCallbacks();
        }

        /// <summary>
        /// Queried from Steam on every read rather than cached, so when ownership passes to another
        /// member, that member's next check sees it.
        /// </summary>
        public bool IsMaster { get { return SteamMatchmaking.GetLobbyOwner(CurrentLobby) == SteamUser.GetSteamID(); } }
        public bool IsInsideLobby { get { return CurrentLobby.IsValid() && CurrentLobby.IsLobby(); } }
        /// <summary>
        /// Returns 0 when inactive, so GetPhotonIDsOfMembers and Refresh then loop zero times.
        /// </summary>
        public int NumberOfMembers { get { if (!m_IsActive) return 0; return SteamMatchmaking.GetNumLobbyMembers(CurrentLobby); } }
        public CSteamID CurrentLobby { get; private set; }
        public bool IsActive
        {
            get
            {
                return m_IsActive;
            }
            set
            {
                // An uninitialized Steam overrides any assigned value, so the flag can only be
                // true while SteamManager reports initialization.
                if (!SteamManager.Initialized)
                    m_IsActive = false;
                else
                    m_IsActive = value;
            }

        }


        //*////////////////////////////////////////////////////////////////////////////
        //
        //  Creation
        //
        ////////////////////////////////////////////////////////////////////////////////
        //
        private void CreateCallbacks()
        {
            // Both CallResults are reused for every create and join, and calling Set again
            // replaces whatever handle they were waiting on.
            m_OnLobbyCreatedCallresult = CallResult<LobbyCreated_t>.Create(OnLobbyCreated);
            m_OnLobbyEnteredCallresult = CallResult<LobbyEnter_t>.Create(OnLobbyEnter);

            m_OnLobbyJoinRequest = Callback<GameLobbyJoinRequested_t>.Create(OnLobbyJoinRequest);
            m_OnLobbyUpdated = Callback<LobbyChatUpdate_t>.Create(OnLobbyMembersUpdated);
            m_OnLobbyMemberDataUpdated = Callback<LobbyDataUpdate_t>.Create(OnLobbyMemberDataUpdated);
            m_OnLobbyChatMessage = Callback<LobbyChatMsg_t>.Create(OnLobbyChatMessage);
            m_OnInviteCallBack = Callback<LobbyInvite_t>.Create(OnInviteToLobby);
        }

        /// <summary>
        /// Only changes where later calls go; the registered callbacks keep working and will now
        /// talk to the new handler.
        /// </summary>
        public void AssignNewServerHandler(PhotonServerConnector serverHandler)
        {
            m_Serverhandler = serverHandler;
        }

        //called when we create or join a room (we only want to show to others if we have created a room)
        public void JoinedRoom(string roomName)
        {
            // Joining a room ends lobby duty for every caller: the owner broadcasts the room name
            // first, then m_IsActive is cleared, after which the guarded methods here do nothing
            // until IsActive is set again.
            if (!m_IsActive)
                return;
            //if we are master of the game
            if (IsMaster)
            {
                //create a message that all members of lobby can understand
                byte[] data = GetRoomData(roomName);

                Debug.Log("Joined room: " + roomName + " And is master!");
                //tell our fellow lobby players that we are joining this room
                bool success = SteamMatchmaking.SendLobbyChatMsg(CurrentLobby, data, data.Length);
                if (success)
                    Debug.Log("Sent message to others in lobby about room");
            }
            m_IsActive = false;
        }

        //takes a string with roomname and converts it to bytedata
        private byte[] GetRoomData(string roomName)
        {
            if (!m_IsActive)
                return new byte[0];

            // Layout read back by OnLobbyChatMessage: one type byte, then BinaryWriter's
            // length-prefixed UTF-8 string. For example, room "abc" gives the 5 bytes 01 03 61 62
            // 63.
            byte type = 1;
            byte[] data;

            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(type);
                    writer.Write(roomName);
                    writer.Flush();
                    data = stream.ToArray();
                }
            }
            return data;
        }

        //*////////////////////////////////////////////////////////////////////////////
        //
        //  Lobby features
        //
        ////////////////////////////////////////////////////////////////////////////////
        //
        public void InviteFriend(CSteamID id)
        {
            // Not gated by m_IsActive. The result only tells whether Steam accepted the request,
            // and it is only logged.
            bool success = SteamMatchmaking.InviteUserToLobby(CurrentLobby, id);
            Debug.Log("Sent invite to friend: " + id + (success ? " SUCCESS!" : " FAIL"));
        }

        /// <summary>
        /// Runs synchronously over the immediate friend list and hands the list, possibly empty, to
        /// action before returning; the local player is never in it.
        /// </summary>
        public void GetFriendsPlayingTABG(Action<List<CSteamID>> action)
        {
            List<CSteamID> friendsWithTABG = new List<CSteamID>();

            int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
            for (int i = 0; i < friendCount; i++)
            {
                CSteamID friendID = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
                FriendGameInfo_t info;
                bool friendplayingGame = SteamFriends.GetFriendGamePlayed(friendID, out info);
                if (friendplayingGame)
                {
                    // Friends running any other app are skipped.
                    if (info.m_gameID.AppID() == TABG_APPID)
                    {
                        Debug.Log("Friend: " + i + " : " + SteamFriends.GetFriendPersonaName(friendID) + " Is playing TABG!");
                        friendsWithTABG.Add(friendID);
                    }
                }
            }
            action(friendsWithTABG);

        }

        //creates a new lobbyID for us to play with
        public void CreateLobby()
        {
            if (!m_IsActive)
                return;
            // Creates a private lobby capped at 4 members. The outcome arrives later in
            // OnLobbyCreated, once Steam callbacks are pumped.
            SteamAPICall_t handle = SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePrivate, 4);
            m_OnLobbyCreatedCallresult.Set(handle);
        }

        //hide our lobbyID from our friends
        public void HideLobby()
        {
            if (!m_IsActive)
                return;
            //only masterclient should hide lobby
            if (!IsMaster)
                return;
            SteamMatchmaking.SetLobbyJoinable(CurrentLobby, false);
        }

        public void OpenLobby()
        {
            if (!m_IsActive)
                return;
            //only masterclient should open lobby
            if (!IsMaster)
                return;
            SteamMatchmaking.SetLobbyJoinable(CurrentLobby, true);
        }

        //join another persons lobbyID
        private void JoinLobby(CSteamID lobbyID)
        {
            if (!m_IsActive)
                return;
            // The result arrives in OnLobbyEnter; CurrentLobby does not change until then.
            SteamAPICall_t handle = SteamMatchmaking.JoinLobby(lobbyID);
            m_OnLobbyEnteredCallresult.Set(handle);
        }

        private void LeaveCurrentLobby()
        {
            if (!m_IsActive)
                return;
            // CurrentLobby keeps its old id after leaving, so IsInsideLobby and IsMaster still
            // refer to it until a new lobby is entered.
            if (CurrentLobby.IsLobby())
                SteamMatchmaking.LeaveLobby(CurrentLobby);
        }

        public void GoOffline()
        {
            // Leaving must come first, because LeaveCurrentLobby does nothing once m_IsActive is
            // false.
            LeaveCurrentLobby();
            m_IsActive = false;
        }

        //leaves a lobby, PS: we cannot remove the Callbacks, but they will be inactive
        public void LeaveLobby()
        {
            // After leaving, a fresh private lobby is requested, so once OnLobbyCreated runs the
            // player owns a lobby containing only themselves.
            LeaveCurrentLobby();
            CreateLobby();
            
        }

        //returns al the photonIDs of members in lobby
        public string[] GetPhotonIDsOfMembers()
        {
            if (!m_IsActive)
                return new string[0];
            // Unlike Refresh, the result includes the local player. Each entry is whatever that
            // member published under PHOTON_USER_KEY through UpdateCurrentLobbyCallback, in
            // Steam's member index order.
            int numberOfPlayers = NumberOfMembers;
            string[] ids = new string[numberOfPlayers];
            Debug.Log("Reserving spots for : " + numberOfPlayers + " Players!");
            for (int i = 0; i < numberOfPlayers; i++)
            {

                var friendSteamID = SteamMatchmaking.GetLobbyMemberByIndex(CurrentLobby, i);

                string friendName = SteamFriends.GetFriendPersonaName(friendSteamID);
                string key = SteamMatchmaking.GetLobbyMemberData(CurrentLobby, friendSteamID, PHOTON_USER_KEY);
                Debug.Log("Member: " + i + " : " + friendName + " Key: " + key);
                ids[i] = key;
            }
            return ids;
        }
        private void UpdateLobbyMembers()
        {
            if (!m_IsActive)
                return;
            //call the serverhandler and tell that lobby has changed

            Refresh();
        }

        private void UpdateLobbyData()
        {
            if (!m_IsActive)
                return;
            // Only the owner gets the region dropdown. Non-owners follow the owner's RegionKey:
            // when its text differs from the local region's ToString, the region is switched and
            // the connector reconnects, and the user id and gear are republished only after
            // TryConnect calls back.
            m_Serverhandler.SetRegionDropdownActive(IsMaster);
            if (!IsMaster)
            {
                var rg = SteamMatchmaking.GetLobbyData(CurrentLobby, REGION_KEY);
                var match = SteamMatchmaking.GetLobbyData(CurrentLobby, MATCHMODE_KEY);
                m_Serverhandler.ValidateMatchMode();
                
                if (rg != m_Serverhandler.CurrentRegion.ToString())
                {

                    Debug.Log("Lobby Region was updated, new region: " + rg);
                    m_Serverhandler.SetRegion(rg);
                    m_Serverhandler.TryConnect(rg, () => { UpdateCurrentLobbyCallback(); });
                }
            }

        }

        //this function runs when lobby has an update
        public void Refresh()
        {
            //get num members
            int numberOfPlayers = NumberOfMembers;

            //set button active
            m_Serverhandler.SetLeaveLobbyButtonActive(numberOfPlayers > 1);

            //get each member and send to lobby
            CSteamID friendSteamID;

            // Rebuilds the whole member view from Steam member data on each call: a debug text
            // listing every member, and a SteamPlayerWrapper list of everyone except the local
            // player.
            string message = string.Empty;

            string friendName;
            string key = null;
            int[] gear = null;
            bool ready = false;
            int readyCount = 0;
            List<SteamPlayerWrapper> maps = new List<SteamPlayerWrapper>();
            
            for (int i = 0; i < numberOfPlayers; i++)
            {
                //get the friend that is a member
                friendSteamID = SteamMatchmaking.GetLobbyMemberByIndex(CurrentLobby, i);
                friendName = SteamFriends.GetFriendPersonaName(friendSteamID);
                key = SteamMatchmaking.GetLobbyMemberData(CurrentLobby, friendSteamID, PHOTON_USER_KEY);
                // Only the exact string "1" counts as ready, so a missing value or "0" counts as
                // not ready. The local player is counted in both readyCount and numberOfPlayers.
                ready = (SteamMatchmaking.GetLobbyMemberData(CurrentLobby, friendSteamID, READY_KEY) == "1");
                if (ready)
                    readyCount++;
                var gearString = SteamMatchmaking.GetLobbyMemberData(CurrentLobby, friendSteamID, TABG_GEAR_KEY);
                gear = new int[0];
                // Parses the comma-joined format that UpdateCurrentLobbyCallback writes: "3,0,12"
                // becomes {3, 0, 12}, and an empty value gives an empty array. int.Parse throws
                // FormatException on any non-numeric item.
                if (!string.IsNullOrEmpty(gearString))
                    gear = Array.ConvertAll(gearString.Split(','), int.Parse);
                message += ("Member: " + i + " : " + friendName + " Key: " +key + "\n");

                //if this is us, we don't want to add our selves
                if (friendSteamID != SteamUser.GetSteamID()){
                    // A nil id is left out of the wrapper list only; it has already been counted
                    // and logged above.
                    if (friendSteamID == (CSteamID)0)
                        continue;
                    var m = new SteamPlayerWrapper(friendName, key, gear, ready);
                    maps.Add(m);
                }
            }


            m_Serverhandler.SteamLobbyChanged(message);
            m_Serverhandler.SteamLobbyGearChanged(maps);



            m_Serverhandler.SetRegionDropdownActive(IsMaster);
            m_Serverhandler.SetMatchModeDropdownActive(IsMaster);
            // Example: with 3 members and 3 ready, the owner calls StartGame and every member,
            // owner included, calls OnStartSearching. With 2 of 3 ready, neither call happens.
            if (IsMaster)
            {
                m_Serverhandler.ValidateMatchMode();
                m_Serverhandler.LoadSavedRegion();
                //if we are in the lobby and our ready count
                //is the same as number of players, start game
                if (readyCount >= numberOfPlayers)
                    m_Serverhandler.StartGame();
            }

            if (readyCount >= numberOfPlayers)
            {
                m_Serverhandler.OnStartSearching();
            }

        }

        
        //after joining a lobby, refresh the data in the function
        private void UpdateCurrentLobby(CSteamID lobbyID)
        {
            if (!m_IsActive)
                return;
            // CurrentLobby is set first because IsMaster and every later Steam call read it. A
            // non-owner whose region differs from the lobby's RegionKey reconnects and returns, so
            // publishing waits for TryConnect's callback; everyone else publishes at once.
            CurrentLobby = lobbyID;
            m_Serverhandler.SetRegionDropdownActive(IsMaster);
            if (!IsMaster)
            {
                var rg = SteamMatchmaking.GetLobbyData(CurrentLobby, REGION_KEY);
                var match = SteamMatchmaking.GetLobbyData(CurrentLobby, MATCHMODE_KEY);
                m_Serverhandler.ValidateMatchMode();
                if (rg != m_Serverhandler.CurrentRegion.ToString())
                {
                    m_Serverhandler.SetRegion(rg);
                    m_Serverhandler.TryConnect(rg, () => { UpdateCurrentLobbyCallback(); });
                    return;
                }
            }

            UpdateCurrentLobbyCallback();

            
        }

        private void UpdateCurrentLobbyCallback()
        {
            // Publishes this player's Photon id and gear as member data, which other members read
            // in Refresh and GetPhotonIDsOfMembers. Gear {3, 0, 12} is written as "3,0,12".
            string userID = m_Serverhandler.GetUserID();
            SteamMatchmaking.SetLobbyMemberData(CurrentLobby, PHOTON_USER_KEY, userID);

            int[] gear = m_Serverhandler.GetUserGear();
            string[] gearStrings = Array.ConvertAll(gear, delegate (int g) { return g.ToString(); });
            string gearString = string.Join(",", gearStrings);
            SteamMatchmaking.SetLobbyMemberData(CurrentLobby, TABG_GEAR_KEY, gearString);

        }

        public void UpdateGear(string gearString)
        {
            if (!m_IsActive)
                return;
            // gearString must already be in the comma-separated integer format that Refresh
            // parses.
            SteamMatchmaking.SetLobbyMemberData(CurrentLobby, TABG_GEAR_KEY, gearString);

        }

        public void ReadyUp(bool ready)
        {
            if (!m_IsActive)
                return;
            // Refresh counts only "1" as ready.
            string rn = ready ? "1" : "0";
            SteamMatchmaking.SetLobbyMemberData(CurrentLobby, READY_KEY, rn);
        }

        public void UpdateRegion()
        {
            if (!m_IsActive)
                return;
            if (IsMaster)
            {
                // Lobby-wide value that only the owner may write; other members pick up the change
                // through the LobbyDataUpdate callback.
                SteamMatchmaking.SetLobbyData(CurrentLobby, REGION_KEY, m_Serverhandler.CurrentRegion.ToString());
            }
        }

        public void UpdateMatchMode()
        {
            if (!m_IsActive)
                return;
            if (IsMaster)
            {
                // Written by the owner only, like the region, and read by members when lobby data
                // changes.
                SteamMatchmaking.SetLobbyData(CurrentLobby, MATCHMODE_KEY, m_Serverhandler.CurrentMatchMode.ToString());
            }
        }


        //*////////////////////////////////////////////////////////////////////////////
        //
        //  Callbacks
        //
        ////////////////////////////////////////////////////////////////////////////////
        //
        private void OnInviteToLobby(LobbyInvite_t param)
        {
            //check if game is tabg
            if (param.m_ulGameID != TABG_APPID.m_AppId)
                return;

            Debug.Log("Invite recieved from: " + param.m_ulSteamIDUser);

            string friendName = SteamFriends.GetFriendPersonaName(new CSteamID(param.m_ulSteamIDUser));

            // Accepting the notification leaves the current lobby before joining the invited one.
            // If no NotificationHandler instance exists, the invite is dropped without notice.
            Action action = () => { LeaveCurrentLobby(); JoinLobby(new CSteamID(param.m_ulSteamIDLobby)); };

            if (NotificationHandler.Instance != null)
                NotificationHandler.Instance.AddNotification("Invite from: " + friendName, NotificationHandler.NotificationType.YesNo, action);

        }

        //called when someone in our lobby sends us chat
        private void OnLobbyChatMessage(LobbyChatMsg_t param)
        {
            // Steam also delivers a sender's own lobby chat back to it, so the owner ignores its
            // own room announcement here.
            CSteamID userID = new CSteamID(param.m_ulSteamIDUser);
            if (userID == SteamUser.GetSteamID())
            {
                Debug.Log("Recieving callback for local message, returning...");
                return;
            }
            CSteamID lobbyID = new CSteamID(param.m_ulSteamIDLobby);
            if (lobbyID != CurrentLobby)
            {
                Debug.LogError("Recieved lobby message for another lobby, returning...");
                return;
            }
            //only the lobby owner announces which room to join
            if (userID != SteamMatchmaking.GetLobbyOwner(CurrentLobby))
            {
                Debug.LogError("Recieved lobby message from a member that is not the lobby owner, returning...");
                return;
            }
            EChatEntryType type = (EChatEntryType)param.m_eChatEntryType;

            if (type == EChatEntryType.k_EChatEntryTypeChatMsg)
            {
                //create a buffer which is as large as we need to recieve
                int maxBufferSize = 4096;
                byte[] buffer = new byte[maxBufferSize];

                EChatEntryType r;
                //get the lobby chat entry
                CSteamID u;
                // The owner is checked twice: once from the callback's sender field, and again
                // from the entry actually read, whose bytes are the ones parsed.
                int size = SteamMatchmaking.GetLobbyChatEntry(CurrentLobby, (int)param.m_iChatID, out u, buffer, maxBufferSize, out r);
                if (u != SteamMatchmaking.GetLobbyOwner(CurrentLobby))
                {
                    Debug.LogError("Lobby chat entry is not from the lobby owner, returning...");
                    return;
                }
                Debug.Log("Read Lobby Message: " + size + " Bytes Data Size: " + buffer.Length);
                SteamLobbyMessageType t;
                string value;
                // Mirrors GetRoomData's layout, a type byte then a length-prefixed string, so the
                // two must change together.
                using (MemoryStream stream = new MemoryStream(buffer))
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        t = (SteamLobbyMessageType)reader.ReadByte();
                        value = reader.ReadString();
                    }
                }
                // The local ready flag is cleared before following the owner into the announced
                // room.
                ReadyUp(false);

                m_Serverhandler.ForceJoinRoom(value);
            }
            else
            {
                Debug.LogError("Recived unexpected lobbychat message: " + type.ToString());
            }
        }

        private void OnLobbyMembersUpdated(LobbyChatUpdate_t param)
        {

            // Any join, leave or other member state change in the current lobby triggers a full
            // Refresh.
            EChatMemberStateChange state = (EChatMemberStateChange)param.m_rgfChatMemberStateChange;
            var lobby = new CSteamID(param.m_ulSteamIDLobby);
            if ( lobby == CurrentLobby)
            {
                UpdateLobbyMembers();

            }
            else
            {
                Debug.LogError("Getting update for another lobby!?");
            }
        }

        private void OnLobbyMemberDataUpdated(LobbyDataUpdate_t param)
        {
            // LobbyDataUpdate_t arrives for both lobby-wide and per-member changes, so both the
            // member view and the owner's region are read again.
            if (new CSteamID(param.m_ulSteamIDLobby) == CurrentLobby)
            {
                UpdateLobbyMembers();
                UpdateLobbyData();
            }
            else
            {
                Debug.LogError("Getting Lobbychat update for another lobby!?");
            }
        }

        private void OnLobbyJoinRequest(GameLobbyJoinRequested_t param)
        {
            // Raised when the player chooses to join a lobby from Steam's own interface. The
            // current lobby is left before the join is requested.
            Debug.Log("Lobby Join Request! " + param.m_steamIDLobby);
            LeaveCurrentLobby();
            JoinLobby(param.m_steamIDLobby);
        }

        private void OnLobbyCreated(LobbyCreated_t param, bool bIOFailure)
        {
            // bIOFailure means Steam delivered no result, so param holds nothing usable.
            if (bIOFailure)
            {
                Debug.LogError("BioFail");
                return;
            }

            if ((EResult)param.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Successfully created A steam Lobby");
                // UpdateCurrentLobby must run first because it sets CurrentLobby, which
                // SetLobbyData below writes to. The creator is the owner, so its data is published
                // without waiting for a reconnect.
                UpdateCurrentLobby(new CSteamID(param.m_ulSteamIDLobby));
                SteamMatchmaking.SetLobbyData(CurrentLobby, REGION_KEY, m_Serverhandler.CurrentRegion.ToString());
            }
            else
            {
                Debug.Log("Failure creating A steam Lobby " + param.m_eResult.ToString());

            }
        }

        //callback from the action of entering (joining) a lobby
        private void OnLobbyEnter(LobbyEnter_t param, bool bIOFailure)
        {
            if (bIOFailure)
            {
                Debug.LogError("BioFail");
                return;
            }

            // Only a success response changes CurrentLobby; any other response is not logged and
            // leaves the previous id in place.
            if (param.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
            {
                Debug.Log("Successfully Entered A steam Lobby");
                UpdateCurrentLobby(new CSteamID(param.m_ulSteamIDLobby));
            }

        }
    }
}
