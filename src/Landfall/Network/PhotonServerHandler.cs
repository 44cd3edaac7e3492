/*
 * Runs the client side of a match over a Photon load-balancing connection. It turns events raised
 * by the server into changes to players, teams, loot, cars, the ring and the plane, and it packs
 * the local player's actions into raised events going the other way. Awake takes over the shared
 * client and builds empty collections, Start asks for the world state, and Update pumps the
 * client, the game handler and queued player updates before spawning at most one pending loot
 * item. Incoming handlers parse byte payloads with BinaryReader in a fixed field order and find
 * players in the alive list by their one-byte index. Remote players start as TABGPlayerClient
 * records and only get a body through RespawnPlayer, which many handlers depend on LocalPlayer to
 * reach.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using Landfall.Network;
using UnityEngine;



namespace Landfall.Network
{
    /// <summary>
    /// One instance lives in the match scene and holds all client-side match state. Other
    /// components reach it through the Add callback methods, the Client and Send methods that raise
    /// events, and the public Handle methods that take an EventData from the server and apply it.
    /// </summary>
    public class PhotonServerHandler : MonoBehaviour
    {

        /// <summary>
        /// Body prefab instantiated for the local player and for every remote player. Remote bodies
        /// in another group are recoloured afterwards with m_enemyMaterial.
        /// </summary>
        [SerializeField] GameObject m_PlayerObject;
        /// <summary>
        /// The single live ring. SpawnRing refuses to make a second one while this is set.
        /// SyncRing, GiveRingNewState and HandleRingUpdate call into it directly, so ring events
        /// only take effect once the ring has been spawned.
        /// </summary>
        TheRing m_SpawnedRing;
        /// <summary>
        /// Plane built by SpawnPlane. HandlePlaneUpdate ignores progress while this is null, but
        /// both drop handlers call it directly, so drops need a plane to exist first.
        /// </summary>
        Dropper m_SpawnedPlane;

        /// <summary>
        /// Prefabs for the ring and the plane, instantiated on demand by SpawnRing and SpawnPlane.
        /// </summary>
        [SerializeField] GameObject m_TheRing;
        [SerializeField] GameObject m_Plane;

        [SerializeField] Material m_enemyMaterial;
        
        public Material EnemyMaterial { get {return m_enemyMaterial;}}
        public GameObject PlayerObject
        {
            get { return m_PlayerObject; }
        }

        /// <summary>
        /// Body of the local player. RespawnLocalPlayer replaces it with a fresh instance on every
        /// local respawn.
        /// </summary>
        GameObject m_SpawnedPlayer;

        /// <summary>
        /// Cached database singletons. Loot prefabs are looked up by loot type and car prefabs by
        /// car identifier.
        /// </summary>
        LootDatabase m_LootDatabase;
        CarDatabase m_CarDatabase;

        TeamMateNames m_TeammateNames;


        /// <summary>
        /// Returns a new array copied from the alive list, so a caller can hold or iterate it while
        /// handlers keep changing the list. Dead players are not included.
        /// </summary>
        public TABGPlayerClient[] Players
        {
            get
            {
                return m_AlivePlayers.ToArray();
            }
        }
        /// <summary>
        /// Non-null while the camera follows another player. AssignNewSpectator sets it, and so
        /// does the local-death path in HandlePlayerDead for a short time before AssignNewSpectator
        /// runs.
        /// </summary>
        private TABGPlayerClient m_SpectatingPlayer;

        /// <summary>
        /// Team records for teams still in the match. AddTeam creates or extends one when a player
        /// is added, RemovePlayerFromTeam drops a team once it has no players, and HandleTeamDead
        /// removes an eliminated team outright.
        /// </summary>
        TeamStandings m_TeamsAlive;
        /// <summary>
        /// Players known to be alive. FindPlayer and most handlers search only this list. Death
        /// moves a record to m_DeadPlayers and respawn moves it back, rather than keeping it in
        /// both lists.
        /// </summary>
        List<TABGPlayerClient> m_AlivePlayers;
        /// <summary>
        /// Players who died but are still in the match. They stay here for team-mate lists, for
        /// respawn through RespawnClient and for removal when they leave.
        /// </summary>
        List<TABGPlayerClient> m_DeadPlayers;
        /// <summary>
        /// Loot pickups that are currently instantiated, matched by network id through FindWeapon.
        /// SpawnItem and SpawnWeapon replace an entry with the same id rather than adding a second
        /// one.
        /// </summary>
        List<NetworkGun> m_Weapons;

        /// <summary>
        /// Loot announced by HandleChunkEntry or HandlePlayerJoin but not yet instantiated, keyed
        /// by network id. An id that is announced twice is queued only once. Update drains this one
        /// item per frame.
        /// </summary>
        Dictionary<int, WeaponStub> m_weaponsToSpawn = new Dictionary<int, WeaponStub>();
        /// <summary>
        /// Scratch list of stubs spawned this frame. It is needed because Update cannot change
        /// m_weaponsToSpawn while it is enumerating it.
        /// </summary>
        List<WeaponStub> m_weaponsSpawnedThisFrame = new List<WeaponStub>();
        /// <summary>
        /// Every car described in the join packet. The visual Car inside an entry can be null or
        /// destroyed while it is out of range. The entry itself stays, so RespawnVisualCar can
        /// rebuild the visual from CarIdentifier.
        /// </summary>
        List<TABGCarClient> m_Cars;

        /// <summary>
        /// True whenever m_SpectatingPlayer is set. This includes the four seconds after a local
        /// death, when HandlePlayerDead sets the target before AssignNewSpectator runs.
        /// </summary>
        public bool IsSpectating
        {
            get
            {
                return (m_SpectatingPlayer != null);
            }
        }

        public TABGPlayerClient SpectatingPlayer
        {
            get
            {
                return m_SpectatingPlayer;
            }
        }

        /// <summary>
        /// Set by EndGame, and by HandleTeamDead when the local team is eliminated. Once it is
        /// true, RemovePlayerFromTeam stops changing team records.
        /// </summary>
        public bool GameEnded { get; private set; }
        /// <summary>
        /// Null until SpawnLocalPlayer runs from the local branch of HandlePlayerJoin. Many
        /// handlers dereference it, so events that arrive before that join cannot be applied.
        /// </summary>
        public TABGPlayerClient LocalPlayer { get; private set; }

        /// <summary>
        /// Set in the local branch of HandlePlayerJoin. After that, a second world-state join is
        /// rejected; before it, joins of other players are ignored.
        /// </summary>
        bool m_Inited;
        bool m_HasJumped;

        ClientGameHandler m_GameHandler;

        RingSettings m_RingSettings;

        /// <summary>
        /// While true, LateUpdate treats a dropped connection as expected. ShowPlacement sets it
        /// before leaving the room. Disconnect overwrites it with its argument, which is false by
        /// default.
        /// </summary>
        public bool DidSelfLeave { get; private set; }

        /// <summary>
        /// Pending loot entry. Both producers store the network id in Index, which is also the
        /// dictionary key, and the loot type in UniqueIdentifier. Update passes UniqueIdentifier as
        /// SpawnWeapon's type for that reason.
        /// </summary>
        private struct WeaponStub
        {
            public int Index;
            public int UniqueIdentifier;
            public int Quantity;
            public Vector3 SpawnPosition;
        }

        /// <summary>
        /// Listener slots. The Add methods combine listeners with +=, except the team-board one,
        /// which is assigned. Most invocations check for null first. m_OnKillAction and
        /// m_ShowScoreBoardForSecondsAction are called directly, so a listener must be registered
        /// before those events arrive.
        /// </summary>
        System.Action m_OnPlayersUpdatedAction;
        System.Action m_OnTeamsUpdatedAction;
        System.Action m_OnTeamMatesUpdatedAction;
        System.Action m_OnTeamScoresChangedAction;
        System.Action m_OnTeamBoardChangedAction;
        System.Action<float> m_ShowScoreBoardForSecondsAction;
        System.Action<byte, byte> m_OnShowPlacementAction;
        System.Action<string> m_OnGameEndAction;
        /// <summary>
        /// The int is the killer's new NumberOfKills. A value of -1 marks a message that carries no
        /// kill tally, such as a death, a down or a suicide.
        /// </summary>
        System.Action<string, int> m_OnKillAction;
        /// <summary>
        /// Receives the killer, the victim and the weapon identifier from HandlePlayerDead. Killer
        /// or victim may be null when that player is not in the alive list.
        /// </summary>
        System.Action<TABGPlayerClient, TABGPlayerClient, int> m_OnKillFeedAction;
        System.Action m_OnSpectatorChangedAction;
        /// <summary>
        /// Read once in Awake from the room's custom properties, falling back to BattleRoyale.
        /// Brawl changes death scoring, EndGame and BrawlEnded.
        /// </summary>
        public GameMode CurrentGameMode { get; private set; }

        /// <summary>
        /// Static, so the connection outlives this component. OnDestroy and OnApplicationQuit
        /// disconnect its peer and stop its thread.
        /// </summary>
        static PhotonLoadBalancingClient m_Client;

        /// <summary>
        /// Buffers player-update events from EnquePlayerUpdate. Update runs it each frame, and it
        /// hands events to HandlePlayerUpdate, the callback it was built with in Awake.
        /// </summary>
        private ClientUpdateQueueHandler m_UpdateHandlerQueue;

        /// <summary>
        /// Toggled with Q. UpdateDebug then shows or hides debug views on alive players to match.
        /// </summary>
        bool m_ShowDebug;

        /// <summary>
        /// Parameter keys. TargetUserIdKey is read in HandlePlayerJoin to filter events addressed
        /// to one user. EventCodeKey and EventDataKey hold the event code and the byte payload in
        /// every outgoing RaiseEvent dictionary.
        /// </summary>
        const byte TargetUserIdKey = 14;
        const byte EventDataKey = 18;
        const byte EventCodeKey = 19;
        
        /// <summary>
        /// Set by HandleKickMessage, so that the disconnect which follows does not also set the
        /// generic disconnect menu error in LateUpdate.
        /// </summary>
        bool m_wasKicked = false;



        /// <summary>
        /// Builds every collection the handlers use. The lists are created here rather than at
        /// declaration, so nothing in this class may touch them before Awake has run.
        /// </summary>
        private void Awake()
        {
            Time.timeScale = 1;

            // The connector must already be in a room, because CurrentRoom is read straight away
            // to find the game mode.
            m_Client = PhotonServerConnector.Client;
            if (m_Client.CurrentRoom.CustomProperties.ContainsKey(TABGKeys.GAMEMODE_KEY))
            {
                CurrentGameMode = (GameMode)m_Client.CurrentRoom.CustomProperties[TABGKeys.GAMEMODE_KEY];
            }
            else
            {
                CurrentGameMode = GameMode.BattleRoyale;
            }


            // With the connector's thread stopped, the m_Client.Run call in Update drives the
            // connection from this point on.
            PhotonServerConnector.StopNetworkThread();
            m_Client.AssignServerHandler(this);
            
            // Clears the static interactable registry, so entries from an earlier scene do not
            // linger.
            InteractionHandler.interactables.Clear();
            
            // Removes every Car already in the scene. In a match, car visuals come only from
            // SpawnCar.
            DeleteObjects();

            // Registers this handler with AntiCheatClient before any events are processed.
            AntiCheatClient.SetServerHandler(this);

            m_GameHandler = new ClientGameHandler(this);
            
            m_LootDatabase = LootDatabase.Instance;
            m_CarDatabase = CarDatabase.Instance;

            m_AlivePlayers = new List<TABGPlayerClient>();
            m_DeadPlayers = new List<TABGPlayerClient>();
            
            m_TeamsAlive = new TeamStandings();
            m_Weapons = new List<NetworkGun>();
            m_Cars = new List<TABGCarClient>();

            m_UpdateHandlerQueue = new ClientUpdateQueueHandler(HandlePlayerUpdate);

            // Clears the static spectated Player, so a target from a previous match is not carried
            // over.
            Player.spectatingPlayer = null;
        }




        /// <summary>
        /// Runs after Awake, so m_Client is assigned. The full world state for this client is read
        /// in the local branch of HandlePlayerJoin.
        /// </summary>
        private void Start()
        {
            RequestInit();
        }

        /// <summary>
        /// Each frame pumps the connection first, then the game handler, then queued player
        /// updates. That order lets updates received this frame be applied in the same frame.
        /// Afterwards at most one pending loot item is spawned.
        /// </summary>
        private void Update()
        {
            m_Client.Run();
            m_GameHandler.Run();
            m_UpdateHandlerQueue.Run();
            ListenForKeys();
            
            // Dictionary enumeration order is unspecified, so which pending item spawns first is
            // arbitrary. The break limits spawning to one item per frame; for example, 300 queued
            // items take 300 frames to appear.
            foreach(KeyValuePair<int,WeaponStub> entry in m_weaponsToSpawn)
            {
                WeaponStub w = entry.Value;
                // The argument order follows the stub's use. UniqueIdentifier carries the loot
                // type and Index the network id, matching SpawnWeapon(type, index, ...).
                SpawnWeapon(w.UniqueIdentifier, w.Index, w.Quantity, w.SpawnPosition);
                m_weaponsSpawnedThisFrame.Add(w);
                break; // Only spawn one per frame... else might FPS lock clients..
            }
            // Removal happens after the foreach because a Dictionary cannot be changed while it is
            // enumerated. Index is the same value both producers used as the stub's key.
            for(int i = m_weaponsSpawnedThisFrame.Count - 1; i >= 0; i--)
            {
                m_weaponsToSpawn.Remove(m_weaponsSpawnedThisFrame[i].Index);
                m_weaponsSpawnedThisFrame.RemoveAt(i); // Clear up each frame, should be fine...
            }
        }

        // Only here cause of disconnect
        private void LateUpdate()
        {
            // Checked every frame. A dropped connection is ignored if the leave was expected
            // through DidSelfLeave. Otherwise a disconnect error is recorded, unless a kick
            // already explained the drop, and the client goes back to the menu.
            if (m_Client.State == ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected)
            {
                if (DidSelfLeave)
                {
                    return;
                }
                Debug.Log("Disconnected! " + m_Client.DisconnectedCause.ToString());

                if (!m_wasKicked)
                {
                    PhotonServerConnector.MenuError = MenuError.Disconnect;
                }

                // Disconnect() with no argument sets DidSelfLeave to false, leaves the room and
                // loads the menu scene.
                Disconnect();
            }
        }

        /// <summary>
        /// Sends a one-byte payload holding the player index the connector assigned, as a reliable
        /// RequestInit event.
        /// </summary>
        private void RequestInit()
        {
            byte playerIndex = PhotonServerConnector.PlayerIndex;
            
            Debug.Log("Requesting WorldState! " + m_Client.UserId);

            byte[] packetData = { playerIndex };

            // Send my init packet...
            var data = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.RequestInit }, { EventDataKey, packetData } };

            // The last argument of OpCustom marks the operation as reliable. Position, passenger
            // and car updates pass false; every other send in this class passes true.
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, data, true);
        }

        private void DeleteObjects()
        {
            Car[] cars = FindObjectsOfType<Car>();

            int count = cars.Length;
            for (int i = count - 1; i >= 0; i--)
            {
                Destroy(cars[i].gameObject);
            }
        }

        private void SearchForSeats()
        {
            Seat[] seats = FindObjectsOfType<Seat>();

            for(int i = 0, n = seats.Length; i < n; i++)
            {
                Seat seat = seats[i];
                seat.SetNetworkIndex(i); // Someone has to add everyones seats...
            }
        }

        /// <summary>
        /// Can return null once the local team has been removed from m_TeamsAlive, for example
        /// after HandleTeamDead.
        /// </summary>
        public TeamWrapper GetLocalTeam()
        {
            return m_TeamsAlive.GetTeamWithIndex(LocalPlayer.GroupIndex);
        }

        public TeamStandings GetTeamStandings()
        {
            return m_TeamsAlive;
        }

        /// <summary>
        /// Returns the team record for any index. BrawlEndCoroutine reads its PlayersInTeam to list
        /// the winners.
        /// </summary>
        public TeamWrapper GetPlayersInTeam(byte teamIndex)
        {
            return m_TeamsAlive.GetTeamWithIndex(teamIndex);
        }

        /// <summary>
        /// Searches only the alive list, so a dead or unknown index yields null.
        /// </summary>
        public TABGPlayerClient GetPlayer(byte index)
        {
            return m_AlivePlayers.Find(p => p.PlayerIndex == index);
        }

        public int GetTeamsAlive()
        {
            return m_TeamsAlive.GetNumberOfTeams();
        }

        public int GetPlayersAlive()
        {
            return m_AlivePlayers.Count;
        }

        /// <summary>
        /// Stores the callback that AddTeam and RemovePlayerFromTeam fire when team membership
        /// changes. Because it uses plain assignment, a later call replaces an earlier listener
        /// instead of adding to it.
        /// </summary>
        public void AddOnScoresChangedAction(System.Action a)
        {
            m_OnTeamBoardChangedAction = a;
        }

        /// <summary>
        /// Fired by RemoveOldSpectator and by AssignNewSpectator, so one switch of target fires it
        /// twice.
        /// </summary>
        public void AddOnSpectatorChangedAction(System.Action a)
        {
            m_OnSpectatorChangedAction += a;
        }

        /// <summary>
        /// Fired at the end of every HandlePlayerDead, after any Brawl team scores are updated.
        /// </summary>
        public void AddOnTeamScoresChanged(System.Action a)
        {
            m_OnTeamScoresChangedAction += a;
        }

        /// <summary>
        /// Fired by SpawnRemotePlayer when a newly added player shares the local group.
        /// </summary>
        public void AddOnTeamMatesChangedAction(System.Action a)
        {
            m_OnTeamMatesUpdatedAction += a;
        }

        /// <summary>
        /// Fired on changes to the alive and dead lists: adding, removing, deaths, respawns and the
        /// local spawn.
        /// </summary>
        public void AddOnPlayersUpdatedAction(System.Action a)
        {
            m_OnPlayersUpdatedAction += a;
        }

        /// <summary>
        /// Fired when a team record is added to or removed from m_TeamsAlive.
        /// </summary>
        public void AddOnTeamsUpdatedAction(System.Action a)
        {
            m_OnTeamsUpdatedAction += a;
        }

        public void AddOnKillFeedChangedAction(System.Action<TABGPlayerClient, TABGPlayerClient, int> a)
        {
            m_OnKillFeedAction += a;
        }

        /// <summary>
        /// Listeners receive the message text and a kill count, with -1 for messages that carry no
        /// count. Several handlers invoke this without a null check, so a listener must be in place
        /// before deaths or downs arrive.
        /// </summary>
        public void AddOnKillEvent(System.Action<string,int> a)
        {
            m_OnKillAction += a;
        }

        /// <summary>
        /// BrawlEndCoroutine invokes this directly with five seconds, so a listener is needed
        /// before a Brawl ends.
        /// </summary>
        public void AddShowScoreBoardAction(System.Action<float> a)
        {
            m_ShowScoreBoardForSecondsAction += a;
        }

        public void AddOnGameEnd(System.Action<string> a)
        {
            m_OnGameEndAction += a;
        }

        /// <summary>
        /// Called through ShowPlacement with the placement and the winning team index. The index is
        /// byte.MaxValue when no winner was passed.
        /// </summary>
        public void AddOnPlacementGiven(System.Action<byte, byte> a)
        {
            m_OnShowPlacementAction += a;
        }

        // Delete this to replace it with Buttons and UI in the future
        private void ListenForKeys()
        {
            // P, O and Q form an else-if chain, so at most one of them acts per frame. L and the
            // right arrow are checked independently of them and of each other.
            if (Input.GetKeyDown(KeyCode.P))
            {
                Debug.Log("Ping: " + m_Client.loadBalancingPeer.RoundTripTime);
            }
            else if(Input.GetKeyDown(KeyCode.O))
            {
                PingUnityServer();
            }
            else if(Input.GetKeyDown(KeyCode.Q))
            {
                m_ShowDebug = !m_ShowDebug;
                UpdateDebug();
            }

            
            if(Input.GetKeyDown(KeyCode.L))
            {
                // Leaves the room and returns to the menu with DidSelfLeave set to false.
                Disconnect();
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                // Only asks the server for a new target. The local view changes only when
                // AssignNewSpectator runs, either from HandleSpectatorForce or from the
                // local-death path.
                SearchForNewSpectator();
            }

        }

        /// <summary>
        /// Applies the current m_ShowDebug value to alive players only. Dead players keep whatever
        /// they were showing.
        /// </summary>
        private void UpdateDebug()
        {
            int numPlayers = m_AlivePlayers.Count;
            for (int i = 0; i < numPlayers; i++)
            {
                TABGPlayerClient p = m_AlivePlayers[i];
                if (m_ShowDebug)
                {
                    p.ShowDebug();
                }
                else
                {
                    p.HideDebug();
                }
            }
        }

        /// <summary>
        /// Stores the settings so HandlePlayerJoin can pass them back later. It then copies the
        /// sizes, speeds and base time into a closure and runs it through WaitThen with a zero
        /// wait.
        /// </summary>
        public void SpawnRingIn(RingSettings settings)
        {
            m_RingSettings = settings;
            float waitTime = settings.SpawnWaitTime;

            float[] sizes = settings.Sizes;
            float[] speeds = settings.Speeds;
            float baseTime = settings.BaseTime;
            Action action = delegate
            {
                SpawnRing(sizes, speeds, baseTime);
            };

            StartCoroutine(WaitThen(0, action));
        }

        /// <summary>
        /// Refuses to make a second ring while one exists. Unity's overloaded null check treats a
        /// destroyed ring as null, so once HandleServerRestart destroys it a new ring can be made.
        /// </summary>
        private void SpawnRing(float[] sizes, float[] speeds, float baseTime)
        {
            if (m_SpawnedRing != null)
            {
                Debug.LogError("Trying to spawn several rings, not allowed...");
                return;
            }
            GameObject obj = Instantiate(m_TheRing);
            TheRing ring = obj.GetComponent<TheRing>();

            ring.ringSizes = sizes;
            ring.ringSpeeds = speeds;
            ring.SetBaseTime(baseTime);

            m_SpawnedRing = ring;
        }

        /// <summary>
        /// Waits in real time, so the delay ignores Time.timeScale. It is used for the ring spawn,
        /// the spectator switch after a local death and leaving the room after a placement.
        /// </summary>
        private IEnumerator WaitThen(float t, Action p)
        {
            yield return new WaitForSecondsRealtime(t);
            p();
        }

        /// <summary>
        /// Yields null once per frame, so frames = 2 runs the action two frames later. Chunk
        /// handlers use it to apply weapons and effects to freshly spawned bodies.
        /// </summary>
        private IEnumerator WaitFramesThen(int frames, Action p)
        {
            for(int i = 0; i < frames; i++)
            {
                yield return null;
            }
            p();
        }

        /// <summary>
        /// Returns null when the database answers with an entry whose Index is int.MinValue; this
        /// code treats such an entry as missing.
        /// </summary>
        private Car GetCarPrefab(int carIndex)
        {
            CarDataEntry dataEntry = m_CarDatabase.GetDataEntry(carIndex);
            if(dataEntry.Index == int.MinValue)
            {
                return null;
            }
            return dataEntry.prefab.GetComponent<Car>();
        }

        // Only used for visual car...
        private Car SpawnCar(int carIndex, Vector3 carPos, Quaternion carRot)
        {
            // Instantiates the prefab for the car identifier at the given pose and returns its Car
            // component.
            GameObject carPrefab = m_CarDatabase.GetDataEntry(carIndex).prefab;
            GameObject obj = Instantiate(carPrefab, carPos, carRot);            
            return obj.GetComponent<Car>();
        }

        private void ThrowItem()
        {
        }

        /// <summary>
        /// Spawns a dropped item for the network id index. Any tracked pickup with the same id is
        /// untracked and destroyed first, so this call leaves one pickup per id. Unlike
        /// SpawnWeapon, it places the item exactly at pos, makes its Rigidbody kinematic and does
        /// not call SpawnStrip.
        /// </summary>
        private GameObject SpawnItem(int type, int index, int quantity, Vector3 pos)
        {
            // Just in case...
            NetworkGun NetworkGun = FindWeapon(index);
            if(NetworkGun != null)
            {
                Debug.Log("Duplicate Weapon " + index );
                m_Weapons.Remove(NetworkGun);
                if(NetworkGun.PickUpGun)
                {
                    Destroy(NetworkGun.PickUpGun.gameObject);
                }
            }


            GameObject obj = Instantiate(m_LootDatabase.GetDataEntry(type).prefab);
            if (obj == null)
            {
                Debug.LogError("Cannot find loot with ID: " + type);
                return null;
            }
            // Kinematic, so forces do not move it. HandleItemDrop adds a TrejectoryCalculator
            // afterwards.
            obj.GetComponent<Rigidbody>().isKinematic = true;
            obj.transform.position = pos;
            Pickup pickup = obj.GetComponent<Pickup>();
            pickup.m_quanitity = quantity;
            pickup.InitNetworkIndex(index);

            // Tracks the pickup under its network id and loot type, so later pick-up, removal and
            // chunk-exit events can find it.
            NetworkGun newNetWPack = new NetworkGun(pickup, index, type);

            m_Weapons.Add(newNetWPack);
            return obj;
        }

        /// <summary>
        /// Sets every tracked pickup active. Both drop handlers call it when the local player
        /// leaves the plane.
        /// </summary>
        private void ActivateAllWeapons()
        {
            foreach (NetworkGun guns in m_Weapons)
            {
                guns.PickUpGun.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Makes sure a car record has a visual. An existing visual only has its seats collected
        /// again. Otherwise a new visual is spawned at the world origin and its seats assigned, and
        /// its position comes only from later car updates.
        /// </summary>
        private void RespawnVisualCar(TABGCarClient oldCar)
        {
            if(oldCar.CarReference != null)
            {
                Car visualCar = oldCar.CarReference;
                Seat[] seats = visualCar.GetComponentsInChildren<Seat>();
                // Just in case, reinitialize seats... Not good for performance but error prone otherwise...
                oldCar.UpdateSeats(seats);                
                return;
            }

            
            Car obj = SpawnCar(oldCar.CarIdentifier, Vector3.zero, Quaternion.identity);
            oldCar.UpdateVisualCar(obj); // Just in case...

            // Assign Seats
            Seat[] seats2 = obj.GetComponentsInChildren<Seat>();
            oldCar.UpdateSeats(seats2);

        }

        // On every single clientRespawn...
        private TABGCarClient RespawnVisualCar(int index, Vector3 pos, Quaternion rot, float health)
        {
            TABGCarClient oldCar = m_Cars.Find(c => c.CarIndex == index);
            if(oldCar == null)
            {
                Debug.LogError("Cant find car to replicate: " + index);
                return null;
            }

            if (oldCar.CarReference != null)
            {
                Car visualCar = oldCar.CarReference;
                Seat[] seats = visualCar.GetComponentsInChildren<Seat>();
                oldCar.UpdateSeats(seats); // Just in case ...
                return oldCar;
            }


            Car obj = SpawnCar(oldCar.CarIdentifier, pos, rot);
            oldCar.UpdateVisualCar(obj); // Just in case...

            // Assign Seats
            Seat[] seats2 = obj.GetComponentsInChildren<Seat>();
            oldCar.UpdateSeats(seats2);
            return oldCar;

        }

        /// <summary>
        /// Spawns loot for network id index at a slightly scattered position. It makes the pickup
        /// report the requested type, sets the quantity, calls SpawnStrip and then tracks it.
        /// </summary>
        private GameObject SpawnWeapon(int type, int index, int quantity, Vector3 pos)
        {
            GameObject obj = Instantiate(m_LootDatabase.GetDataEntry(type).prefab);
            if (obj == null)
            {
                Debug.LogError("Cannot find loot with ID: " + type);
                return null;
            }
            // Scatters items by up to 0.2 units along x and z. For example, random values 0.5 and
            // 0.25 move the item 0.1 along x and 0.05 along z.
            obj.transform.position = pos + Vector3.right *0.2f *UnityEngine.Random.Range(0f,1f) + Vector3.forward*0.2f*UnityEngine.Random.Range(0f,1f);
            Pickup pickup = obj.GetComponent<Pickup>();
            pickup.InitNetworkIndex(index);

            //debug
            if(pickup.m_itemIndex != type)
            {
                // When the prefab's own item index disagrees with the requested type, the
                // requested type wins, so the pickup reports what the server sent.
                Debug.LogError("Item index is wrong, Is: " + pickup.m_itemIndex + " Excpecting: " + type);
                pickup.m_itemIndex = type; // Just in case...
            }

            pickup.m_quanitity = quantity;
            pickup.SpawnStrip();

            NetworkGun newNetWPack = new NetworkGun(pickup, index, type);
            // Replaces a tracked pickup with the same network id only after the new one exists,
            // destroying the old object. This call therefore leaves one tracked pickup per id.
            NetworkGun existing = FindWeapon(index);
            if(existing != null)
            {
                m_Weapons.Remove(existing);
                if(existing.PickUpGun)
                {
                    Destroy(existing.PickUpGun.gameObject);
                }
            }
            m_Weapons.Add(newNetWPack);
            return obj;
        }

        /// <summary>
        /// Adds the player to the alive list and to its team, then fires the players callback. The
        /// team callbacks fire first, inside AddTeam.
        /// </summary>
        private void AddPlayer(TABGPlayerClient newPlayer)
        {
            m_AlivePlayers.Add(newPlayer);
            AddTeam(newPlayer);

            if (m_OnPlayersUpdatedAction != null)
            {
                m_OnPlayersUpdatedAction();
            }
        }

        /// <summary>
        /// m_TeamsAlive.AddTeam returns the wrapper for the group index, and the player is added to
        /// it.
        /// </summary>
        private void AddTeam(TABGPlayerClient client)
        {
            TeamWrapper wrapper = m_TeamsAlive.AddTeam(client.GroupIndex);
            wrapper.AddPlayerToTeam(client);
            
            if (m_OnTeamsUpdatedAction != null)
            {
                m_OnTeamsUpdatedAction();
            }

            if (m_OnTeamBoardChangedAction != null)
            {
                m_OnTeamBoardChangedAction();
            }
        }

        /// <summary>
        /// Does nothing after the game has ended or when the team is already gone. Otherwise it
        /// removes the player, drops the team when it becomes empty and notifies the team board.
        /// </summary>
        private void RemovePlayerFromTeam(TABGPlayerClient player)
        {
            if (GameEnded)
            {
                return;
            }

            byte index = player.GroupIndex;

            TeamWrapper wrapper = m_TeamsAlive.GetTeamWithIndex(index);
            if (wrapper == null)
            {
                return;
            }
            wrapper.RemovePlayerFromTeam(player);
            if (wrapper.PlayersInTeam.Count <= 0)
            {
                RemoveTeam(index);
            }

            if (m_OnTeamBoardChangedAction != null)
            {
                m_OnTeamBoardChangedAction();
            }
        }

        /// <summary>
        /// Removes the team record and fires the teams callback. HandleTeamDead calls this
        /// directly, and RemovePlayerFromTeam calls it when the last member leaves.
        /// </summary>
        private void RemoveTeam(byte team)
        {
            m_TeamsAlive.RemoveTeam(team);
            
            if (m_OnTeamsUpdatedAction != null)
            {
                m_OnTeamsUpdatedAction();
            }
        }

        // Destroy player object...
        private void RemovePlayer(TABGPlayerClient player, bool destroyPlayer = false)
        {
            if (m_AlivePlayers.Contains(player))
            {
                m_AlivePlayers.Remove(player);
            }
            else if(m_DeadPlayers.Contains(player))
            {
                m_DeadPlayers.Remove(player);
            }

            if (destroyPlayer && player.PlayerObject != null)
            {
                Destroy(player.PlayerObject);
            }

            if (m_OnPlayersUpdatedAction != null)
            {
                m_OnPlayersUpdatedAction();
            }
        }

        /// <summary>
        /// Creates the local body at the spawn position and builds the LocalPlayer record. It hands
        /// control to the body's NetworkPlayer with the local flag set and registers the record,
        /// which also creates its team. Gear comes from the connector's comma-separated string.
        /// </summary>
        private void SpawnLocalPlayer(byte playerIndex, byte groupIndex, Vector3 pos)
        {
            Debug.Log("Spawning LocalPlayer with groupIndex: " + groupIndex);

            // Sync position
            GameObject newPlayer = Instantiate(m_PlayerObject, pos, Quaternion.identity);
            newPlayer.name = "(LOCAL)" + playerIndex + " : " + PhotonServerConnector.PlayerName;

            LocalPlayer = new TABGPlayerClient(PhotonServerConnector.PlayerName, playerIndex, groupIndex);
            LocalPlayer.UpdateObject(newPlayer);
            // The true argument marks this body as locally controlled. RespawnPlayer passes false
            // for remote bodies.
            newPlayer.FetchComponent<NetworkPlayer>().GetControl(this, true, LocalPlayer);
            AddPlayer(LocalPlayer); // Creates it's own team

            m_SpawnedPlayer = newPlayer;
            CharacterGearHandler gearHandler = m_SpawnedPlayer.GetComponent<CharacterGearHandler>();
            if (gearHandler == null)
            {
                Debug.LogError("No GearHandler can be found on player: " + PhotonServerConnector.PlayerName, m_SpawnedPlayer);
                return;
            }
            // Parses the gear string into numbers, so "3,17,42" becomes {3, 17, 42}. A non-numeric
            // entry makes int.Parse throw.
            int[] localGear = Array.ConvertAll(PhotonServerConnector.PlayerGearData.Split(','), int.Parse);
            LocalPlayer.AssignGearData(localGear);
            gearHandler.RemoveAllGear();
            gearHandler.AttachGear(localGear);

            if (m_OnPlayersUpdatedAction != null)
            {
                m_OnPlayersUpdatedAction();
            }
        }

        /// <summary>
        /// Only creates the record. A remote player has no body until RespawnPlayer runs, which
        /// happens on demand in HandlePlayerUpdate, the chunk handlers, the drop handlers and
        /// spectating. LocalPlayer must already be set for the group comparison.
        /// </summary>
        private void SpawnRemotePlayer(string playerName, byte playerIndex, byte groupIndex, int[] gearData, int weapon = int.MaxValue)
        {
            TABGPlayerClient newPlayer = new TABGPlayerClient(playerName, playerIndex, groupIndex);
            AddPlayer(newPlayer);
            if (groupIndex == LocalPlayer.GroupIndex)
            {
                if(m_OnTeamMatesUpdatedAction != null)
                {
                    m_OnTeamMatesUpdatedAction();
                }
            }

            newPlayer.AssignGearData(gearData);
            // int.MaxValue, the default, stands for no weapon. RespawnPlayer skips re-equipping in
            // that case.
            newPlayer.ChangeWeaponType(weapon);
        }

        /// <summary>
        /// Numbers the alive members of the local group 0 to 3 by ascending player index, and
        /// HandleMarkerRecieved uses that number as the marker slot. For example, indices 7, 2 and
        /// 5 become 2→0, 5→1 and 7→2. Members beyond the fourth keep whatever number they had.
        /// </summary>
        private void AssignPlayersTeamIndex()
        {
            byte teamIndexToAssign = LocalPlayer.GroupIndex;
            List<TABGPlayerClient> players = m_AlivePlayers.FindAll((p) => p.GroupIndex == teamIndexToAssign);
            players = players.OrderBy(g => g.PlayerIndex).ToList();

            byte playerCount = (byte)players.Count;


            if (players.Count > 4)
            {
                Debug.Log("More players in a single team than 4 Just soing the first 4 for now...");
                playerCount = 4;
            }
            for (byte i = 0; i < playerCount; i++)
            {
                // Set the team index
                players[i].SetPlayerTeamIndex(i);
            }
        }

        /// <summary>
        /// Both ring helpers need m_SpawnedRing to exist.
        /// </summary>
        private void SyncRing(float timeTravelled)
        {
            m_SpawnedRing.SyncTime(timeTravelled);
        }

        private void GiveRingNewState(byte newState, Vector3 pos, float size)
        {
            m_SpawnedRing.SyncRing(newState, pos, size);
        }

        /// <summary>
        /// Payload is an int32 key length, that many key bytes, then a uint64 state. The state goes
        /// through AntiCheatClient.InvalidateCache and the key opens the session. The value
        /// InvalidateCache returned is sent back with SendCacheState.
        /// </summary>
        public void HandleACMessage(EventData data)
        {
            Debug.Log("Handling AC message");

            byte[] latest = (byte[])data.Parameters[(byte)ParameterCode.Data];
            byte[] cachedKey;
            ulong cacheState;

            int keyLength = 0;

            using (MemoryStream stream = new MemoryStream(latest))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    keyLength = reader.ReadInt32();

                    cachedKey = reader.ReadBytes(keyLength);
                    cacheState = reader.ReadUInt64();
                }
            }

            ulong myCache = AntiCheatClient.InvalidateCache(cacheState);
            AntiCheatClient.EstablishSession(cachedKey);

            SendCacheState(myCache);
        }

        /// <summary>
        /// Marks the client as kicked, maps the reason byte to a message and queues it in the
        /// global message box. A reason outside the listed cases queues an empty string.
        /// </summary>
        public void HandleKickMessage(EventData data)
        {
            Debug.Log("Handling kick message");
            byte targetIndex = (byte)data.Parameters[(byte)ParameterCode.OwnerKey];

            KickMessage messageReason = (KickMessage)(byte)data.Parameters[(byte)ParameterCode.Code];

            // LateUpdate reads this when the connection drops, so the generic disconnect error
            // does not replace the kick message.
            m_wasKicked = true;


            string message = string.Empty;

            switch(messageReason)
            {
                case KickMessage.Kick_Auth_Invalid:
                message = ErrorMessages.KICK_INVALID_AUTH;
                break;
                case KickMessage.Kick_Ban:
                message = ErrorMessages.KICK_BAN;
                break;
                case KickMessage.Kick_Cache_Invalid:
                message = ErrorMessages.KICK_CACHE_INVALID;
                break;
                case KickMessage.Kick_Cache_Timeout:
                message = ErrorMessages.KICK_CACHE_TIMEOUT;
                break;
                case KickMessage.Kick_Timeout1:
                message = ErrorMessages.KICK_TIMEOUT_1;
                break;
                case KickMessage.Kick_Timeout15:
                message = ErrorMessages.KICK_TIMEOUT_15;
                break;
                case KickMessage.Kick_Agent_Turned_Off:
                message = ErrorMessages.KICK_AGENT_TURNED_OFF;
                break;
                case KickMessage.Kick_FirstTimeUsingThisCheat:
                message = ErrorMessages.KICK_FIRST_TIME_USING_CHEAT;
                break;
                case KickMessage.Kick_FirstTimeUsingThisCheat_After:
                message = ErrorMessages.KICK_FIRST_TIME_USING_CHEAT_After;
                break;

            }



            Singleton<GlobalCanvasSingleton>.Instance.UIMessageBox.QueueMessage(message, null);
            // Display a reason...
            Debug.Log("Received kickmessage: " +  messageReason);
        }

        /// <summary>
        /// Payload is the victim index byte, an effect byte and a float radius multiplier, six
        /// bytes in the layout ClientDoEffect writes. An effect for a victim not in the alive list
        /// is logged and ignored, and it is applied only if the victim has a body handler.
        /// </summary>
        public void HandlePlayerEffect(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            WeaponEffect effect;
            float weaponRadiusMultiplier;
            byte victimIndex;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    victimIndex = reader.ReadByte();
                    effect = (WeaponEffect)reader.ReadByte();
                    weaponRadiusMultiplier = reader.ReadSingle();
                }
            }

            TABGPlayerClient victim = FindPlayer(victimIndex);
            if(victim == null)
            {
                Debug.LogError("Cant find player getting effect: " + victimIndex);
                return;
            }

            if (victim.NetworkPlayerHandler != null)
            {
                victim.NetworkPlayerHandler.AddEffect(effect, weaponRadiusMultiplier);
            }
        }

        /// <summary>
        /// Payload is two raw bytes, player index then state, matching what SendLocalPlayerState
        /// writes. The record is updated first, and the body, if any, then refreshes from it.
        /// </summary>
        public void HandlePlayerStateChanged(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte index = raised[0];
            TABGPlayerState playerState = (TABGPlayerState)raised[1];

            TABGPlayerClient changedState = FindPlayer(index);
            if (changedState == null)
            {
                Debug.LogError("Cant find player with index: " + index);
                return;
            }

            changedState.UpdatePlayerState(playerState);

            // Update view...
            if (changedState.NetworkPlayerHandler != null)
            {
                changedState.NetworkPlayerHandler.UpdatePlayerState();
            }

        }

        /// <summary>
        /// Payload is the player index, an int32 gear count and that many int32 gear ids, as
        /// ClientChangeGear writes. The local player's own change is dropped here because the local
        /// side applied it when sending.
        /// </summary>
        public void HandlePlayerGearChange(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex;
            int gearCount;
            int[] allGear;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();

                    if (playerIndex == LocalPlayer.PlayerIndex) // You already know...
                    {
                        return;
                    }

                    // ReadCount throws EndOfStreamException if the count is negative or larger
                    // than the remaining bytes allow, so a bad count never allocates a huge array.
                    gearCount = ReadCount(reader, sizeof(int));
                    allGear = new int[gearCount];
                    for (int i = 0; i < gearCount; i++)
                    {
                        allGear[i] = reader.ReadInt32();
                    }
                }
            }

            TABGPlayerClient gearChanged = FindPlayer(playerIndex);
            if (gearChanged == null)
            {
                Debug.LogError("Cant fin dplayer changing gear: " + playerIndex);
                return;
            }
            if (gearChanged.NetworkPlayerHandler)
            {
                gearChanged.NetworkPlayerHandler.ChangeGear(allGear);
            }

        }

        /// <summary>
        /// Payload is the player index and a landing position of three floats. Only an alive player
        /// whose body has a Skydiving component is affected.
        /// </summary>
        public void HandlePlayerLand(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex;
            Vector3 pos;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();
                    pos.x = reader.ReadSingle();
                    pos.y = reader.ReadSingle();
                    pos.z = reader.ReadSingle();

                }
            }


            TABGPlayerClient player = FindPlayer(playerIndex);
            if (player != null)
            {
                GameObject obj = player.PlayerObject;

                if (obj)
                {
                    Skydiving skydive = obj.GetComponent<Skydiving>();
                    if (skydive)
                    {
                        skydive.NetworkLand(pos);
                    }
                }
            }
        }

        /// <summary>
        /// Payload is a single float. It is forwarded to the plane only while a plane exists.
        /// </summary>
        public void HandlePlaneUpdate(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            // Value is between 0 - 1
            float value;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    value = reader.ReadSingle();
                }
            }
            
            if(m_SpawnedPlane != null)
            {
                m_SpawnedPlane.SyncProgress(value);
            }
        }

        /// <summary>
        /// Builds a one-byte payload with the local index and sends it reliably as
        /// RequestPlayerSuicide. Nothing changes locally in this method.
        /// </summary>
        public void KillLocalPlayer()
        {
            byte[] kill = new byte[1];
            using (MemoryStream stream = new MemoryStream(kill))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                }
            }
            var data = new Dictionary<byte, object>() { { EventDataKey, kill }, { EventCodeKey,
                        (byte)EventNetworkCode.RequestPlayerSuicide } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, data, true);
        }

        /// <summary>
        /// The first byte selects the update. Value 1 carries a state byte, a centre of three
        /// floats and a size; 0 carries the elapsed time; 2 starts the ring moving; any other value
        /// is ignored. Every branch needs the ring to be spawned already.
        /// </summary>
        public void HandleRingUpdate(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte info;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    info = reader.ReadByte();
                    if (info == 1)
                    {
                        byte state = reader.ReadByte();
                        Vector3 pos = Vector3.zero;

                        pos.x = reader.ReadSingle();
                        pos.y = reader.ReadSingle();
                        pos.z = reader.ReadSingle();

                        float size = reader.ReadSingle();

                        GiveRingNewState(state, pos, size);
                    }
                    else if (info == 0)
                    {
                        float timeTrannspired = reader.ReadSingle();

                        SyncRing(timeTrannspired);
                    }
                    else if(info == 2)
                    {
                        m_SpawnedRing.StartMoving();
                    }
                }
            }
        }

        /// <summary>
        /// Payload is one byte naming the player to watch. An index not in the alive list is logged
        /// and ignored.
        /// </summary>
        public void HandleSpectatorForce(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte spectateIndex;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    spectateIndex = reader.ReadByte();
                }
            }

            TABGPlayerClient found = FindPlayer(spectateIndex);
            if(found == null)
            {
                Debug.LogError("Cant find player to spectate with index: " + spectateIndex);
                return;
            }

            Debug.Log("Forcing to spectate: " + spectateIndex);
            AssignNewSpectator(found);

        }

        /// <summary>
        /// Payload is the dead index, the killer index, a spectate-target index, a length-prefixed
        /// name string and an int32 weapon id. The handler works in order: local death message,
        /// moving the victim to the dead list, the kill feed, kill credit and, in Brawl, team
        /// scores.
        /// </summary>
        public void HandlePlayerDead(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            
            
            byte deadIndex; byte killerIndex; byte spectating; int weaponIdentifier; string killerName;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    deadIndex = reader.ReadByte();
                    killerIndex = reader.ReadByte();

                    spectating = reader.ReadByte();
                    killerName = reader.ReadString();
                    weaponIdentifier = reader.ReadInt32();
                }
            }

            TABGPlayerClient dead = FindPlayer(deadIndex);
            TABGPlayerClient killer = FindPlayer(killerIndex);

            // Captured before the local-death branch below can set m_SpectatingPlayer, so kill
            // credit uses the spectating state from before this death.
            bool isSpectator = IsSpectating;

            // Local Player Died
            if (deadIndex == LocalPlayer.PlayerIndex)
            {
                // Fallback name when the killer is not in the alive list, for example after the
                // killer disconnected.
                string name = "Player";
                if (killer != null)
                {
                    name = killer.PlayerName;
                }

                if (killer != null)
                {
                    if (killer.PlayerIndex == LocalPlayer.PlayerIndex)
                    {
                        // KILLED OURSELVES
                        m_OnKillAction.Invoke("<color=red> YOU COMITTED SUICIDE </color>", -1);
                    }
                    else if (killer.GroupIndex == LocalPlayer.GroupIndex)
                    {
                        m_OnKillAction.Invoke("<color=red> YOU WERE TEAM KILLED BY </color>" + name, -1);
                    }
                    else // Just a kill!
                    {
                        m_OnKillAction.Invoke("YOU WERE KILLED BY " + name, -1);
                    }
                }
                else
                {
                    m_OnKillAction.Invoke("YOU WERE KILLED BY " + name, -1);
                }
                // byte.MaxValue means there is no spectate target. Otherwise the target is
                // recorded at once, so IsSpectating turns true. The camera switches four real
                // seconds later through AssignNewSpectator, which first calls RemoveOldSpectator
                // on that same record.
                if (spectating != byte.MaxValue)
                {
                    m_SpectatingPlayer = FindPlayer(spectating);

                    Action action = delegate{
                        AssignNewSpectator(spectating);
                    };

                    StartCoroutine(WaitThen(4f, action));
                    Debug.LogError("Local player died but is assigned a spectator: " + spectating);

                }
            }

            // Moves the victim from the alive list to the dead list without creating duplicates.
            // Calling Die on the body stops it from sending further events.
            if (dead != null)
            {
                dead.Kill();
                // No longer allowed to send events as the player is dead...
                if (dead.NetworkPlayerHandler != null)
                {
                    dead.NetworkPlayerHandler.Die();
                }

                if (m_AlivePlayers.Contains(dead))
                {
                    m_AlivePlayers.Remove(dead);
                }

                if (!m_DeadPlayers.Contains(dead))
                {
                    m_DeadPlayers.Add(dead);
                }
            }
            // Killer or victim may be null in the kill-feed call when either is missing from the
            // alive list.
            if(m_OnKillFeedAction != null)
            {
                m_OnKillFeedAction(killer,dead, weaponIdentifier);
            }


            if (m_OnPlayersUpdatedAction != null)
            {
                m_OnPlayersUpdatedAction();
            }

            // byte.MaxValue as the killer index means there is no player killer, so no kill credit
            // is given at all.
            if (killerIndex != byte.MaxValue)
            {
                // Killer was not environment (out of bounds etc .)
                // Killer Could be null cause Disconnected
                // Killer Could be same as deadIndex cause killed by environment...
                TABGPlayerClient killerUseInterfacePlayer = LocalPlayer;
                // While spectating, kill messages and counts go to the watched player rather than
                // to the local one.
                if (isSpectator)
                {
                    killerUseInterfacePlayer = m_SpectatingPlayer;
                }

                // If the killer is the player the HUD follows, a victim that is gone from the
                // alive list or in another group counts as a kill. A same-group victim only shows
                // a team-kill message. The deadIndex check skips all of this when the local player
                // is the victim. Any other killer gets AddKill only when both players are known
                // and in different groups.
                if (killerIndex == killerUseInterfacePlayer.PlayerIndex)
                {
                    if (deadIndex != LocalPlayer.PlayerIndex) // Not suicide
                    {
                        if (dead == null)
                        {
                            // Killing a disconnected player... I still get a kill...
                            killerUseInterfacePlayer.AddKill();
                            m_OnKillAction.Invoke("YOU KILLED " + killerName, (int)killerUseInterfacePlayer.NumberOfKills);
                        }
                        else if (dead.GroupIndex != LocalPlayer.GroupIndex)
                        {
                            killerUseInterfacePlayer.AddKill();
                            m_OnKillAction.Invoke("YOU KILLED " + killerName, (int)killerUseInterfacePlayer.NumberOfKills);
                        }
                        else
                        {
                            m_OnKillAction.Invoke("YOU TEAMKILLED " + killerName, (int)killerUseInterfacePlayer.NumberOfKills);
                        }
                    }
                }
                else
                {
                    // Let the killer add it's own kill...
                    if (killer != null && dead != null && dead.GroupIndex != killer.GroupIndex)
                    {
                        // Only add a kill if not team kill!
                        killer.AddKill();
                    }
                }
            }

            // Brawl team scores: the victim's team always gets a death, and the killer's team gets
            // a kill only when the killer is known and in another group. For example, a group 1
            // player killed by a group 2 player gives group 1 a death and group 2 a kill, while a
            // kill by a teammate gives group 1 a death only.
            if(CurrentGameMode == GameMode.Brawl && dead != null)
            {
                // Team killed...
                if (killer == null || killer.GroupIndex == dead.GroupIndex)
                {
                    // Add a death, Killer is teammate!
                    m_TeamsAlive.GetTeamWithIndex(dead.GroupIndex).AddDeath();
                }
                else
                {
                    m_TeamsAlive.GetTeamWithIndex(dead.GroupIndex).AddDeath();
                    m_TeamsAlive.GetTeamWithIndex(killer.GroupIndex).AddKill();
                }
            }

            if (m_OnTeamScoresChangedAction != null)
            {
                m_OnTeamScoresChangedAction();
            }
        }

        /// <summary>
        /// Payload is the team index, the placement, a count byte, then that many (dead index,
        /// killer index) byte pairs. The pairs are used only for other teams, where each pair
        /// naming the local killer adds a kill and shows a message.
        /// </summary>
        public void HandleTeamDead(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte teamIndex, placement, kills;


            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    teamIndex = reader.ReadByte();
                    placement = reader.ReadByte();

                    kills = reader.ReadByte();


                    for (int i = 0; i < kills; i++)
                    {
                        byte deadIndex = reader.ReadByte();
                        byte killerIndex = reader.ReadByte();

                        // Add the kills the players had...
                        if (teamIndex != LocalPlayer.GroupIndex)
                        {
                            TABGPlayerClient deadOneButKiller = FindPlayer(deadIndex);

                            if (killerIndex == LocalPlayer.PlayerIndex)
                            {
                                string teamName = "SOMEONE";
                                if (deadOneButKiller != null)
                                {
                                    teamName = deadOneButKiller.PlayerName;
                                }
                                LocalPlayer.AddKill();
                                m_OnKillAction.Invoke("YOU KILLED " + teamName, (int)LocalPlayer.NumberOfKills);
                            }
                        }
                    }
                }
            }

            // Takes alive members only. Each one is stopped, marked killed and removed from the
            // lists entirely, so eliminated players end up in neither list.
            List<TABGPlayerClient> dead = FindGroup(teamIndex, false);

            int numberInTeam = dead.Count; // To be safe...

            // Set before the members are removed, so any later RemovePlayerFromTeam call does
            // nothing.
            if (teamIndex == LocalPlayer.GroupIndex)
            {
                GameEnded = true;
            }
            for (int i = 0; i < numberInTeam; i++)
            {
                NetworkPlayer network = dead[i].NetworkPlayerHandler;
                if (network != null)
                {
                    // Stop all input events
                    network.Die();
                }
                dead[i].Kill();
                RemovePlayer(dead[i]);
            }

            // The team record is removed here regardless of what happened above. For other teams
            // the handler ends here, and the local team continues to the placement screen.
            RemoveTeam(teamIndex);
            if (teamIndex != LocalPlayer.GroupIndex)
            {
                return;
            }
            

            // A local player who is spectating also gets the death lockout screen for two seconds.
            if (IsSpectating)
            {
                InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.Death, 2f);
            }

            // Send ui message
            GivePlacement(placement);
        }

        // Ensure player is on our team!!
        public void HandleMarkerRecieved(EventData data)
        {
            // Payload is the sender index, an action byte and, for Add, a position and a normal as
            // six floats. ClientAddMarker writes action 0 and ClientRemoveMarker writes 1 in that
            // slot. Markers from unknown senders, other teams or the local player are dropped
            // before the action byte is read. The marker slot is the sender's number from
            // AssignPlayersTeamIndex.
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            byte senderIndex;
            MarkerActionType type;

            Vector3 spawnPosition, normal;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    senderIndex = reader.ReadByte();
                    TABGPlayerClient playerIndex = FindPlayer(senderIndex);
                    if (playerIndex == null)
                    {
                        return;
                    }

                    if (playerIndex.GroupIndex != LocalPlayer.GroupIndex)
                    {
                        return;
                    }

                    if (playerIndex == LocalPlayer) // Already did this effect... (through prediction)
                    {
                        return;
                    }

                    type = (MarkerActionType)reader.ReadByte();
                    if(type == MarkerActionType.Add)
                    {
                        spawnPosition.x = reader.ReadSingle();
                        spawnPosition.y = reader.ReadSingle();
                        spawnPosition.z = reader.ReadSingle();

                        normal.x = reader.ReadSingle();
                        normal.y = reader.ReadSingle();
                        normal.z = reader.ReadSingle();

                        m_GameHandler.OnMarkerAdded(playerIndex.PlayerTeamIndex, spawnPosition, normal);
                    }
                    else if(type == MarkerActionType.Remove)
                    {
                        m_GameHandler.OnMarkerRemoved(playerIndex.PlayerTeamIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the int id from the EventDataKey parameter, which is the key PingUnityServer sends
        /// its four id bytes under. PingHandler then matches the id to the stored send.
        /// </summary>
        public void HandlePingRecieved(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[EventDataKey];

            int id = BitConverter.ToInt32(raised, 0);

            PingHandler.PingMessageRecieved(id);
        }

        /// <summary>
        /// Payload is the player index, an int32 car index, an int32 seat index and an action byte.
        /// Only GetIn adds a position of three floats and a rotation of four floats. The car's
        /// visual and the sitter's body are respawned if missing before the seat is applied.
        /// </summary>
        public void HandleSeatAccept(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex;

            int carIndex;
            int seatIndex;
            SeatAction seatCommand;

            Vector3 seatPos = default(Vector3);

            Quaternion seatRot = default(Quaternion);

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();
                    carIndex = reader.ReadInt32();
                    seatIndex = reader.ReadInt32();
                    seatCommand = (SeatAction)reader.ReadByte();

                    

                    if (seatCommand == SeatAction.GetIn)
                    {
                        seatPos.x = reader.ReadSingle();
                        seatPos.y = reader.ReadSingle();
                        seatPos.z = reader.ReadSingle();

                        seatRot.x = reader.ReadSingle();
                        seatRot.y = reader.ReadSingle();
                        seatRot.z = reader.ReadSingle();
                        seatRot.w = reader.ReadSingle();
                    }
                }
            }


            TABGPlayerClient sitter = FindPlayer(playerIndex);

            TABGCarClient car = m_Cars.Find(c => c.CarIndex == carIndex);

            // A car record without a visual is rebuilt at the world origin by the one-argument
            // RespawnVisualCar.
            if(car.CarReference == null)
            {
                Debug.LogError("Seat Accept but Car Is Null, Respawning Car...");
                RespawnVisualCar(car);
            }

            TABGClientSeat carSeat = car.FindSeat(seatIndex);
            if (sitter == null)
            {
                Debug.LogError("Cannot find Player: " + playerIndex);
            }
            if(carSeat == null)
            {
                Debug.LogError("Cannot find Seat with index: " + seatIndex);
            }

            if (sitter != null)
            {
                // GetOut sends no seat pose, so in that case a missing body is respawned at the
                // zero vector.
                if(sitter.PlayerObject == null)
                {
                    Debug.LogError("Seat Command, PLayer is null, respawning player: ");
                    RespawnPlayer(sitter, sitter.Health, seatPos, sitter.PlayerIndex); // We should know his position...
                    
                }

                // Getting in as the local driver hands car driving to this client through
                // LocalDrive. Getting out as the local player calls AssignLocalTemporaryOwner with
                // 5.
                if (seatCommand == SeatAction.GetIn)
                {
                    if (sitter == LocalPlayer && carSeat.DriverSeat)
                    {
                        car.CarReference.LocalDrive();
                    }

                    sitter.UpdateDrivingState(carSeat.DriverSeat, car);

                }
                else if(seatCommand == SeatAction.GetOut)
                {
                    sitter.UpdateDrivingState(false, null);

                    if(sitter == LocalPlayer)
                    {
                        car.CarReference.AssignLocalTemporaryOwner(this, 5f);
                    }
                }

                NetworkPlayer network = sitter.NetworkPlayerHandler;

                if (network != null)
                {
                    network.Sit(carSeat.SeatReference, seatCommand, seatPos, seatRot);
                    // Make sure Car is already spawned in or else this wont work....
                    
                }
                else
                {
                    Debug.LogError("Cant find NetworkPlayer that wants to sit!!!");
                }
            }

        }

        /// <summary>
        /// Same path as pressing L: it leaves the room and loads the menu with DidSelfLeave set to
        /// false.
        /// </summary>
        public void HandleServerShutDown()
        {
            Disconnect();
        }


        /// <summary>
        /// Resets the match locally. It destroys the ring, moves every dead player back to the
        /// alive list, respawns all players with 100 health at one fixed position, resets kills and
        /// restarts the game handler.
        /// </summary>
        public void HandleServerRestart(EventData data)
        {
            // Just in case...
            TheRing ring = FindObjectOfType<TheRing>();
            if (ring != null)
            {
                Destroy(ring.gameObject);
            }

            Debug.Log("SERVER RESTART!");

            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];


            int aliveCount = m_DeadPlayers.Count;
            // Iterates backwards so that RemoveAt does not shift entries still to be visited.
            for (int i = aliveCount - 1; i >= 0; i--)
            {
                m_AlivePlayers.Add(m_DeadPlayers[i]);
                m_DeadPlayers.RemoveAt(i);
            }


            foreach (TABGPlayerClient client in m_AlivePlayers)
            {
                if(client == LocalPlayer)
                {
                    // The local body is destroyed here because RespawnLocalPlayer does not destroy
                    // the previous one. RespawnPlayer destroys remote bodies itself.
                    if(LocalPlayer.PlayerObject != null)
                    {
                        Destroy(LocalPlayer.PlayerObject);
                    }
                    RespawnLocalPlayer(100, new Vector3(212, 150, -45), LocalPlayer.PlayerIndex);
                }
                else
                {
                    RespawnPlayer(client, 100, new Vector3(212, 150, -45), client.PlayerIndex);
                }
                client.ResetKills();
            }

            m_GameHandler.Restart();
        }

        /// <summary>
        /// Destroys and untracks every loot pickup, then reads each announced entry and logs it.
        /// </summary>
        public void HandleAllWeapons(EventData data)
        {
            ClearWeapons();
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Count of weapons
                    int count = reader.ReadInt32();
                    int uniqueID;
                    int weaponIndex;
                    Vector3 pos;
                    for (int i = 0; i < count; i++)
                    {
                        uniqueID = reader.ReadInt32();
                        weaponIndex = reader.ReadInt32();
                        pos.x = reader.ReadSingle();
                        pos.y = reader.ReadSingle();
                        pos.z = reader.ReadSingle();

                        Debug.Log(i + " Loot: " + weaponIndex + " : " + pos);
                    }
                }
            }

        }

        /// <summary>
        /// Destroys each pickup object that still exists and starts a fresh list.
        /// </summary>
        private void ClearWeapons()
        {
            foreach(NetworkGun pack in m_Weapons)
            {
                if(pack.PickUpGun != null)
                {
                    Destroy(pack.PickUpGun.gameObject);
                }
            }
            m_Weapons = new List<NetworkGun>();
        }

        /// <summary>
        /// Payload is one start position shared by everyone. Each alive player not yet dropped is
        /// marked dropped. The local player gets its network opened, skydiving enabled and all loot
        /// activated. Each remote player is moved and respawned at the start with 100 health and
        /// skydiving enabled.
        /// </summary>
        public void HandleAllPlayersAirplaneDrop(EventData data)
        {
            Vector3 skydiveStart;
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    skydiveStart.x = reader.ReadSingle();
                    skydiveStart.y = reader.ReadSingle();
                    skydiveStart.z = reader.ReadSingle();
                }
            }

            foreach (TABGPlayerClient p in m_AlivePlayers)
            {
                if(p == null)
                {
                    continue;
                }
                if (p.HasDropped)  // Already dropped
                {
                    continue;
                }



                p.Dropped();
                if (p == LocalPlayer)
                {
                    m_SpawnedPlane.ClientDropped(); // Let it know we spawned in...

                    LocalPlayer.NetworkPlayerHandler.OpenNetwork();
                    LocalPlayer.PlayerObject.GetComponent<Skydiving>().enabled = true;
                    ActivateAllWeapons();
                }
                else
                {
                    // Everyone Jumps...
                    p.UpdatePosition(skydiveStart);
                    RespawnPlayer(p, 100, skydiveStart, p.PlayerIndex);
                    p.PlayerObject.GetComponent<Skydiving>().enabled = true;
                }
            }

        }

        /// <summary>
        /// Payload is the player index, then a start position and a launch velocity of three floats
        /// each. HasDropped makes a repeated drop for the same player a no-op.
        /// </summary>
        public void HandlePlayerAirplaneDrop(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerID;
            Vector3 skydiveStart, skydiveVelocity;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerID = reader.ReadByte();
                    skydiveStart.x = reader.ReadSingle();
                    skydiveStart.y = reader.ReadSingle();
                    skydiveStart.z = reader.ReadSingle();

                    skydiveVelocity.x = reader.ReadSingle();
                    skydiveVelocity.y = reader.ReadSingle();
                    skydiveVelocity.z = reader.ReadSingle();
                }
            }


            // The local player is normally in the alive list. The fallback covers an index that
            // FindPlayer does not return.
            TABGPlayerClient p = FindPlayer(playerID);
            if(p == null && playerID == LocalPlayer.PlayerIndex)
            {
                p = LocalPlayer;
            }
            
            if(p.HasDropped)  // Already dropped
            {
                return;
            }

            p.Dropped();
            if (p == LocalPlayer)
            {
                m_SpawnedPlane.ClientDropped(); // Let it know we spawned in...

                LocalPlayer.NetworkPlayerHandler.OpenNetwork();
                LocalPlayer.PlayerObject.GetComponent<Skydiving>().enabled = true;
                ActivateAllWeapons();
            }
            else
            {
                // Remote jumpers only get a body within 300 units of the local hip. One at 350
                // units stays without a body, though still marked dropped, until a later update or
                // chunk entry respawns it.
                bool ownTeam = (p.GroupIndex == LocalPlayer.GroupIndex);
                m_SpawnedPlane.RemoteClientDropped(ownTeam);
                // Dont spawn player to save lag and error if far away...
                if (Vector3.Distance(skydiveStart, LocalPlayer.PlayerHip.position) < 300f)
                {
                    RespawnPlayer(p, 100, skydiveStart, playerID);

                    Skydiving skyDiveComp = p.PlayerObject.GetComponent<Skydiving>();
                    skyDiveComp.enabled = true;
                    skyDiveComp.Launch(skydiveVelocity);

                    Debug.Log("Remotw player skydiving");
                }
            }
        }

        /// <summary>
        /// Forwards the raw payload, which ClientGameHandler parses.
        /// </summary>
        public void HandleGameStateChange(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            m_GameHandler.GameStateChanged(raised);
        }

        /// <summary>
        /// Payload is the player index and a flag saying whether to destroy the body. An alive
        /// player is killed and its body stopped before removal, while a dead one is only removed.
        /// In both cases its team membership is then dropped, which may remove the team.
        /// </summary>
        public void HandlePlayerLeave(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex;
            bool destroyPlayer;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();
                    destroyPlayer = reader.ReadBoolean();
                }
            }

            TABGPlayerClient player = FindPlayer(playerIndex);
            if (player != null)
            {
                player.Kill();
                // No longer allowed to send events as the player is dead...
                if (player.NetworkPlayerHandler != null)
                {
                    player.NetworkPlayerHandler.Die();
                }
                RemovePlayer(player, destroyPlayer);
            }
            else
            {
                player = m_DeadPlayers.Find(p => p.PlayerIndex == playerIndex);
                if(player != null)
                {
                    RemovePlayer(player, destroyPlayer);
                }
            }
            if (player != null)
            {
                RemovePlayerFromTeam(player);
            }
        }

        /// <summary>
        /// Payload is the player index, an int32 network id, an int32 loot type, an int32 quantity
        /// and a slot byte. The tracked pickup for the id is used and untracked. If none exists, a
        /// new object is instantiated from the type and any pending stub for the id is dropped, so
        /// Update will not spawn it later.
        /// </summary>
        public void HandleWeaponPickUp(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex; int weaponIndex, weaponType, quantity; byte slot;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();

                    weaponIndex = reader.ReadInt32();
                    weaponType = reader.ReadInt32();
                    quantity = reader.ReadInt32();

                    slot = reader.ReadByte();

                }
            }

            TABGPlayerClient interactionPlayer = m_AlivePlayers.Find(p => p.PlayerIndex == playerIndex);

            NetworkGun NetworkGun = FindWeapon(weaponIndex);
            Pickup pickup = null;
            if (NetworkGun == null)
            {
                Debug.Log("Cant Fin Gun With INdex: " + weaponIndex + " Temp Spawning...");
                GameObject obj = Instantiate(m_LootDatabase.GetDataEntry(weaponType).prefab);
                pickup = obj.GetComponent<Pickup>();
                m_weaponsToSpawn.Remove(weaponIndex);
            }
            else
            {
                pickup = NetworkGun.PickUpGun;
                m_Weapons.Remove(NetworkGun);
            }

            // For the local index, the record comes from LocalPlayer directly rather than from the
            // alive-list search.
            if (playerIndex == LocalPlayer.PlayerIndex)
            {
                interactionPlayer = LocalPlayer;
            }


            // Without a body to receive it, the pickup object is destroyed instead.
            if (interactionPlayer.PlayerObject != null)
            {
                pickup.m_quanitity = quantity;
                interactionPlayer.PlayerObject.GetComponent<NetworkPlayer>().PickupWeapon(pickup, slot);
            }
            else
            {
                Destroy(pickup.gameObject);
                if(m_Weapons.Contains(NetworkGun))
                {
                    m_Weapons.Remove(NetworkGun);
                }
            }
        }

        /// <summary>
        /// Payload is a part index byte, an int32 car index and a float new health. An unknown car
        /// is logged and ignored.
        /// </summary>
        public void HandleCarDamageEvent(EventData data)
        {
            
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte carPartIndex;
            int carIndex;
            float newHealth;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    carPartIndex = reader.ReadByte();
                    carIndex = reader.ReadInt32();
                    newHealth = reader.ReadSingle();
                }
            }

            TABGCarClient carPart = m_Cars.Find(c => c.CarIndex == carIndex);

            if(carPart == null)
            {
                Debug.LogError("Cannot find car with index: " + carIndex);
                return;
            }

            carPart.TakeDamage(carPartIndex, newHealth);
        }

        /// <summary>
        /// A UserId parameter, when present, identifies who sent the damage. Payload is the damaged
        /// index, the inflicter index, the new health, a downed flag, a direction and a hit point
        /// of three floats each, then a body index and a force mode. Health is always applied. Hit
        /// reaction, force and downed messages are skipped for damage this client sent itself.
        /// </summary>
        public void HandlePlayerDamageEvent(EventData data)
        {
            string damageInflicter = string.Empty;
            bool containsInflicter = data.Parameters.ContainsKey((byte)ParameterCode.UserId);
            if (containsInflicter)
            {
                damageInflicter = (string)data.Parameters[(byte)ParameterCode.UserId];
            }

            // Do not continue if this packet was sent by us...
            bool sentBySelf = false;
            if (!string.IsNullOrEmpty(damageInflicter))
            {
                if(damageInflicter == m_Client.UserId)
                {
                    sentBySelf = true;
                }
            }

            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            // You can damage yourself...but only through melee
            byte damagedIndex, inflicterIndex;



            float newHealth; 

            Vector3 hitPosition = Vector3.zero;

            Vector3 dir;
            byte bodyIndex, forceMode;
            bool downed;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    damagedIndex = reader.ReadByte();
                    inflicterIndex = reader.ReadByte();

                    newHealth = reader.ReadSingle();

                    downed = reader.ReadBoolean();
    
                    dir.x = reader.ReadSingle();
                    dir.y = reader.ReadSingle();
                    dir.z = reader.ReadSingle();

                    hitPosition.x = reader.ReadSingle();
                    hitPosition.y = reader.ReadSingle();
                    hitPosition.z = reader.ReadSingle();


                    // Recoil Stuff...
                    bodyIndex = reader.ReadByte();
                    forceMode = reader.ReadByte();

                }
            }

            // A damaged player missing from the alive list is ignored unless it is the local
            // player.
            TABGPlayerClient damagedPlayer = FindPlayer(damagedIndex);

            if(damagedPlayer == null)
            {
                if(damagedIndex == LocalPlayer.PlayerIndex)
                {
                    damagedPlayer = LocalPlayer;
                }
                else
                {
                    return;
                }
                
            }

            NetworkPlayer network = damagedPlayer.NetworkPlayerHandler;
            damagedPlayer.UpdateHealth(newHealth);

            // Dont apply own force that has been done locally
            if(sentBySelf)
            {
                // For example we already show damage animations client side...
                return;
            }

            // Read after UpdateHealth has already run for this event.
            bool previouslyDowned = damagedPlayer.IsDowned;

            if (network != null)
            {
                network.WasDamaged(dir);
                network.Addforce(bodyIndex, hitPosition, forceMode);

            }

            // At zero health or below, a downed message is shown once. Nothing is shown if
            // IsDowned was already true above. Otherwise the local victim sees who downed it, or
            // the local inflicter sees whom it downed.
            if(newHealth <= 0)
            {
                if (previouslyDowned)
                {
                    return;
                }

                if (damagedPlayer.IsDowned)
                {
                    

                    if (damagedIndex == LocalPlayer.PlayerIndex)
                    {
                        TABGPlayerClient inflicter = FindPlayer(inflicterIndex);
                        if(inflicter != null)
                        {
                            m_OnKillAction("YOU WERE DOWNED BY " + inflicter.PlayerName, -1);
                        }
                    }
                    else if(inflicterIndex == LocalPlayer.PlayerIndex)
                    {
                        m_OnKillAction("YOU DOWNED " + damagedPlayer.PlayerName, -1);
                    }
                }
            }
        }

        private void KillPlayer(TABGPlayerClient p)
        {
            m_AlivePlayers.Remove(p);
            m_DeadPlayers.Add(p);
            if (m_OnPlayersUpdatedAction != null)
            {
                m_OnPlayersUpdatedAction();
            }
        }

        /// <summary>
        /// Payload is the player index and a float new health. A heal for a player missing from the
        /// alive list is ignored unless it is the local player, and dead records are never healed.
        /// </summary>
        public void HandlePlayerHealed(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte healedIndex;
            float newHealth;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    healedIndex = reader.ReadByte();
                    newHealth = reader.ReadSingle();
                }
            }
            

            TABGPlayerClient healPlayer = FindPlayer(healedIndex);
            if (healPlayer == null)
            {
                if(healedIndex == LocalPlayer.PlayerIndex)
                {
                    healPlayer = LocalPlayer;
                }
                else
                {
                    return; // Its dead so it cant be healed
                }
            }

            if (healPlayer.IsDead)
            {
                return;
            }
            healPlayer.UpdateHealth(newHealth);

            NetworkPlayer network = healPlayer.NetworkPlayerHandler;

            if(network != null)
            {
                network.WasHealed();
            }
        }

        /// <summary>
        /// Payload is an int32 network id, an int32 loot type, an int32 quantity, then a position.
        /// SpawnItem takes the type first and the id second.
        /// </summary>
        public void HandleItemDrop(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            int weaponIdentifier, weaponType, quantity;
            Vector3 pos;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    weaponIdentifier = reader.ReadInt32();
                    weaponType = reader.ReadInt32();
                    quantity = reader.ReadInt32();

                    pos.x = reader.ReadSingle();
                    pos.y = reader.ReadSingle();
                    pos.z = reader.ReadSingle();
                }
            }

            GameObject obj = SpawnItem(weaponType, weaponIdentifier, quantity, pos);


            // When a local Player exists, the item gets a TrejectoryCalculator with zero forward
            // and up force, using the local throwing mask.
            if (Player.localPlayer != null && obj != null)
            {
                TrejectoryCalculator throwCalc = obj.AddComponent<TrejectoryCalculator>();
                throwCalc.forwardForce = 0f;
                throwCalc.upForce = 0f;
                throwCalc.mask = Player.localPlayer.m_interactionHandler.m_throwingMask;
            }
        }


        /// <summary>
        /// Payload is the thrower index, a position of three floats, a rotation of two floats and a
        /// length-prefixed message. The thrower's body, if any, throws it.
        /// </summary>
        public void HandleChatMessageThrow(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte thrower;
            Vector3 position;
            Vector2 rotation;
            string chatMessage;

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    thrower = reader.ReadByte();
                    position.x = reader.ReadSingle();
                    position.y = reader.ReadSingle();
                    position.z = reader.ReadSingle();
                    rotation.x = reader.ReadSingle();
                    rotation.y = reader.ReadSingle();

                    chatMessage = reader.ReadString();
                }
            }

            TABGPlayerClient player = FindPlayer(thrower);
            if (player == null)
            {
                Debug.LogError("Cant find thrower: " + thrower);
                return;
            }

            if (player.NetworkPlayerHandler != null)
            {
                player.NetworkPlayerHandler.ThrowChatMessage(position, rotation, chatMessage);
            }
        }

        /// <summary>
        /// Payload is the thrower index, an int32 network id, an int32 loot type, an int32
        /// quantity, then a position and a force of three floats each. The thrower's body creates
        /// the pickup, and it is tracked under the id. Without a body handler nothing is created.
        /// </summary>
        public void HandleItemThrow(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            int weaponIdentifier, weaponType, quantity;
            Vector3 pos, force;

            byte thrower;

            using(MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    thrower = reader.ReadByte();
                    weaponIdentifier = reader.ReadInt32();
                    weaponType = reader.ReadInt32();
                    quantity = reader.ReadInt32();

                    pos.x = reader.ReadSingle();
                    pos.y = reader.ReadSingle();
                    pos.z = reader.ReadSingle();

                    force.x = reader.ReadSingle();
                    force.y = reader.ReadSingle();
                    force.z = reader.ReadSingle();
                }
            }
            
            TABGPlayerClient player = FindPlayer(thrower);
            if(player == null)
            {
                Debug.LogError("Cant find thrower: " + thrower);
                return;
            }

            if(player.NetworkPlayerHandler!= null)
            {
                Pickup pickUp = player.NetworkPlayerHandler.ThrowItem(weaponType, weaponIdentifier, quantity, pos, force);
                NetworkGun pack = new NetworkGun(pickUp, weaponIdentifier, weaponType);
                m_Weapons.Add(pack);
            }
        }

        /// <summary>
        /// Payload is a ushort item count, one spawn point, then int32 triples of network id, loot
        /// type and quantity. Every item starts from the same point, and SpawnWeapon scatters each
        /// one slightly.
        /// </summary>
        public void HandlePlayerDeathLoot(EventData data)
        {
            Vector3 spawnPoint;
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Count of weapons
                    ushort count = reader.ReadUInt16();

                    spawnPoint.x = reader.ReadSingle();
                    spawnPoint.y = reader.ReadSingle();
                    spawnPoint.z = reader.ReadSingle();

                    int uniqueID;
                    int weaponIndex;
                    int quantity;
                    for (int i = 0; i < count; i++)
                    {
                        uniqueID = reader.ReadInt32();
                        weaponIndex = reader.ReadInt32();
                        quantity = reader.ReadInt32();

                        GameObject obj = SpawnWeapon(weaponIndex, uniqueID, quantity, spawnPoint);

                        if (Player.localPlayer != null && obj != null)
                        {
                            TrejectoryCalculator throwCalc = obj.AddComponent<TrejectoryCalculator>();
                            // Seeding with the network id gives each item the same rotation and
                            // forward force wherever it is spawned with this seed. This reseeds
                            // Unity's shared generator, and the position scatter inside
                            // SpawnWeapon happened before the seed was set.
                            UnityEngine.Random.InitState(uniqueID);
                            obj.transform.rotation = UnityEngine.Random.rotation;
                            throwCalc.forwardForce = UnityEngine.Random.Range(0f, 2f);
                            throwCalc.upForce = 0f;
                            throwCalc.mask = Player.localPlayer.m_interactionHandler.m_throwingMask;
                        }
                    }
                }
            }
        }

        public void HandleWeaponSpawn(EventData data)
        {

            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    int uniqueID = reader.ReadInt32();
                    int weaponIndex = reader.ReadInt32();
                    Vector3 pos;
                    pos.x = reader.ReadSingle();
                    pos.y = reader.ReadSingle();
                    pos.z = reader.ReadSingle();
                }
            }
        }

        /// <summary>
        /// Payload is a count byte, then for each respawn the old index, the new index, a float
        /// health and a position, 18 bytes each. For example, a count of 2 makes the payload 1 + 2
        /// × 18 = 37 bytes.
        /// </summary>
        public void HandlePlayerRespawn(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte numRespawns, index, newIndex;
            float newHealth;
            Vector3 newPos;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Number of respawns...
                    numRespawns = reader.ReadByte();
                    for (int i = 0; i < numRespawns; i++)
                    {
                        index = reader.ReadByte();
                        newIndex = reader.ReadByte();
                        newHealth = reader.ReadSingle();
                        newPos.x = reader.ReadSingle();
                        newPos.y = reader.ReadSingle();
                        newPos.z = reader.ReadSingle();
                        RespawnClient(index, newIndex, newHealth, newPos);
                    }
                }
            }

            if (m_OnPlayersUpdatedAction != null)
            {
                m_OnPlayersUpdatedAction();
            }
        }

        /// <summary>
        /// Local respawns rebuild the local body, while remote ones need a record in the dead list.
        /// Both end with the record removed from the dead list and added to the alive list once.
        /// </summary>
        private void RespawnClient(byte index, byte newIndex, float health, Vector3 pos)
        {
            Debug.Log("Respawning Player: " + index + " New INdex: " + newIndex + " Health: " + health + " Pos: " + pos);
            TABGPlayerClient player;
            if (index == LocalPlayer.PlayerIndex)
            {
                player = LocalPlayer;
                RespawnLocalPlayer(health, pos, newIndex);
            }
            else
            {
                player = FindDeadPlayer(index);
                if (player == null)
                {
                    Debug.LogError("Cant find PLayer with index: " + index + " Cannot respawn...");
                    return;
                }
                player.Respawn();
                RespawnPlayer(player, health, pos, newIndex);
            }

            m_DeadPlayers.Remove(player);
            if (!m_AlivePlayers.Contains(player))
            {
                m_AlivePlayers.Add(player);
            }
        }

        /// <summary>
        /// Order: stop spectating, detach control from the old body, reset the record's state,
        /// index and health, then instantiate a new body, give it control and stored gear, and
        /// point any streamers at the new hip.
        /// </summary>
        private void RespawnLocalPlayer(float health, Vector3 pos, byte newIndex)
        {
            Debug.Log("Respawning Local PLayer!");


            RemoveOldSpectator();

            if (LocalPlayer.NetworkPlayerHandler != null)
            {
                LocalPlayer.NetworkPlayerHandler.LoseControl();
            }

            LocalPlayer.Respawn();
            LocalPlayer.UpdateIndex(newIndex);
            LocalPlayer.UpdateHealth(health);

            // Sync position
            m_SpawnedPlayer = Instantiate(m_PlayerObject, pos, Quaternion.identity);
            m_SpawnedPlayer.name = "(LOCAL)" + newIndex + " : " + PhotonServerConnector.PlayerName;

            LocalPlayer.UpdateObject(m_SpawnedPlayer);

            LocalPlayer.NetworkPlayerHandler.GetControl(this, true, LocalPlayer);

            CharacterGearHandler handler = m_SpawnedPlayer.GetComponent<CharacterGearHandler>();
            if (handler == null)
            {
                Debug.LogError("No GearHandler can be found on player: " + PhotonServerConnector.PlayerName, m_SpawnedPlayer);
                return;
            }
            handler.RemoveAllGear();
            handler.AttachGear(LocalPlayer.GearData);
            m_SpawnedPlayer.SetActive(true);

            AssignAllStreamers streamers = FindObjectOfType<AssignAllStreamers>();
            if(streamers)
            {
                streamers.SetStreamerTransform(LocalPlayer.PlayerHip);
            }
        }


        /// <summary>
        /// Replaces a remote body. It destroys the old one, applies the index and health,
        /// instantiates a new body, hands it remote control and recolours enemies. It then
        /// reattaches gear, refreshes state and re-equips the stored weapon after a delay. It is
        /// used wherever a record needs a body.
        /// </summary>
        private void RespawnPlayer(TABGPlayerClient player, float health, Vector3 pos, byte newIndex)
        {
            Debug.Log("Respawning player...");
            if (player.PlayerObject != null)
            {
                Destroy(player.PlayerObject);
            }
            player.UpdateIndex(newIndex);
            player.UpdateHealth(health);

            GameObject obj = Instantiate(m_PlayerObject, pos, Quaternion.identity);
            player.UpdateObject(obj);
            obj.name = player.PlayerName + " : " + player.PlayerIndex;

            player.NetworkPlayerHandler.GetControl(this, false, player);

            // If enemy change material

            if(player.GroupIndex != LocalPlayer.GroupIndex)
            {
                PlayerMaterialSwapper swapper = obj.GetComponent<PlayerMaterialSwapper>();
                swapper.SetMaterial(m_enemyMaterial);
            }

            CharacterGearHandler handler = obj.GetComponent<CharacterGearHandler>();
            if (handler == null)
            {
                Debug.LogError("No GearHandler can be found on player: " + player.PlayerName, obj);
                return;
            }
            handler.RemoveAllGear();
            handler.AttachGear(player.GearData);

            player.NetworkPlayerHandler.UpdatePlayerState();
            obj.SetActive(true);


            // Spawn Weapon Back
            if(player.WeaponType != int.MaxValue && m_LootDatabase.HasDataEntry(player.WeaponType))
            {
                // The weapon object is created now and passed to NetworkPickUpWIthDelay with a
                // delay of 2.
                GameObject newWeapon = Instantiate(m_LootDatabase.GetDataEntry(player.WeaponType).prefab);
                obj.GetComponent<InteractionHandler>().NetworkPickUpWIthDelay(2, newWeapon.GetComponent<Pickup>());
            }
        }


        /// <summary>
        /// Payload is an int32 network id. The tracked pickup for that id, if any, is destroyed and
        /// untracked.
        /// </summary>
        public void HandleLootRemovedFromMap(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            // Loot was picked up...
            int lootIndex;
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    lootIndex = reader.ReadInt32();
                }
            }

            // Remove it...cause it might have been picked up without being on our map...
            NetworkGun NetworkGun = FindWeapon(lootIndex);
            if (NetworkGun != null)
            {
                if (NetworkGun.PickUpGun)
                {
                    Destroy(NetworkGun.PickUpGun.gameObject);
                }
                if(m_Weapons.Contains(NetworkGun))
                {
                    m_Weapons.Remove(NetworkGun);
                }
            }
        }

        /// <summary>
        /// The payload's first byte is the player index, and that player's body handler starts
        /// health regeneration.
        /// </summary>
        public void HandlePlayerReg(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte regIndex = raised[0];
            TABGPlayerClient player = FindPlayer(regIndex);

            if(player == null)
            {
                Debug.LogError("Cant find player that is regging health");
                return;
            }

            player.NetworkPlayerHandler.StartRegHealth();
        }

        /// <summary>
        /// Payload is the player index, a firing-mode byte and, only when the HasShootData bit is
        /// set, a position of three floats and a rotation of four. The same bit decides whether a
        /// ShootDirectionWrapper or null is passed on.
        /// </summary>
        public void HandlePlayerFire(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex;
            FiringMode mode;

            Vector3 shootPos = default(Vector3);
            Quaternion shootDir = default(Quaternion);

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();
                    mode = (FiringMode)reader.ReadByte();

                    if(((byte)mode & (byte)FiringMode.HasShootData) == (byte)FiringMode.HasShootData)
                    {
                        shootPos.x = reader.ReadSingle();
                        shootPos.y = reader.ReadSingle();
                        shootPos.z = reader.ReadSingle();

                        shootDir.x = reader.ReadSingle();
                        shootDir.y = reader.ReadSingle();
                        shootDir.z = reader.ReadSingle();
                        shootDir.w = reader.ReadSingle();
                    }
                }
            }

            TABGPlayerClient player = FindPlayer(playerIndex);
            if (player == null)
            {
                return;
            }

            NetworkPlayer network = player.NetworkPlayerHandler;
            if (network != null)
            {
                ShootDirectionWrapper shootWrapper = null;
                if (((byte)mode & (byte)FiringMode.HasShootData) == (byte)FiringMode.HasShootData)
                {
                    shootWrapper = new ShootDirectionWrapper(shootPos, shootDir);
                }

                network.UpdateFireState(mode, shootWrapper);
            }
        }

        /// <summary>
        /// Player updates are queued rather than applied at once. ClientUpdateQueueHandler.Run in
        /// Update later calls HandlePlayerUpdate for each of them.
        /// </summary>
        public void EnquePlayerUpdate(EventData data)
        {
            m_UpdateHandlerQueue.Enque(data);
        }

        // We can send many of these packets in a frame due to fast iterations...
        private void HandlePlayerUpdate(EventData data)
        {
            // Payload is a player count, then for each player an index and a driving-state byte
            // followed by either a car block or a movement block, then a count of temporary car
            // updates. Every field of an entry is read before any skip, so a missing or local
            // player never shifts the reader off the next entry.
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte numPlayers;
            byte playerIndex;

            Vector3 playerPos = default(Vector3);
            Vector2 playerRot = default(Vector2);
            
            Vector3 playerMovementDirection = default(Vector3);
            byte playerMovementType;
            bool adsState;


            Vector3 carPos = default(Vector3);
            Quaternion carRot = default(Quaternion);
            Vector3 carInput = default(Vector3);

            CarDrivingState carNetworkState;

            DrivingState playerState;
            
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    numPlayers = reader.ReadByte();
                    for (int i = 0; i < numPlayers; i++)
                    {
                        playerIndex = reader.ReadByte();
                        playerState = (DrivingState)reader.ReadByte();

                        // The car block, used when the CarUpdate bit is set, holds car position (3
                        // floats), rotation (4), input (3), player look (2) and a car-state byte,
                        // 49 bytes in all. It moves the player's current car visual and turns the
                        // player.
                        if (((byte)playerState & (byte)DrivingState.CarUpdate) == (byte)DrivingState.CarUpdate)
                        {
                            carPos.x = reader.ReadSingle();
                            carPos.y = reader.ReadSingle();
                            carPos.z = reader.ReadSingle();

                            carRot.x = reader.ReadSingle();
                            carRot.y = reader.ReadSingle();
                            carRot.z = reader.ReadSingle();
                            carRot.w = reader.ReadSingle();
                            // 3 floats
                            carInput.x = reader.ReadSingle();
                            carInput.y = reader.ReadSingle();
                            carInput.z = reader.ReadSingle();

                            // 2 floats
                            playerRot.x = reader.ReadSingle();
                            playerRot.y = reader.ReadSingle();

                            carNetworkState = (CarDrivingState)reader.ReadByte();

                            TABGPlayerClient player = FindPlayer(playerIndex);

                            if (player == null)
                            {
                                continue;
                            }

                            // Just in case...
                            if(player == LocalPlayer)
                            {
                                continue;
                            }

                            TABGCarClient car = player.CurrentCar;
                            if(car == null)
                            {
                                Debug.LogError("Got CarUpdate but players TABG Car is null, did not seatCommand RUN!??");
                                continue;
                            }
                            else
                            {
                                Car visualCar = car.CarReference;
                                if(visualCar == null)
                                {
                                    Debug.LogError("Got CarUpdate but players car is null!" );
                                    continue;
                                }

                                visualCar.NetworkUpdate(carPos, carRot, carInput, carNetworkState);
                            }


                            player.UpdateRotation(playerRot);
                            continue;
                        }

                        // The movement block holds position (3 floats), look (2), an aim flag,
                        // movement direction (3) and a movement-type byte, 34 bytes in all.
                        playerPos.x = reader.ReadSingle();
                        playerPos.y = reader.ReadSingle();
                        playerPos.z = reader.ReadSingle();

                        playerRot.x = reader.ReadSingle();
                        playerRot.y = reader.ReadSingle();
                        adsState = reader.ReadBoolean();

                        playerMovementDirection.x = reader.ReadSingle();
                        playerMovementDirection.y = reader.ReadSingle();
                        playerMovementDirection.z = reader.ReadSingle();
                        playerMovementType = reader.ReadByte();
                        
                        TABGPlayerClient player_ = FindPlayer(playerIndex);
                        if (player_ == null)
                        {
                            continue;
                        }

                        if (player_ == LocalPlayer)
                        {
                            continue;
                        }

                        if(player_.PlayerObject == null)
                        {
                            // A player without a body gets one here, placed 0.9387 units below the
                            // reported position. This is where remote bodies first appear for
                            // players added by a join.
                            RespawnPlayer(player_, player_.Health, playerPos + Vector3.up * -0.9387f, player_.PlayerIndex);
                        }

                        player_.UpdatePosition(playerPos); // Will initialize the update after the first
                        player_.UpdateMovementDirection(playerMovementDirection);
                        player_.UpdateMovementType(playerMovementType);

                        player_.UpdateRotation(playerRot);
                        player_.ChangeAimDownSightState(adsState);

                        NetworkPlayer network = player_.NetworkPlayerHandler;
                        // ByteExtensions.IsBitSet with bit 7 of the movement type decides whether
                        // NetworkJump plays.
                        if(network != null && ByteExtensions.IsBitSet(playerMovementType,7))
                        {
                            network.NetworkJump();
                        }
                    }

                    // Temporary car updates
                    byte numTempCars = reader.ReadByte();
                    // Each temporary car block is an int32 car index, a position and a rotation,
                    // 32 bytes, applied with zero input and state None.
                    for (int i = 0; i < numTempCars; i++)
                    {
                        int carIndex = reader.ReadInt32();
                        carPos.x = reader.ReadSingle();
                        carPos.y = reader.ReadSingle();
                        carPos.z = reader.ReadSingle();

                        carRot.x = reader.ReadSingle();
                        carRot.y = reader.ReadSingle();
                        carRot.z = reader.ReadSingle();
                        carRot.w = reader.ReadSingle();

                        TABGCarClient tempCar = m_Cars.Find(c => c.CarIndex == carIndex);
                        Car tempVisualCar = tempCar != null ? tempCar.CarReference : null;
                        if (tempVisualCar == null)
                        {
                            Debug.LogError("Recieving temporary car update but cannot find car: " + carIndex);
                            continue;
                        }

                        tempVisualCar.NetworkUpdate(carPos, carRot, Vector3.zero, CarDrivingState.None);
                    }
                }
            }
        }

        /// <summary>
        /// Full snapshot of a chunk the local player entered, ignored unless its first byte is the
        /// local index. Payload is the count of players (byte), loot and cars (ushort each), then
        /// player entries, loot entries and car entries in that order.
        /// </summary>
        public void HandleChunkEntry(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    byte playerInChunk = reader.ReadByte();

                    if (LocalPlayer.PlayerIndex != playerInChunk)
                    {
                        return;
                    }

                    byte numPlayersInChunk = reader.ReadByte();

                    ushort lootCount = reader.ReadUInt16();


                    ushort numCars = reader.ReadUInt16();
                    Debug.Log("HANDLE CHUNK ENTRY: Receiving loot count: " + lootCount);

                    // Player entry: index, state, weapon, health, downed flag, gear list, four
                    // equipment ints and an attachment list. Everything is read before the self
                    // and unknown-player checks, so the stream stays aligned.
                    for (int i = 0; i < numPlayersInChunk; i++)
                    {
                        byte index = reader.ReadByte();
                        TABGPlayerState playerState = (TABGPlayerState)reader.ReadByte();
                        int weaponIndex = reader.ReadInt32();
                        float health = reader.ReadSingle();
                        bool isDown = reader.ReadBoolean();

                        // Load his gear
                        int numberOfItems = ReadCount(reader, sizeof(int));
                        int[] gear = new int[numberOfItems];
                        for (int g = 0; g < gear.Length; g++)
                        {
                            gear[g] = reader.ReadInt32();
                        }
                        
                        int[] equipment = new int[4];
                        for (int w = 0; w < equipment.Length; w++)
                        {
                            equipment[w] = reader.ReadInt32();
                        }

                        byte numAttachments = reader.ReadByte();
                        int[] attachments = new int[numAttachments];
                        for (int w = 0; w < numAttachments; w++)
                        {
                            attachments[w] = reader.ReadInt32();
                        }


                        if(index == LocalPlayer.PlayerIndex)
                        {
                            Debug.LogError("ChunkEntry, gets myself!?");

                            continue;
                        }

                        TABGPlayerClient player_ = FindPlayer(index);
                        if(player_ == null)
                        {
                            continue;
                        }

                        player_.ChangeWeaponType(weaponIndex);
                        // So we know what is on him pretty much...
                        player_.AssignGearData(gear);                        
                        player_.UpdateHealth(health);


                        // We can only trust unresumed state on non-respawned players... for now...
                        if (player_.PlayerObject == null)
                        {
                            // A missing body is recreated at the record's last known position.
                            RespawnPlayer(player_, health, player_.PlayerPosition, index);
                        }

                        // The weapon call is deferred two frames. Each iteration's closure
                        // captures its own player and arrays, since they are declared inside the
                        // loop body. The fourth equipment value is passed as the slot-flags byte.
                        player_.UpdatePlayerState(playerState);

                        // On RePop... weapons don't get initialized fast enough...
                        StartCoroutine(WaitFramesThen(2,
                                        delegate {
                                            player_.NetworkPlayerHandler.ChangeWeapons(equipment[0], equipment[1], equipment[2], (byte)equipment[3], attachments);
                                        }
                                        ));

                        

                        // A downed player is shown downed by dropping health to 0 for WasDamaged,
                        // then restoring the health that was sent.
                        if (isDown)
                        {
                            player_.UpdateHealth(0);
                            player_.NetworkPlayerHandler.WasDamaged(default(Vector3));
                            player_.UpdateHealth(health); // Health that we just lowered gets negated...
                        }

                        player_.UpdateDrivingState(false, null);
                    }

                    // Now load all weapons

                    for (int i = 0; i < lootCount; i++)
                    {
                        int weaponIndex = reader.ReadInt32();
                        int weaponType = reader.ReadInt32();
                        int quanitity = reader.ReadInt32();
                        Vector3 pos = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        // Loot is only queued, keyed by network id. Update spawns one item per
                        // frame, so a chunk with 200 items takes 200 frames to fill.
                        if(!m_weaponsToSpawn.ContainsKey(weaponIndex))
                        {
                            m_weaponsToSpawn.Add(weaponIndex, new WeaponStub() { Index = weaponIndex, UniqueIdentifier = weaponType, Quantity = quanitity, SpawnPosition = pos });
                        }
                    }

                    for (int i = 0; i < numCars; i++)
                    {
                        int carIndex = reader.ReadInt32();
                        float carHealth = reader.ReadSingle();
                        Vector3 pos;
                        pos.x = reader.ReadSingle();
                        pos.y = reader.ReadSingle();
                        pos.z = reader.ReadSingle();

                        Quaternion rot;

                        rot.x = reader.ReadSingle();
                        rot.y = reader.ReadSingle();
                        rot.z = reader.ReadSingle();
                        rot.w = reader.ReadSingle();

                        // any seated players here?
                        TABGCarClient newCar = RespawnVisualCar(carIndex, pos, rot, carHealth);

                        // Car entry: int32 index, float health, position, rotation, then one byte
                        // per seat of the car record, with byte.MaxValue for an empty seat.
                        // isInSomeSeat ends true only if a remote player sits in a driver seat or
                        // the local player is driving this car. Otherwise the car is frozen.
                        bool isInSomeSeat = false; 
                        for (int s = 0, numSeats = newCar.NumberOfSeats; s < numSeats; s++)
                        {
                            byte carIn = reader.ReadByte();
                            if (carIn == byte.MaxValue) // Illegal index
                            {
                                continue;
                            }

                            if (carIn == LocalPlayer.PlayerIndex)
                            {
                                if (LocalPlayer.CurrentCar.CarIndex == carIndex && LocalPlayer.IsDriving)
                                {
                                    isInSomeSeat = true;
                                }
                                continue;
                            }

                            TABGPlayerClient player = FindPlayer(carIn);
                            if (player == null)
                            {
                                Debug.LogError("Cant find player inside car: " + newCar.CarIndex);
                                continue;
                            }


                            // Remote occupants without a body are spawned at the car's main rig
                            // before they are seated.
                            if (player.PlayerObject == null)
                            {
                                // Enter Seat After Spawn
                                RespawnPlayer(player, player.Health, newCar.CarReference.mainRig.position, player.PlayerIndex);
                            }

                            TABGClientSeat clientSeat = newCar.GetSeat(s);
                            if (clientSeat.DriverSeat)
                            {
                                isInSomeSeat = true;
                            }


                            player.UpdateDrivingState(clientSeat.DriverSeat, newCar);
                            Seat seat = clientSeat.SeatReference;
                            player.NetworkPlayerHandler.Sit(seat, SeatAction.GetIn, newCar.CarReference.mainRig.position, newCar.CarReference.mainRig.rotation);
                        }

                        if(!isInSomeSeat) // No driver or passenger, freeze it!
                        {
                            newCar.CarReference.Freeze();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Payload is the sender index and a length-prefixed message, shown over the sender's body.
        /// </summary>
        public void HandleChatMessageRecieved(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    byte playerSentIndex = reader.ReadByte();

                    string message = reader.ReadString();

                    TABGPlayerClient player = FindPlayer(playerSentIndex);

                    if (player == null)
                    {
                        Debug.LogError("Player: " + playerSentIndex + " Is trying to chat but is null");
                        return;
                    }

                    NetworkPlayer network = player.NetworkPlayerHandler;
                    if (network != null)
                    {
                        network.ShowChatMessage(message);
                    }
                }
            }
        }

        /// <summary>
        /// Payload is raw bytes: state, revived index, reviver index and, for Start, a fourth byte
        /// passed through as the revive index. The local player's handler acts when it is the
        /// reviver or the revived. Otherwise the revived player's body shows the revive.
        /// </summary>
        public void HandleReviveState(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            ReviveState state = (ReviveState)raised[0];

            byte revivedIndex = raised[1];

            byte revivierIndex = raised[2];

            TABGPlayerClient revived = FindPlayer(revivedIndex);

            switch (state)
            {
                case ReviveState.Start:
                    byte index = raised[3];
                    if (revivierIndex == LocalPlayer.PlayerIndex)
                    {
                        LocalPlayer.NetworkPlayerHandler.StartReviving(revived, index);
                    }
                    else if (revivedIndex == LocalPlayer.PlayerIndex)
                    {
                        LocalPlayer.NetworkPlayerHandler.StartBeingRevived(index);
                    }
                    else
                    {
                        // Someone else is reviving... 
                        revived.NetworkPlayerHandler.StartBeingRevived(index);
                    }
                    break;
                case ReviveState.Stop:
                    // A Stop whose reviver is the local player is ignored here.
                    if (revivierIndex != LocalPlayer.PlayerIndex)
                    {
                        // Just stop reviving...
                        revived.NetworkPlayerHandler.StopBeingRevived();
                    }
                    break;
                case ReviveState.Finished:
                    // The record is marked revived before either view is updated.
                    revived.Revive();
                    if (revivierIndex == LocalPlayer.PlayerIndex)
                    {
                        LocalPlayer.NetworkPlayerHandler.FinishedReviving(revived);
                    }
                    else
                    {
                        // Someone else is reviving... so show it!
                        revived.NetworkPlayerHandler.GetRevived();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles one other player entering the local player's chunk. Payload is the index, state,
        /// weapon, health, downed and skydiving flags, gear list, four equipment ints and
        /// attachment list. A driving-state byte follows and, when its OnSeat bit is set, the car
        /// index and one byte per seat. Unlike HandleChunkEntry, an unknown player ends the whole
        /// handler.
        /// </summary>
        public void HandlePlayerEnteredChunk(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    byte index = reader.ReadByte();
                    // Do not allow self prediction of this method.
                    if(index == LocalPlayer.PlayerIndex)
                    {
                        return;
                    }

                    TABGPlayerState state = (TABGPlayerState)reader.ReadByte();

                    int weaponIndex = reader.ReadInt32();

                    float health = reader.ReadSingle();
                    bool isDown = reader.ReadBoolean();
                    bool isSkydiving = reader.ReadBoolean();



                    // Load his gear
                    int numGear = ReadCount(reader, sizeof(int));
                    int[] gear = new int[numGear];
                    for (int g = 0; g < gear.Length; g++)
                    {
                        gear[g] = reader.ReadInt32();
                    }

                    int[] equipment = new int[4];
                    for (int w = 0; w < equipment.Length; w++)
                    {
                        equipment[w] = reader.ReadInt32();
                    }

                    byte numAttachments = reader.ReadByte();
                    int[] attachments = new int[numAttachments];
                    for (int w = 0; w < numAttachments; w++)
                    {
                        attachments[w] = reader.ReadInt32();
                    }

                    TABGPlayerClient player = FindPlayer(index);
                    if (player == null)
                    {
                        return;
                    }

                    player.ChangeWeaponType(weaponIndex);
                    // So we know what is on him pretty much...
                    player.AssignGearData(gear);
                    player.UpdateHealth(health);


                    // We can only trust unresumed state on non-respawned players... for now...
                    if (player.PlayerObject == null)
                    {
                        RespawnPlayer(player, health, player.PlayerPosition, index);
                    }

                    player.UpdatePlayerState(state);

                    // On RePop... weapons don't get initialized fast enough...
                    StartCoroutine(WaitFramesThen(2,
                                    delegate {
                                        player.NetworkPlayerHandler.ChangeWeapons(equipment[0], equipment[1], equipment[2], (byte)equipment[3], attachments);
                                    }
                                    ));



                    // Downed state here goes through Down, after which health is set again to the
                    // value that was sent.
                    if (isDown)
                    {
                        player.Down();
                        player.UpdateHealth(health);
                    }

                    // Skydiving is applied again as an effect two frames later, on the fresh body.
                    if(isSkydiving)
                    {
                        StartCoroutine(WaitFramesThen(2,
                        (() => { player.NetworkPlayerHandler.AddEffect(WeaponEffect.Skydiving, 0f); })
                                    ));
                    }

                    DrivingState drivingState = (DrivingState)reader.ReadByte();
                    if (((byte)drivingState & (byte)DrivingState.OnSeat) == (byte)DrivingState.OnSeat)
                    {
                        // Was driving the car when entering chunk
                        int carIndex = reader.ReadInt32();
                        TABGCarClient newCar = m_Cars.Find(c => c.CarIndex == carIndex);
                        if (newCar == null)
                        {
                            Debug.LogError("Cannot find car with index: " + carIndex);
                            return;
                        }
                        RespawnVisualCar(newCar);
                        // Seats holding byte.MaxValue or the local index are skipped, and a seat
                        // occupant missing from the alive list ends the handler. Missing bodies
                        // are spawned at the zero vector with 100 health before sitting.
                        for (int s = 0, numSeats = newCar.NumberOfSeats; s < numSeats; s++)
                        {
                            byte playerIndex = reader.ReadByte();

                            if (playerIndex == byte.MaxValue)
                            {
                                continue;
                            }
                            if (playerIndex == LocalPlayer.PlayerIndex)
                            {
                                continue;
                            }
                            TABGPlayerClient playerInSeat = FindPlayer(playerIndex);
                            if (playerInSeat == null)
                            {
                                Debug.LogError("Cant find player in seat: With index: " + playerIndex);
                                return;
                            }
                            if(playerInSeat.PlayerObject == null)
                            {
                                // Enter Seat After Spawn
                                RespawnPlayer(playerInSeat, 100, default(Vector3), playerInSeat.PlayerIndex);
                            }

                            TABGClientSeat clientSeat = newCar.GetSeat(s);
                            playerInSeat.UpdateDrivingState(clientSeat.DriverSeat, newCar);
                            Seat seat = clientSeat.SeatReference;

                            NetworkPlayer network = playerInSeat.NetworkPlayerHandler;
                            network.Sit(seat, SeatAction.GetIn, newCar.CarReference.mainRig.position, newCar.CarReference.mainRig.rotation);
                        }
                    }
                    else
                    {
                        player.UpdateDrivingState(false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Payload is raw bytes: the leaver's index, a count, then that many indices of players
        /// still in the chunk. Only when the local index is among them are the leaver's car visual
        /// and body destroyed. The record stays, so later updates can respawn the body. For
        /// example, [9, 3, 4, 7, 2] with local index 7 removes player 9's objects.
        /// </summary>
        public void HandlePlayerLeftChunk(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];
            byte playerWhoLeft = raised[0];
            byte numPlayerInChunk = raised[1];

            for(int i = 2; i < numPlayerInChunk + 2; i++)
            {
                if(raised[i] == LocalPlayer.PlayerIndex)
                {
                    TABGPlayerClient p = FindPlayer(playerWhoLeft);
                    if(p != null)
                    {
                        if(p == LocalPlayer)
                        {
                            Debug.LogError("REMOVING MYSELF!??");
                            return;
                        }

                        if (p.CurrentCar != null)
                        {
                            Destroy(p.CurrentCar.CarReference.gameObject);
                        }

                        if (p.PlayerObject != null)
                        {
                            Destroy(p.PlayerObject);
                        }
                    }
                    break;
                }
            }
        }

        public void HandleGameInfoUpdate(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    GameMode mode = (GameMode)reader.ReadByte();
                    switch (mode)
                    {
                        case GameMode.BattleRoyale:
                            break;
                        case GameMode.Brawl:
                            byte wonTeam = reader.ReadByte(); // Won team if any...
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Ignored unless the first byte is the local index. Payload is the count of players
        /// (byte), loot and cars (ushort each), then player indices, loot network ids and car
        /// indices. Bodies and car visuals are destroyed but their records are kept, and loot ids
        /// are removed from both the pending queue and the tracked list.
        /// </summary>
        public void HandleChunkExit(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    byte playerInChunk = reader.ReadByte();

                    if (LocalPlayer.PlayerIndex != playerInChunk)
                    {
                        return;
                    }
                    byte numPlayersExited = reader.ReadByte();
                    ushort lootCount = reader.ReadUInt16();
                    ushort carCount = reader.ReadUInt16();


                    Debug.Log("Receiving ChunkExitCommand: Removing: " + lootCount + " Loot");
                    for (int i = 0; i < numPlayersExited; i++)
                    {
                        byte exiter = reader.ReadByte();
                        if(LocalPlayer.PlayerIndex == exiter)
                        {
                            Debug.LogError("Chunk Exit, Wants to remove myself!?");
                            continue;
                        }
                        TABGPlayerClient client = FindPlayer(exiter);
                        if(client != null)
                        {
                            if(client.CurrentCar != null)
                            {
                                Destroy(client.CurrentCar.CarReference.gameObject);
                            }

                            if(client.PlayerObject != null)
                            {
                                Destroy(client.PlayerObject);
                            }
                        }
                    }


                    for (int i = 0; i < lootCount; i++)
                    {
                        int weaponIndex = reader.ReadInt32();


                        NetworkGun lootChunk = FindWeapon(weaponIndex);
                        // Removing the pending stub first means an item that was announced but not
                        // yet spawned by Update will not appear after the exit.
                        m_weaponsToSpawn.Remove(weaponIndex);

                        if (lootChunk != null)
                        {
                            m_Weapons.Remove(lootChunk);
                            if (lootChunk.PickUpGun != null)
                            {
                                Destroy(lootChunk.PickUpGun.gameObject);
                            }
                            else
                            {
                                m_weaponsToSpawn.Remove(weaponIndex);
                            }
                        }
                    }

                    for (int i = 0; i < carCount; i++)
                    {
                        int carIndex = reader.ReadInt32();

                        TABGCarClient exitedCar = m_Cars.Find(c => c.CarIndex == carIndex);
                        if(exitedCar != null)
                        {
                            // Unity's bool conversion skips a visual that is missing or already
                            // destroyed.
                            if(!exitedCar.CarReference)
                            {
                                continue;
                            }
                            GameObject tObj = exitedCar.CarReference.gameObject;
                            Destroy(tObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Payload is the player index, slot flags, three int32 weapon ids, an int32 attachment
        /// count and that many ids, as ClientChangedWeapon writes. The local player's own change is
        /// ignored.
        /// </summary>
        public void HandlePlayerChangedWeapon(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte playerIndex;
            byte slotFlags;
            
            int w1;
            int w2;
            int w3;
            int numAttachments;
            int[] allAttachments;

            using(MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    playerIndex = reader.ReadByte();
                    slotFlags = reader.ReadByte();

                    w1 = reader.ReadInt32();
                    w2 = reader.ReadInt32();
                    w3 = reader.ReadInt32();


                    numAttachments = ReadCount(reader, sizeof(int));
                    allAttachments = new int[numAttachments];
                    for (int i = 0; i < numAttachments; i++)
                    {
                        allAttachments[i] = reader.ReadInt32();
                    }
                }
            }

            if (playerIndex == LocalPlayer.PlayerIndex)
            {
                return;
            }

            TABGPlayerClient client = FindPlayer(playerIndex);
            if (client == null)
            {
                Debug.LogError("Cant find player changing weapon: " + playerIndex);
                return;
            }

            NetworkPlayer network = client.NetworkPlayerHandler;

            if (network != null)
            {
                network.ChangeWeapons(w1, w2, w3, slotFlags, allAttachments);
            }
        }

        /// <summary>
        /// Two cases share this event. When the second string equals this client's user id, the
        /// payload is the full world state for the local player. Otherwise it announces another
        /// player, and only that player's gear follows.
        /// </summary>
        public void HandlePlayerJoin(EventData data)
        {
            byte[] raised = (byte[])data.Parameters[(byte)ParameterCode.Data];

            byte index;
            byte groupIndex;
            string name;
            string playerWhoLeftID;

            int[] gear;

            Vector3 spawnPosition = Vector3.zero;

            string targetPlayerID = string.Empty;
            string joinedPlayerID = string.Empty;
            // Events addressed to another user id are ignored, and so are joins that carry this
            // client's own user id in the UserId parameter.
            bool targetParameter = data.Parameters.ContainsKey(TargetUserIdKey);
            if(targetParameter)
            {
                targetPlayerID = (string)data.Parameters[TargetUserIdKey];
            }
            bool playerJoinedParameter = data.Parameters.ContainsKey((byte)ParameterCode.UserId);
            if(playerJoinedParameter)
            {
                joinedPlayerID = (string)data.Parameters[(byte)ParameterCode.UserId];
            }

            // Only handle events meant for us
            if (!string.IsNullOrEmpty(targetPlayerID) && targetPlayerID != m_Client.UserId)
            {
                return;
            }

            // Dont respawn self as we did it manually...
            if (!string.IsNullOrEmpty(joinedPlayerID) && joinedPlayerID == m_Client.UserId)
            {
                return;
            }
            
            using (MemoryStream stream = new MemoryStream(raised))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // Common header: player index, group index, name, then a second string
                    // compared with this client's user id.
                    index = reader.ReadByte();
                    groupIndex = reader.ReadByte();

                    name = reader.ReadString();
                    playerWhoLeftID = reader.ReadString();

                    if (playerWhoLeftID == m_Client.UserId)
                    {
                        if (m_Inited)
                        {
                            Debug.LogError("Already inited!");
                            return;
                        }

                        spawnPosition.x = reader.ReadSingle();
                        spawnPosition.y = reader.ReadSingle();
                        spawnPosition.z = reader.ReadSingle();

                        
                        // m_Inited is set before the rest is read. The local player is spawned
                        // before remote ones because SpawnRemotePlayer compares against
                        // LocalPlayer's group.
                        m_Inited = true;
                        SpawnLocalPlayer(index, groupIndex, spawnPosition);
                        Player.localPlayer.LockPlayer();

                        // Each remote entry is an index, a group, a name, an int32 weapon and a
                        // gear list. The local index may appear among them and is skipped.
                        byte playerCount = reader.ReadByte(); // Might contain himself...

                        for (byte i = 0; i < playerCount; i++)
                        {
                            byte remoteIndex = reader.ReadByte();
                            byte remoteGroupIndex = reader.ReadByte();

                            string remoteName = reader.ReadString();
                            int remoteWeapon = reader.ReadInt32();

                            int numGear = ReadCount(reader, sizeof(int));

                            int[] remoteGear = new int[numGear];

                            for (int w = 0; w < remoteGear.Length; w++)
                            {
                                remoteGear[w] = -1;
                            }

                            Debug.Log("Reading: " + numGear + " Gear Types!");
                            for (int w = 0; w < remoteGear.Length; w++)
                            {
                                remoteGear[w] = reader.ReadInt32();
                            }


                            if (remoteIndex != LocalPlayer.PlayerIndex)
                            {
                                SpawnRemotePlayer(remoteName, remoteIndex, remoteGroupIndex, remoteGear, remoteWeapon);
                            }
                        }

                        // Runs after every remote player has been added, so all local-group
                        // members are numbered together.
                        AssignPlayersTeamIndex(); // Shall stay up here as requeires all players to be in the same team.

                        // Loot entries are an int32 network id, an int32 loot type, an int32
                        // quantity and a position. Each is queued once for Update to spawn.
                        int numWeapons = reader.ReadInt32();
                        for(int i = 0; i < numWeapons; i++)
                        {
                            int uniqueIdentifier = reader.ReadInt32();
                            int weaponIndexType = reader.ReadInt32();
                            int quantity = reader.ReadInt32();
                            Vector3 posToSpawnWeapon;

                            posToSpawnWeapon.x = reader.ReadSingle();
                            posToSpawnWeapon.y = reader.ReadSingle();
                            posToSpawnWeapon.z = reader.ReadSingle();


                            if(!m_weaponsToSpawn.ContainsKey(uniqueIdentifier))
                            {
                                m_weaponsToSpawn.Add(uniqueIdentifier, new WeaponStub() { Index = uniqueIdentifier, UniqueIdentifier = weaponIndexType, Quantity = quantity, SpawnPosition = posToSpawnWeapon });
                            }
                        }
                      

                        // Player and loot Inited! Start to create cars... 
                        int numCars = reader.ReadInt32();
                        // Car entry: int32 identifier used as the prefab type, int32 index, seat
                        // count and seat network indices, then a damaged-part count with a part
                        // index, health and name for each part. Records are created without a
                        // visual.
                        for(int i = 0; i < numCars; i++)
                        {
                            int carIdentifier = reader.ReadInt32();
                            int carIndex = reader.ReadInt32();
                            // First parse seats

                            Car carPrefab = GetCarPrefab(carIdentifier);

                            // Seat network indices are written onto the prefab's Seat components,
                            // so visuals later instantiated from that prefab carry them. Received
                            // indices beyond the prefab's seat count are read and dropped.
                            Seat[] seats = carPrefab.GetComponentsInChildren<Seat>();
                            int numSeats = reader.ReadInt32();
                            if (seats.Length != numSeats)
                            {
                                Debug.LogError("Number of seats does not match for car: " + carPrefab.name + " Have seats: " + seats.Length + " Recieved: " + numSeats);
                            }
                            for (int s = 0; s < numSeats; s++)
                            {
                                int index_ = reader.ReadInt32();
                                if (s < seats.Length)
                                {
                                    Seat seat = seats[s];
                                    seat.SetNetworkIndex(index_);
                                }
                                
                            }


                            // No Need To Spawn Cars Everywhere...
                            TABGCarClient newCar = new TABGCarClient(null, seats, carIndex, carIdentifier, ClientDamageCar);
                            // ClientDamageCar is passed in so the car record can report local
                            // damage to the server.
                            m_Cars.Add(newCar);

                            // after cars spawned parse parts that are damaged...
                            byte numParts = reader.ReadByte();

                            for(int p = 0; p < numParts; p++)
                            {
                                byte partIndex = reader.ReadByte();
                                float partHealth = reader.ReadSingle();
                                string partName = reader.ReadString();

                                newCar.InitPart(partIndex, partHealth, partName);
                            }
                        }


                        // START TIME
                        float normalizedTime = reader.ReadSingle();

                        // Game starting settings...
                        float ringSpeeds = reader.ReadSingle();
                        // Ring settings: a float passed first to SetRingSettings, an end time,
                        // then a count byte and that many (size, speed) float pairs.
                        float endTime = reader.ReadSingle();
                        byte totalSpeeds = reader.ReadByte();
                        float[] sizes = new float[totalSpeeds];
                        float[] speeds = new float[totalSpeeds];
                        for(int i = 0; i < totalSpeeds; i++)
                        {
                            sizes[i] = reader.ReadSingle();
                            speeds[i] = reader.ReadSingle();

                        }
                        m_GameHandler.SetRingSettings(ringSpeeds,sizes, speeds, endTime);

                        int numLives = reader.ReadInt32();
                        ushort killsToWin = reader.ReadUInt16();
                        m_TeamsAlive.InitLives(numLives);
                        m_TeamsAlive.InitKillsToWin(killsToWin);

                        // ForceGameState sets the state without announcing it. A CountDown state
                        // is followed by the remaining countdown as a float.
                        GameState gameState = (GameState)reader.ReadByte();
                        // Dont broadcast this state change...
                        m_GameHandler.ForceGameState(gameState);

                        if(gameState == GameState.CountDown)
                        {
                            float countDown = reader.ReadSingle();
                            m_GameHandler.ForceTick(countDown);
                        }
                        
                        // Start Flying For new Player...

                        if(gameState == GameState.Flying || gameState == GameState.Started)
                        {
                            // In Flying or Started, the plane path's start and end follow.
                            // StartFlying halts the local network and spawns the plane, and the
                            // ring is then spawned from m_RingSettings.
                            Vector3 start;
                            start.x = reader.ReadSingle();
                            start.y = reader.ReadSingle();
                            start.z = reader.ReadSingle();

                            Vector3 end;
                            end.x = reader.ReadSingle();
                            end.y = reader.ReadSingle();
                            end.z = reader.ReadSingle();

                            StartFlying(start, end);
                            
                            SpawnRingIn(m_RingSettings);

                        }

                        // The normalized time read at the start of this block is applied last.
                        UpdateTimeOfDay(normalizedTime);
                    }
                    else
                    {

                        // Another player's join carries only a gear list. It is ignored with a log
                        // until the local world state has been received.
                        int numberGear = ReadCount(reader, sizeof(int));
                        gear = new int[numberGear];
                        for (int i = 0; i < numberGear; i++)
                        {
                            gear[i] = reader.ReadInt32();
                        }

                        // Now add player for the person that just arrived
                        if (!m_Inited)
                        {
                            Debug.LogError("Recieves login info for new players when local players has not joined yet, returning...");
                            return;
                        }
                        Debug.Log(name + " : " + playerWhoLeftID + " Joined!");

                        SpawnRemotePlayer(name, index, groupIndex, gear);

                        AssignPlayersTeamIndex();
                    }

                }
            }

        }

        /// <summary>
        /// Needs a DayAndNightCycle in the scene.
        /// </summary>
        public void UpdateTimeOfDay(float time)
        {
            FindObjectOfType<DayAndNightCycle>().SyncTimeOfDay(time);
        }

        /// <summary>
        /// With no current target, it requests the first alive player not marked dead. Otherwise it
        /// requests the first such player other than the current target. For example, with alive
        /// list [A, B, C], watching A requests B and watching B requests A.
        /// </summary>
        private void SearchForNewSpectator()
        {
            Debug.Log("Searching for new Spectator...");
            TABGPlayerClient lookingAtPlayer = null;

            if (m_SpectatingPlayer == null) // NO spectator, just assign the first one alive?
            {
                lookingAtPlayer = m_AlivePlayers.Find(p => p.IsDead == false);
                //Enact it on the server
                RequestNewSpectator(lookingAtPlayer);
                Debug.Log("Has No Spectator: Found One, PLayer: " + lookingAtPlayer.PlayerIndex + " : " + lookingAtPlayer.PlayerName);
                return;
            }
            // Okay we are observing someone and pressed arrowKeyRight
            for (int i = 0; i < m_AlivePlayers.Count; i++)
            {
                lookingAtPlayer = m_AlivePlayers[i];
                if (lookingAtPlayer != m_SpectatingPlayer && !lookingAtPlayer.IsDead)
                {
                    RequestNewSpectator(lookingAtPlayer);
                    Debug.Log("Found One, Player: " + lookingAtPlayer.PlayerIndex + " : " + lookingAtPlayer.PlayerName);
                    break;
                }
            }
        }

        /// <summary>
        /// One-byte payload with the wanted player's index, sent reliably.
        /// </summary>
        private void RequestNewSpectator(TABGPlayerClient playerToSpectate)
        {
            byte[] data = new byte[] { playerToSpectate.PlayerIndex };


            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.RequestSpectator }, { EventDataKey, data } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// Stops the current target's spectating view if its body handler still exists. It then
        /// clears the target and fires the spectator callback, even when there was no target.
        /// </summary>
        private void RemoveOldSpectator()
        {
            if (m_SpectatingPlayer != null)
            {
                // What if a player has died before you changed spectator...?
                Debug.Log("Switching spec, disabling camera");
                if (m_SpectatingPlayer.NetworkPlayerHandler)
                {
                    m_SpectatingPlayer.NetworkPlayerHandler.StopSpectating();
                }
            }
            m_SpectatingPlayer = null;
            if(m_OnSpectatorChangedAction != null)
            {
                m_OnSpectatorChangedAction();
            }
        }

        /// <summary>
        /// Looks only in the alive list. An unknown index clears spectating without setting a new
        /// target.
        /// </summary>
        private void AssignNewSpectator(byte index)
        {
            TABGPlayerClient found = FindPlayer(index);
            AssignNewSpectator(found);
           
        }

        /// <summary>
        /// Clears the old target first and respawns a body for the new one if needed. It then
        /// starts spectating, points the static Player.spectatingPlayer and any streamers at the
        /// target, and fires the callback.
        /// </summary>
        private void AssignNewSpectator(TABGPlayerClient foundPlayerToSpectate)
        {
            RemoveOldSpectator();

            if (foundPlayerToSpectate == null)
            {
                return;
            }

            if (foundPlayerToSpectate.PlayerObject == null)
            {
                RespawnPlayer(foundPlayerToSpectate, foundPlayerToSpectate.Health, foundPlayerToSpectate.PlayerPosition, foundPlayerToSpectate.PlayerIndex);
            }


            m_SpectatingPlayer = foundPlayerToSpectate;

            m_SpectatingPlayer.NetworkPlayerHandler.StartSpectating();


            Player.spectatingPlayer = m_SpectatingPlayer.PlayerObject.GetComponent<Player>();


            AssignAllStreamers streamers = FindObjectOfType<AssignAllStreamers>();
            if(streamers)
            {
                streamers.AssignToStreamer(m_SpectatingPlayer.PlayerHip);
            }
            if (m_OnSpectatorChangedAction != null)
            {
                m_OnSpectatorChangedAction();
            }
        }


        /// <summary>
        /// 10 bytes: index (1), look x and y (4 each) and a zero byte, sent unreliably.
        /// </summary>
        public void SendPassangerUpdate(Vector2 lookRotation) // Temporary solution in case of relogin and such
        {

            byte[] dataToSend = new byte[10];
            using (MemoryStream stream = new MemoryStream(dataToSend))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(lookRotation.x);
                    writer.Write(lookRotation.y);
                    
                    // passenger...
                    writer.Write((byte)0);
                }
            }

            Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.PlayerInSeatUpdate }, { EventDataKey, dataToSend } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, eventData, false);
        }

        /// <summary>
        /// 6 bytes: victim index, effect byte and float multiplier, the layout HandlePlayerEffect
        /// reads.
        /// </summary>
        public void ClientDoEffect(byte victim, WeaponEffect w, float rangeMultiplier)
        {
            byte[] data = new byte[6];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(victim);
                    writer.Write((byte)w);
                    writer.Write(rangeMultiplier);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.RequestWeaponEffect }, { EventDataKey, data } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// Adds HandCuffed to the local state flags while keeping the other flags. The new state is
        /// applied locally at once and then sent.
        /// </summary>
        public void TranscendToGod()
        {
            TABGPlayerState myCurrentState = LocalPlayer.PlayerState;
            myCurrentState = myCurrentState | TABGPlayerState.HandCuffed; // Keep state
            LocalPlayer.UpdatePlayerState(myCurrentState); // Predict

            SendLocalPlayerState(); // Send
        }

        /// <summary>
        /// Same as TranscendToGod, but adds the Flying flag.
        /// </summary>
        public void RipShitUp()
        {
            TABGPlayerState myCurrentState = LocalPlayer.PlayerState;
            myCurrentState = myCurrentState | TABGPlayerState.Flying; // Keep state
            LocalPlayer.UpdatePlayerState(myCurrentState); // Predict

            SendLocalPlayerState();
        }

        /// <summary>
        /// Two raw bytes, the local index and the state cast to a byte, matching what
        /// HandlePlayerStateChanged reads.
        /// </summary>
        private void SendLocalPlayerState()
        {
            TABGPlayerState playerState = LocalPlayer.PlayerState;
            byte[] dataToSend = new byte[2];
            dataToSend[0] = LocalPlayer.PlayerIndex;
            dataToSend[1] = (byte)playerState;

            var raise = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.RequestPlayerState }, { EventDataKey, dataToSend } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raise, true);
        }

        
        /// <summary>
        /// Sizes the buffer for BinaryWriter's string format: one index byte, up to five
        /// length-prefix bytes and the UTF-8 bytes. For example, "hey" gives max(7, 9) = 9 bytes,
        /// of which 5 are written; the rest stay zero and the whole buffer is sent.
        /// </summary>
        public void SendChatMessage(string text)
        {
            byte[] data = new byte[Math.Max(1 + 2 * text.Length, 1 + 5 + System.Text.Encoding.UTF8.GetByteCount(text))];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(text);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.SendMessage }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 4 bytes: command, local index, local group and the teammate's index. Stop and Finished
        /// use the same layout.
        /// </summary>
        public void StartReviving(byte friendIndex)
        {
            ReviveState command = ReviveState.Start;
            byte[] data = new byte[4];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write((byte)command);
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(LocalPlayer.GroupIndex);
                    writer.Write(friendIndex);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.ReviveState }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        public void StopReviving(byte friendIndex)
        {

            Debug.Log("Client Stopped Reviving teammate: " + friendIndex);
            ReviveState command = ReviveState.Stop;
            byte[] data = new byte[4];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write((byte)command);
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(LocalPlayer.GroupIndex);
                    writer.Write(friendIndex);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.ReviveState }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        public void FinishedReviving(byte friendIndex)
        {
            ReviveState command = ReviveState.Finished;
            byte[] data = new byte[4];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write((byte)command);
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(LocalPlayer.GroupIndex);
                    writer.Write(friendIndex);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.ReviveState }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 10 bytes: local index, part index, int32 car index and float health. It is passed to
        /// each TABGCarClient as its damage callback.
        /// </summary>
        public void ClientDamageCar(int carIndex, byte carPartIndex, float newHealth)
        {
            byte[] data = new byte[10];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(carPartIndex);
                    writer.Write(carIndex);
                    writer.Write(newHealth);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.DamageCar }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        // A bit odd using normal instead of look rotation... Just wanted it to look good for now...
        public void ClientAddMarker(Vector3 position, Vector3 normal)
        {
            // 26 bytes: local index, action 0, then position and normal as six floats.
            byte actionType = 0;
            byte[] data = new byte[26];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(actionType);
                    writer.Write(position.x);
                    writer.Write(position.y);
                    writer.Write(position.z);
                    writer.Write(normal.x);
                    writer.Write(normal.y);
                    writer.Write(normal.z);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.AddMarker }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 2 bytes: local index and action 1, sent under the same event code as adding a marker.
        /// </summary>
        public void ClientRemoveMarker()
        {
            byte actionType = 1;
            byte[] data = new byte[2];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(actionType);
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.AddMarker }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 33 bytes: local index, position (12), rotation (16) and int32 car index, sent
        /// unreliably.
        /// </summary>
        public void SendCarTempUpdate(Vector3 carPos, Quaternion carRot, int carIndex)
        {


            byte[] data = new byte[33];
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(carPos.x);
                    writer.Write(carPos.y);
                    writer.Write(carPos.z);
                    writer.Write(carRot.x);
                    writer.Write(carRot.y);
                    writer.Write(carRot.z);
                    writer.Write(carRot.w);
                    writer.Write(carIndex); // So we can apply it to another rig
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.CarTempUpdate }, { EventDataKey, data } };
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, false);
        }

        // Can be paired with an interpolated transform on driving network... Cheap to buffer
        public void SendCarUpdate(Vector3 carPos, Quaternion carRot, Vector3 carInput, CarDrivingState state)
        {

            // 42 bytes: local index, position (12), rotation (16), input (12) and a state byte,
            // sent unreliably.
            byte[] data = new byte[42];
            using (MemoryStream stream = new MemoryStream (data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(carPos.x);
                    writer.Write(carPos.y);
                    writer.Write(carPos.z);
                    writer.Write(carRot.x);
                    writer.Write(carRot.y);
                    writer.Write(carRot.z);
                    writer.Write(carRot.w);
                    writer.Write(carInput.x); // So we can look at turns etc...
                    writer.Write(carInput.y);
                    writer.Write(carInput.z);
                    writer.Write((byte)state); // So Others can assign car lights!
                }
            }
            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.CarUpdate }, { EventDataKey, data } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, false); // Non-Sequenced
        }

        /// <summary>
        /// The buffer is 14 fixed bytes (index, flags and three ints), plus an int32 count and four
        /// bytes per attachment. For example, three attachments give 14 + 4 + 12 = 30 bytes.
        /// </summary>
        public void ClientChangedWeapon(int w1, int w2, int w3, byte slotFlag, int[] allAttachments)
        {

            int attachmentLen = allAttachments.Length;

            byte[] dataToSend = new byte[14 + (4 + 4 * attachmentLen)];
            using (MemoryStream stream = new MemoryStream(dataToSend))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(slotFlag);
                    writer.Write(w1);
                    writer.Write(w2);
                    writer.Write(w3);
                    writer.Write(attachmentLen);
                    for (int i = 0; i < attachmentLen; i++)
                    {
                        writer.Write(allAttachments[i]);
                    }
                }
            }

            Debug.Log("Local PLayer Changing Weapon: " + w1 + " : " + w2 + " : " + w3 + " : " + slotFlag);
            Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.WeaponChanged }, { EventDataKey, dataToSend } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, eventData, true);
        }

        /// <summary>
        /// Two header bytes plus any extra data, copied as given. HandlePlayerFire reads that extra
        /// data as a position and rotation when the mode has the HasShootData bit.
        /// </summary>
        public void SendPlayerFireUpdate(FiringMode mode, byte[] extraData = null)
        {
            if(extraData == null)
            {
                extraData = new byte[0];
            }
            byte[] dataToSend = new byte[2 + extraData.Length];


            using (MemoryStream stream = new MemoryStream(dataToSend))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write((byte)mode);

                    if(extraData.Length > 0)
                    {
                        writer.Write(extraData);
                    }
                }
            }

            Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.PlayerFire }, { EventDataKey, dataToSend } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, eventData, true);
        }


        /// <summary>
        /// 35 bytes: index (1), position (12), look (8), aim flag (1), movement direction (12) and
        /// movement flags (1), sent unreliably.
        /// </summary>
        public void SendPlayerUpdate(Vector3 pos, Vector2 rot, Vector3 movementDir, byte movementFlags, bool ads)
        {
            byte[] dataToSend = new byte[35];

            // Convert information into bytes
            using (MemoryStream stream = new MemoryStream(dataToSend))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(pos.x);
                    writer.Write(pos.y);
                    writer.Write(pos.z);
                    writer.Write(rot.x);
                    writer.Write(rot.y);
                    writer.Write(ads);
                    writer.Write(movementDir.x);
                    writer.Write(movementDir.y);
                    writer.Write(movementDir.z);
                    writer.Write(movementFlags);
                }
            }

            Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.PlayerUpdate }, { EventDataKey, dataToSend } };

            // unsequenced
            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, eventData, false);
        }

        

        /// <summary>
        /// The buffer is 4 bytes per gear id plus an int32 count and the index byte. For example,
        /// five ids give 25 bytes.
        /// </summary>
        public void ClientChangeGear(int[] gear)
        {
            int gearLength = gear.Length;

            byte[] dataToSend = new byte[gearLength * 4 + 4 + 1];
            using (MemoryStream stream = new MemoryStream(dataToSend))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(gearLength);
                    for (int i = 0; i < gearLength; i++)
                    {
                        writer.Write(gear[i]);
                    }
                }
            }

            Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.RequestPlayerGearChange }, { EventDataKey, dataToSend } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, eventData, true);
        }

        /// <summary>
        /// 5 bytes: local index and int32 item index.
        /// </summary>
        public void ClientRequestHeal(int healItemIndex)
        {
            Debug.Log("Requesting healing...");
            byte[] data = new byte[5]; // Index + item used


            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(healItemIndex);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.HealPlayer } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 13 bytes: local index and forward direction. SpawnPlane gives this method to the plane
        /// as its drop callback.
        /// </summary>
        public void ClientRequestPlaneDrop(Vector3 forward)
        {
            byte[] data = new byte[13];


            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(forward.x);
                    writer.Write(forward.y);
                    writer.Write(forward.z);
                }
            }

            // Let Server Validate First!!!Make sure all Clients get this packet with respawn!
            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.RequestPlayerAirplaneDrop } };


            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 13 bytes: local index and landing position.
        /// </summary>
        public void ClientSkydivingLand(Vector3 pos)
        {
            byte[] data = new byte[13];


            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(pos.x);
                    writer.Write(pos.y);
                    writer.Write(pos.z);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.PlayerSkydivingLand } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// Resolves the seat's car to its record by reference and checks that the seat belongs to
        /// it before sending. A seat outside a known car sends nothing.
        /// </summary>
        public void ClientRequestSeat(Seat seat, SeatAction action)
        {
            Car carRef = seat.GetComponentInParent<Car>();
            if(carRef == null)
            {
                return;
            }
            TABGCarClient client = m_Cars.Find(c => c.CarReference == carRef);

            if (client == null)
            {
                Debug.LogError("Cant find carRef for seat: " + seat.NetworkIndex, seat);
                return;
            }

            // Only a seat the record knows by network index is sent, as 10 bytes: local index,
            // int32 car index, seat network index and action byte.
            bool hasSeat = (client.FindSeat(seat.NetworkIndex) != null);
            if (!hasSeat)
            {
                Debug.LogError("Cant Find Seat With Index: " + seat.NetworkIndex);
                return;
            }

            int carIndex = client.CarIndex;

            byte[] data = new byte[10];

            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(carIndex);
                    writer.Write(seat.NetworkIndex);
                    writer.Write((byte)action);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.RequestSeat } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// Only the length-prefixed text is written, and the buffer is sized for it. For example,
        /// "hey" gives max(6, 8) = 8 bytes, 4 of them written.
        /// </summary>
        public void ClientRequestTalkingRockThrow(Vector3 pos, Vector3 rot, string text)
        {
            byte[] data = new byte[Math.Max(2 * text.Length, 5 + System.Text.Encoding.UTF8.GetByteCount(text))];

            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {

                    writer.Write(text);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.RequestChatMessageThrow } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// Prefixes the data with its int32 length, so 10 data bytes make 14.
        /// </summary>
        public void ClientSendACDataChannelRequest(byte[] data)
        {
            byte[] sendData = new byte[data.Length + 4]; // 1 int
            using (MemoryStream stream = new MemoryStream(sendData))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(data.Length);
                    writer.Write(data);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, sendData }, { EventCodeKey, (byte)EventNetworkCode.SendACCommand } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        // This can be more specific but lets make it simple...
        public void SendCacheState(ulong cacheState)
        {
            // 8 bytes holding the cache state computed in HandleACMessage.
            byte[] sendData = new byte[8];
            using (MemoryStream stream = new MemoryStream(sendData))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(cacheState);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventCodeKey, (byte)EventNetworkCode.SendCacheState }, { EventDataKey, sendData } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 33 bytes: local index, int32 item index and count, then position and rotation as three
        /// floats each.
        /// </summary>
        public void ClientRequestThrow(int index, int count, Vector3 pos, Vector3 rot)
        {
            byte[] data = new byte[33];

            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex);
                    writer.Write(index);
                    writer.Write(count);
                    writer.Write(pos.x);
                    writer.Write(pos.y);
                    writer.Write(pos.z);
                    writer.Write(rot.x);
                    writer.Write(rot.y);
                    writer.Write(rot.z);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.ItemThrowCommand } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        public void ClientRequestDrop(int index, int count, Vector3 pos)
        {
            // Index + Quantity of the weapon + pos
            byte[] data = new byte[21];


            // 21 bytes: local index, int32 item index, int32 count and position.
            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex); // By sender
                    writer.Write(index);
                    writer.Write(count);
                    writer.Write(pos.x);
                    writer.Write(pos.y);
                    writer.Write(pos.z);
                }
            }


            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.ItemCommand } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);

        }

        /// <summary>
        /// Only sends when the pickup is tracked under its network id. An untracked pickup is
        /// destroyed locally instead. The payload is 6 bytes: local index, network index and slot.
        /// </summary>
        public void ClientRequestPickUp(Pickup weaponPickUp, byte slot)
        {

            NetworkGun localGun = FindWeapon(weaponPickUp.NetworkIndex);
            if(localGun == null)
            {
                Debug.LogError("Cant Find Weapon With Index: " + weaponPickUp.NetworkIndex);
                Destroy(weaponPickUp.gameObject);
                return;
            }
            byte[] data = new byte[6];


            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(LocalPlayer.PlayerIndex); // By sender
                    writer.Write(weaponPickUp.NetworkIndex);
                    writer.Write(slot);
                }
            }


            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.WeaponPickUpCommand } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        /// <summary>
        /// 32 bytes: owner index, target index, float health, direction and force point (12 bytes
        /// each), rig index and force mode. byte.MaxValue as specificOwner sends the damage as the
        /// local player's own.
        /// </summary>
        public void DamageEntity(byte entityIndex, float newHealth, Vector3 dir, ForceWrapper wrapper, byte specificOwner)
        {
            Vector3 forcePoint = wrapper.Force;
            byte rigIndex = wrapper.RigIndex;
            byte forceMode = wrapper.ForceMode;

            Debug.Log("Damaging PLayer Index: " + entityIndex + " Local index: " + LocalPlayer.PlayerIndex + " Dir: " + dir + " Specific Owner: " + specificOwner);

            byte[] data = new byte[32];


            using (MemoryStream stream = new MemoryStream(data))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // If specific owner is byte.max the damage is sent as our own
                    if(specificOwner == byte.MaxValue)
                    {
                        writer.Write(LocalPlayer.PlayerIndex); // By sender
                    }
                    else
                    {
                        writer.Write(specificOwner);
                    }

                    writer.Write(entityIndex);
                    writer.Write(newHealth);
                    writer.Write(dir.x);
                    writer.Write(dir.y);
                    writer.Write(dir.z);
                    writer.Write(forcePoint.x);
                    writer.Write(forcePoint.y);
                    writer.Write(forcePoint.z);

                    writer.Write(rigIndex);
                    writer.Write(forceMode);
                }
            }

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.DamageEntity } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }

        private void PingPhotonServer()
        {
            int id = UnityEngine.Random.Range(int.MinValue, int.MaxValue);

            PingHandler.AddPingMessage(id);

            byte[] data = BitConverter.GetBytes(id);

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.Ping, raiseData, true);
        }

        /// <summary>
        /// Picks a random id, registers it with PingHandler and sends it as four BitConverter
        /// bytes. HandlePingRecieved reads the same bytes back.
        /// </summary>
        private void PingUnityServer()
        {
            int id = UnityEngine.Random.Range(int.MinValue, int.MaxValue);

            PingHandler.AddPingMessage(id);

            byte[] data = BitConverter.GetBytes(id);

            var raiseData = new Dictionary<byte, object>() { { EventDataKey, data }, { EventCodeKey, (byte)EventNetworkCode.PingMessage } };

            m_Client.loadBalancingPeer.OpCustom((byte)OperationCode.RaiseEvent, raiseData, true);
        }


        /// <summary>
        /// Only valid in Brawl. In any other mode it logs and does nothing.
        /// </summary>
        public void BrawlEnded(byte indexOfWinner, float waitTime)
        {
            if(CurrentGameMode != GameMode.Brawl)
            {
                Debug.LogError("Trying to end brawl but the current game mode does not match?");
                return;
            }

            StartCoroutine(BrawlEndCoroutine(indexOfWinner, waitTime));
        }
        /// <summary>
        /// Captures the winners, waits the given real time, then destroys the local body and each
        /// alive body, yielding a frame per body. It hides the HUD, shows the scoreboard and podium
        /// for 5 s, moves the camera to the podium, waits another 5 s and loads the menu. A time of
        /// 3 adds up to about 13 s of real time plus those frames.
        /// </summary>
        private IEnumerator BrawlEndCoroutine(byte indexOfWinner, float time)
        {
            List<TABGPlayerClient> winnersInTeam = GetPlayersInTeam(indexOfWinner).PlayersInTeam;

            string txt = "Winners\n";
            for(int i = 0; i < winnersInTeam.Count; i++)
            {
                txt += winnersInTeam[i].PlayerName + "\n";
            }

            yield return new WaitForSecondsRealtime(time);

            if (LocalPlayer.PlayerObject != null)
            {
                Destroy(LocalPlayer.PlayerObject);
            }
            int players = m_AlivePlayers.Count;
            for (int i = 0; i < players; i++)
            {
                GameObject player = m_AlivePlayers[i].PlayerObject;
                if (player != null)
                {
                    Destroy(player);
                    yield return 0; // Per player
                }
            }

            ClientGameHandler.UIHandler.HideHUD();

            BattleCameraTAG battleCamera = FindObjectOfType<BattleCameraTAG>();
            battleCamera.Init();

            float scoreBoardTime = 5;
            m_ShowScoreBoardForSecondsAction(scoreBoardTime); // all on screen
            SpawnScoresPodium(winnersInTeam);

            yield return new WaitForSecondsRealtime(scoreBoardTime);

            battleCamera.GoToPodium();

            yield return new WaitForSecondsRealtime(scoreBoardTime);

            ReloadScene.LoadMenuSceneNow();
        }

        /// <summary>
        /// Relays connection trouble and its recovery to the game handler.
        /// </summary>
        public void OnConnectionProblem()
        {
            m_GameHandler.ConnectionProblem();
        }

        public void OnConnectionProblemSolved()
        {
            m_GameHandler.ConnectionProblemSolved();
        }

        /// <summary>
        /// Halts the local network handler before spawning the plane.
        /// </summary>
        public void StartFlying(Vector3 start, Vector3 end)
        {
            KillLocalPlayerNetwork();
            SpawnPlane(start, end);
        }

        /// <summary>
        /// Opens only doors whose parent BrawlSpawnHouseTag has the local group as its TeamID.
        /// </summary>
        public void OpenDoors()
        {
            MapDoorTAG[] doors = FindObjectsOfType<MapDoorTAG>();
            for (int i = 0, n = doors.Length; i < n; i++)
            {
                MapDoorTAG door = doors[i];
                BrawlSpawnHouseTag parentTag = door.GetComponentInParent<BrawlSpawnHouseTag>();
                if(parentTag.TeamID == LocalPlayer.GroupIndex)
                {
                    door.OpenDoor();
                }
            }
        }

        private void SpawnScoresPodium(List<TABGPlayerClient> players)
        {

            ScorePodiumHandler scoreHandler =  FindObjectOfType<ScorePodiumHandler>();
            scoreHandler.Populate(players);
        }

        private void KillLocalPlayerNetwork()
        {
            LocalPlayer.NetworkPlayerHandler.HaltNetwork();
        }

        /// <summary>
        /// The plane gets ClientRequestPlaneDrop as its callback for the local jump.
        /// </summary>
        private void SpawnPlane(Vector3 start, Vector3 end)
        {
            m_SpawnedPlane = Instantiate(m_Plane).GetComponent<Dropper>();
            m_SpawnedPlane.ClientInit(start, end, ClientRequestPlaneDrop);
        }

        private void GivePlacement(byte placement, byte indexOfWinner = byte.MaxValue)
        {
            ShowPlacement(placement, indexOfWinner);
        }

        /// <summary>
        /// The winning group gets placement 1 and loses its NetworkPlayer component. Everyone else
        /// gets placement 2, and in Brawl any lockout screen is removed first.
        /// </summary>
        public void EndGame(byte indexOfWinner)
        {
            GameEnded = true;

            if (indexOfWinner == LocalPlayer.GroupIndex)
            {
                Debug.Log("Local Player won!");
                GivePlacement(1, indexOfWinner);
                if (LocalPlayer.NetworkPlayerHandler != null)
                {
                    Destroy(LocalPlayer.NetworkPlayerHandler);
                }

            }
            else
            {
                if(CurrentGameMode == GameMode.Brawl)
                {
                    if(UILockedOutScreen.IS_ACTIVE)
                    {
                        UILockedOutScreen ui = FindObjectOfType<UILockedOutScreen>();
                        if(ui)
                        {
                            Destroy(ui.gameObject);
                        }
                        UILockedOutScreen.IS_ACTIVE = false;
                    }

                }

                GivePlacement(2, indexOfWinner);
            }
        }

        /// <summary>
        /// Leaves the room, then disconnects the client.
        /// </summary>
        private void LeaveRoom()
        {
            bool result = m_Client.OpLeaveRoom();
            m_Client.Disconnect();
            Debug.Log("Leaving Room: Result " + result);
        }

        public void ShowDownEvent(string v)
        {
            m_OnKillAction(v, -1); // -1 = down event
        }

        /// <summary>
        /// Fires the placement callback and marks the leave as self-initiated, so LateUpdate does
        /// not report the disconnect. It then leaves the room two real seconds later.
        /// </summary>
        private void ShowPlacement(byte placement, byte indexOfWinner = byte.MaxValue)
        {
            if(m_OnShowPlacementAction != null)
            {
                m_OnShowPlacementAction(placement, indexOfWinner);
            }
            DidSelfLeave = true; // So Error wont show!

            StartCoroutine(WaitThen(2f, LeaveRoom));
        }

        /// <summary>
        /// Leaves immediately and loads the menu scene in the same call.
        /// </summary>
        public void Disconnect(bool selfDisconnect = false)
        {
            DidSelfLeave = selfDisconnect;
            LeaveRoom();
            ReloadScene.LoadMenuSceneNow();
        }

        // For killfeed mainly!...
        public TABGPlayerClient[] GetTeamMates(bool includeLocalPlayer, bool hard = false)
        {
            
            // Team mates come from the spectated player's group while spectating, otherwise from
            // the local group, including dead members. With includeLocalPlayer false that player
            // is always removed. With true it is kept unless hard is false and it is alone; for
            // example, a solo player with includeLocalPlayer true and hard false gets an empty
            // array.
            TABGPlayerClient interactionPlayer;
            byte groupIndex;
            if (IsSpectating)
            {
                interactionPlayer = m_SpectatingPlayer;
                groupIndex = m_SpectatingPlayer.GroupIndex;
            }
            else
            {
                groupIndex = LocalPlayer.GroupIndex;
                interactionPlayer = LocalPlayer;
            }

            List<TABGPlayerClient> teammatesSameIndex = FindGroup(groupIndex, true);
            
            if (!includeLocalPlayer)
            {
                if(teammatesSameIndex.Contains(interactionPlayer))
                {
                    teammatesSameIndex.Remove(interactionPlayer);
                }
            }
            else
            {
                // hard != remove if solo... 
                if (!hard && teammatesSameIndex.Contains(interactionPlayer) && teammatesSameIndex.Count <= 1)
                {
                    teammatesSameIndex.Remove(interactionPlayer);
                }
            }
            return teammatesSameIndex.ToArray();
        }

        // Reads an element count and makes sure the remaining packet can hold that many elements
        private static int ReadCount(BinaryReader reader, int elementSize)
        {
            // For example, with 40 bytes left and an elementSize of 4, counts 0 to 10 are allowed.
            // A count of 11 or -1 throws EndOfStreamException before any array is made.
            int count = reader.ReadInt32();
            Stream stream = reader.BaseStream;
            if (count < 0 || count > (stream.Length - stream.Position) / elementSize)
            {
                throw new EndOfStreamException("Invalid element count: " + count);
            }
            return count;
        }

        /// <summary>
        /// Returns the first tracked pickup with the network id, or null.
        /// </summary>
        private NetworkGun FindWeapon(int index)
        {
            return m_Weapons.Find(w => w.GunIndex == index);
        }

        /// <summary>
        /// Searches the alive list only; dead players need FindDeadPlayer.
        /// </summary>
        private TABGPlayerClient FindPlayer(byte index)
        {
            return m_AlivePlayers.Find(p => p.PlayerIndex == index);
        }

        private TABGPlayerClient FindDeadPlayer(byte index)
        {
            return m_DeadPlayers.Find(p => p.PlayerIndex == index);
        }

        /// <summary>
        /// Returns alive members first, then dead ones when includeDead is set. The list is always
        /// new, so the caller may change it.
        /// </summary>
        private List<TABGPlayerClient> FindGroup(byte groupIndex, bool includeDead)
        {
            List<TABGPlayerClient> playersInGroupAlive = m_AlivePlayers.FindAll((p) => p.GroupIndex == groupIndex);
            if(includeDead)
            {
                List<TABGPlayerClient> playersInGroupDead = m_DeadPlayers.FindAll((p) => p.GroupIndex == groupIndex);
                playersInGroupAlive.AddRange(playersInGroupDead);
            }

            return playersInGroupAlive;
        }

        /// <summary>
        /// The client is static, so it may be null if no handler's Awake has run. Otherwise the
        /// peer is disconnected and its thread stopped, and OnDestroy does the same.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (m_Client == null)
            {
                return;
            }

            m_Client.loadBalancingPeer.Disconnect();
            m_Client.loadBalancingPeer.StopThread();
        }

        private void OnDestroy()
        {
            if (m_Client == null)
            {
                return;
            }
            m_Client.loadBalancingPeer.Disconnect();
            m_Client.loadBalancingPeer.StopThread();
        }
    }
}
