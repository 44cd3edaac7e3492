/*
 * Runs the matchmaking menu: it picks a region server, connects a Photon load-balancing client to
 * it, keeps a Steam group lobby in step, and loads a game scene once the server accepts the
 * player. The region comes from saved preferences or from pinging every region address and taking
 * the fastest, and each region change builds a fresh client whose lobby-connected callback creates
 * or refreshes the Steam lobby. StartGame searches for a room; RequestInit sends the player's
 * name, ids, gear and Steam auth ticket, and HandlePlayerRoomInit reads the server's answer to
 * load a scene or, on rejection or timeout, blacklist the room and retry up to a limit. The
 * client, lobby, ticket, matchmaking settings, mode exclusions and blacklist are static, so a
 * reloaded menu reuses them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Landfall.Network
{
    public class PhotonServerConnector : MonoBehaviour
    {
        /// <summary>
        /// Casting the enum to int assumes Region values run 0, 1, 2… in the same order as the
        /// address table.
        /// </summary>
        public static string GetRegionIP(Region region)
        {
            return GetRegionIP((int) region);
        }

        public static string GetRegionIP(int regionIndex)
        {
            return _regionIPs[regionIndex];
        }

        /// <summary>
        /// Matches the name exactly against Region's names in declaration order and returns the
        /// address at that same position, so the table must list addresses in enum order; an
        /// unknown name gives an empty string.
        /// </summary>
        public static string GetRegionIP(string region)
        {
            var regions = Enum.GetNames(typeof(Region));
            for (var i = 0; i < regions.Length; i++)
            {
                var r = regions[i];
                if (r == region)
                {
                    return _regionIPs[i];
                }
            }

            return string.Empty;
        }

        //==========================================================
        private static string[] _regionIPs = new string[]
        {
            "203.0.113.1",
            "203.0.113.1",
            "203.0.113.2",
            "203.0.113.3",
            "203.0.113.4",
            "203.0.113.5",
        };

        /// <summary>
        /// Set true in every Awake and false only by GoOffline, so it reflects whether the last
        /// menu visit ended in offline play.
        /// </summary>
        public static bool IsNetworkMatch { get; private set; }
        public static string PlayerGearData { get; private set; }
        public static string PlayerName { get; private set; }

        public static byte PlayerIndex { get; private set; }
        public static byte GroupIndex { get; private set; }
        public static PhotonLoadBalancingClient Client { get; private set; }

        /// <summary>
        /// Resolved on each read, so TryConnect always targets whatever region m_currentRegion
        /// holds at that moment.
        /// </summary>
        private string CurrentIP
        {
            get { return GetRegionIP(m_currentRegion); }
        }

        public Region CurrentRegion
        {
            get { return m_currentRegion; }
        }
        
        public MatchMode CurrentMatchMode => m_MatchmakingSettings.MatchMode;

        /// <summary>
        /// Static so the Steam group survives scene reloads; Awake hands the existing lobby the new
        /// connector instead of creating another.
        /// </summary>
        private static ClientSteamLobby m_SteamLobby;

        private const int NUMBER_OF_MAX_ATTEMPTS = 10;
        private const int TIMEOUT_AFTER_SECONDS = 10;

        private Steamworks.Callback<GetAuthSessionTicketResponse_t> m_TicketResponseCallback;

        /// <summary>
        /// Tickets requested from Steam but not yet confirmed, keyed by ticket handle;
        /// OnTicketResponse moves the confirmed one into m_SteamTicket and empties this.
        /// </summary>
        private static Dictionary<uint, byte[]> m_RequestedSteamTickets = new Dictionary<uint, byte[]>();
        /// <summary>
        /// The confirmed ticket (handle and bytes), reused for every later request once m_HasTicket
        /// is true.
        /// </summary>
        private static KeyValuePair<uint, byte[]> m_SteamTicket = new KeyValuePair<uint, byte[]>();
        private static bool m_HasTicket = false;

        public static MenuError MenuError { get; set; }

        private Coroutine m_TimeOutHook;
        /// <summary>
        /// Only the most recent RequestSteamTicket caller is remembered, and it is invoked when
        /// Steam confirms the ticket.
        /// </summary>
        private Action<string> m_OnConnectAction;


        [SerializeField]
        private Button m_ConnectButton;
        [SerializeField]
        private Button m_ConnectEuropeButton;
        [SerializeField]
        private Button m_ConnectLocalButton;

        [SerializeField]
        private Button m_StartButton;
        [SerializeField]
        private Button m_LeaveGroupButton;

        [SerializeField]
        private TMP_Dropdown m_RegionDropdown;
        [SerializeField]
        private TMP_Dropdown m_MatchModeDropdown;
        /// <summary>
        /// When true, the next RegionSwitch call is swallowed and the flag cleared, so a
        /// programmatic dropdown change does not trigger a reconnect.
        /// </summary>
        private bool m_DontRegionCallback = false;

        [SerializeField]
        private InputField m_IPAddressField;
        [SerializeField]
        private TextMeshProUGUI m_PlayersInLobbyText;
        [SerializeField]
        private TextMeshProUGUI m_NumberOfPlayersOnRegionText;

        [SerializeField]
        private CharacterGearHandler m_LocalPlayerGear;

        [SerializeField]
        private GameObject m_GameModeSelectorObject;
        private Button m_BattleRoyaleGameModeButton;
        private Button m_BrawlGameModeButton;

        private PlayerVisibility m_VisiblePlayers;

        private static MatchmakingSettings m_MatchmakingSettings;

        private bool m_Inited;
        private bool m_WaitingForGame;

        private int m_NumberOfConnectionAttempts;

        /// <summary>
        /// Static, so modes removed because of squad size stay removed across menu reloads until
        /// ValidateMatchMode puts them back.
        /// </summary>
        private static List<MatchMode> m_ExcludedMatchModes = new List<MatchMode>();
        
        /// <summary>
        /// Room names that failed to accept this player; appended on each retry and passed to every
        /// room search so they are skipped.
        /// </summary>
        private static List<string> m_MapBlackList = new List<string>();

        private static Thread networkThread;
        
        #region RegionPingStuff

        private Region m_currentRegion;

        /// <summary>
        /// One latency per region address, filled by PingRoutine callbacks; m_numPingsDone counts
        /// finished pings so the last one picks the winner.
        /// </summary>
        private int[] m_regionPings;
        private int m_numPingsDone;
        private bool m_refreshing;
        /// <summary>
        /// The flag is set only if the value will actually change, because the dropdown raises
        /// onValueChanged only on a change; otherwise the flag would stay set and eat the user's
        /// next choice.
        /// </summary>
        public void SetRegion(string region)
        {
            var regionEnum = (Region) Enum.Parse(typeof(Region), region);
            m_DontRegionCallback = m_RegionDropdown.value != (int) regionEnum;
            m_RegionDropdown.value = (int) regionEnum;
        }

        /// <summary>
        /// Ignored while a previous refresh is still pinging; m_refreshing is cleared by the last
        /// ping to finish.
        /// </summary>
        public void RefreshRegionIP()
        {
            if (m_refreshing)
            {
                return;
            }
            m_refreshing = true;
            m_regionPings=new int[_regionIPs.Length];
            m_numPingsDone = 0;
            for (var i = 0; i < _regionIPs.Length; i++)
            {
                var pinger = _regionIPs[i];
                // A per-iteration copy, so each callback writes its own slot instead of the loop's
                // final index.
                var index = i; //Closure fix
                StartCoroutine(PingRoutine(pinger, (time) =>
                                                   {
                                                       m_regionPings[index] = time;
                                                   }));
            }
        }

        /// <summary>
        /// Waits up to ten unscaled seconds, so a paused timescale does not stall it; an unfinished
        /// ping counts as int.MaxValue.
        /// </summary>
        private IEnumerator PingRoutine(string address, Action<int> a)
        {
            var pingSender = new Ping(address);
            var timeOut = 10.0f;
            var time = Time.unscaledTime;
            while(Time.unscaledTime - time < timeOut && !pingSender.isDone)
            {
                yield return null;
            }

            var pingLatency = pingSender.isDone ? pingSender.time : int.MaxValue;
            a(pingLatency);
            pingSender.DestroyPing();
            m_numPingsDone++;
            // Only the last ping to finish picks a region; with pings {80, 40, 40} the strict
            // less-than keeps index 1, and if all timed out index 0 stays.
            if (m_numPingsDone >= m_regionPings.Length)
            {
                var i = 0;
                var lastBest = int.MaxValue;
                for (var index = 0; index < m_regionPings.Length; index++)
                {
                    var ping = m_regionPings[index];
                    if (ping < lastBest)
                    {
                        i = index;
                        lastBest = ping;
                    }
                }

                m_refreshing = false;
                // Setting the value raises onValueChanged when it differs, so once LoadSavedRegion
                // has added RegionSwitch, this reconnects to the fastest region.
                m_RegionDropdown.value = i;
            }
        }

        #endregion

        public void SetMatchMode(string matchMode)
        {
            var mode = (MatchMode) Enum.Parse(typeof(MatchMode), matchMode);
            SetMatchMode(mode);
        }

        /// <summary>
        /// Selects the option whose text equals the mode name, falling back to the first option
        /// when the mode is excluded; the value change runs MatchModeSwitch, which saves the
        /// choice.
        /// </summary>
        private void SetMatchMode(MatchMode m)
        {
            var value = 0;
            var options = m_MatchModeDropdown.options;
            for (var i = 0; i < options.Count; i++)
            {
                var opt = options[i];
                if (opt.text == m.ToString())
                {
                    value = i;
                    break;
                }
            }

            m_MatchModeDropdown.value = value;
        }

        private void ExcludeMatchModeFromDropDown(MatchMode mode)
        {
            if (!m_ExcludedMatchModes.Contains(mode))
                m_ExcludedMatchModes.Add(mode);

            RefreshMatchModeDropdown();
        }

        private void IncludeMatchModeFromDropDown(MatchMode mode)
        {
            if (m_ExcludedMatchModes.Contains(mode))
            {
                m_ExcludedMatchModes.Remove(mode);
            }

            RefreshMatchModeDropdown();
        }

        /// <summary>
        /// Rebuilds the options from every MatchMode value not in m_ExcludedMatchModes, keeping
        /// enum order.
        /// </summary>
        private void RefreshMatchModeDropdown()
        {
            var matchModes = (MatchMode[])Enum.GetValues(typeof(MatchMode));
            var newDropDownOptions = new List<string>();

            foreach (var m in matchModes)
            {
                if (m_ExcludedMatchModes.Contains(m))
                {
                    continue;
                }

                newDropDownOptions.Add(m.ToString());
            }

            m_MatchModeDropdown.ClearOptions();
            m_MatchModeDropdown.AddOptions(newDropDownOptions);

            // If the selected mode was just excluded, the first remaining option becomes the mode
            // and is saved to preferences.
            if (!newDropDownOptions.Contains(m_MatchmakingSettings.MatchMode.ToString()))
            {
                //This match mode is no longer there, so choose the first option
                m_MatchmakingSettings.MatchMode = (MatchMode) Enum.Parse(typeof(MatchMode),
                                                         m_MatchModeDropdown.options[0].text);
                m_MatchModeDropdown.value = 0;
                
                Debug.Log("Previuous matchmode is no longer active: Switching to: " + m_MatchmakingSettings.MatchMode);
                
                PlayerPrefs.SetString(TABGKeys.MATCHMODE_KEY,
                                      m_MatchmakingSettings.MatchMode.ToString());
                PlayerPrefs.Save();
            }

            // The popup template is resized to one content row's height per option, e.g. three
            // options with a 20-unit row give 60.
            var dropdown = m_MatchModeDropdown.template.sizeDelta;
            dropdown.y = m_MatchModeDropdown.template.FindChildRecursive("Content").
                                       GetComponent<RectTransform>().sizeDelta.y * newDropDownOptions.Count;
            m_MatchModeDropdown.template.sizeDelta = dropdown;
        }

        public void SetRegionDropdownActive(bool active)
        {
            m_RegionDropdown.interactable = active;
        }
        
        public void SetMatchModeDropdownActive(bool active)
        {
            m_MatchModeDropdown.interactable = active;
        }

        /// <summary>
        /// Matchmaking settings are static, so they are reset here on every menu load before saved
        /// preferences are applied in InitReferences.
        /// </summary>
        private void Awake()
        {
            IsNetworkMatch = true;
            m_MatchmakingSettings.FillUpSquad = true;
            m_MatchmakingSettings.MatchMode = MatchMode.SOLO;
            
            m_MatchmakingSettings.GameMode = GameMode.BattleRoyale;
            
            m_currentRegion = (Region)Enum.GetValues(typeof(Region)).GetValue(0);
            
            InitReferences();
            // Must follow InitReferences, which looks up the game mode buttons these listeners
            // attach to.
            InitListeners();

            // A lobby kept from an earlier menu visit is re-bound to this connector, and the leave
            // button shows only when others are in the group.
            if (m_SteamLobby != null)
            {
                m_SteamLobby.IsActive = true;
                m_SteamLobby.AssignNewServerHandler(this);

                m_LeaveGroupButton.gameObject.SetActive(m_SteamLobby.NumberOfMembers > 1);
            }

            // Shows a disconnect message left by a previous session, then clears it so it shows
            // once.
            ShowMenuError();


            AntiCheatClient.Initialize();
        }

        /// <summary>
        /// "Player" stays as the name when Steam is not initialized; in that case a message box is
        /// queued that quits the app.
        /// </summary>
        private void Start()
        {
            PlayerName = "Player";
            CheckForSteam();
            
            // Either way the player starts not ready and the lobby is opened; a new lobby is
            // created only on the first visit.
            if (m_SteamLobby == null)
            {
                m_SteamLobby = new ClientSteamLobby(this);
                
                m_LeaveGroupButton.gameObject.SetActive(false);
                m_SteamLobby.ReadyUp(false);
                m_SteamLobby.OpenLobby();
            }
            else
            {
                m_SteamLobby.ReadyUp(false);
                m_SteamLobby.OpenLobby();
            }
        }

        private void CheckForSteam()
        {
            var init = SteamManager.Initialized;
            if (!init)
            {
                SteamNotInit();
            }
            else
            {
                PlayerName = SteamFriends.GetPersonaName();
            }
        }

        private void CheckForVAC()
        {
            var banned = SteamApps.BIsVACBanned();
            if (banned)
            {
                GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(ErrorMessages.VAC_BANNED, Application.Quit);
            }
        }

        public string GetSteamID()
        {
            var sid = SteamUser.GetSteamID();
            var id = sid.ToString();

            return id;
        }

        /// <summary>
        /// Returns the cached ticket as lowercase hex, or an empty string before OnTicketResponse
        /// has stored one.
        /// </summary>
        private string GetTicket()
        {
            if (!m_HasTicket)
            {
                //This should never happen
                return string.Empty;
            }

            var hex = ByteArrayToString(m_SteamTicket.Value);
            return hex;
        }

        public void CancelTicket(uint ticketHandle)
        {
            
        }

        /// <summary>
        /// A cached ticket is passed to the callback at once with handle 0; otherwise a new ticket
        /// is requested and the callback waits for OnTicketResponse.
        /// </summary>
        public void RequestSteamTicket(Action<string> connectAction, out uint t)
        {
            Debug.Log("Requesting steam ticket: " + Time.frameCount);
            if (m_HasTicket)
            {
                var ticket = GetTicket();
                connectAction(ticket);
                t = 0;
                return;
            }

            const int ticketSize = 1024;
            uint pcbTicket;
            var ticketData = new byte[ticketSize];
            var ticketHandle = SteamUser.GetAuthSessionTicket(ticketData, ticketSize, out pcbTicket);
            // Steam fills at most 1024 bytes and reports the real length in pcbTicket; the buffer
            // is cut to that length before it is stored.
            Array.Resize(ref ticketData, (int) pcbTicket);
            
            var ticketID = ticketHandle.m_HAuthTicket;
            
            m_RequestedSteamTickets.Add(ticketID, ticketData);
            
            m_OnConnectAction = connectAction;

            t = ticketID;
        }
        
        private void SteamNotInit()
        {
            GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(ErrorMessages.STEAM_UNINITIALIZED, Application.Quit);
        }

        /// <summary>
        /// Registers the Steam ticket callback, builds both dropdowns, applies saved region and
        /// mode, then connects to the chosen region by calling RegionSwitch directly.
        /// </summary>
        private void InitReferences()
        {
            m_TicketResponseCallback =
                Steamworks.Callback<GetAuthSessionTicketResponse_t>.Create(OnTicketResponse);
            
            m_VisiblePlayers = FindObjectOfType<PlayerVisibility>();
            
            m_BattleRoyaleGameModeButton = m_GameModeSelectorObject.transform.Find(GameMode.BattleRoyale.ToString()).GetComponent<Button>();
            m_BrawlGameModeButton  = m_GameModeSelectorObject.transform.Find(GameMode.Brawl.ToString()).GetComponent<Button>();

            InitRegionDropdown();
            InitMatchmodeDropDown();

            LoadSavedRegion();
            LoadSavedMatchMode();
            
            //Just in case the user logged off in the middle of searching
            ValidateMatchMode();
            
            RegionSwitch(m_RegionDropdown.value);
        }

        /// <summary>
        /// Options come from Region names in enum order, so dropdown index equals the Region value
        /// RegionSwitch casts back; with a single region the dropdown is hidden.
        /// </summary>
        private void InitRegionDropdown()
        {
            var regions = Enum.GetNames(typeof(Region));

            m_RegionDropdown.ClearOptions();
            m_RegionDropdown.AddOptions(new List<string>(regions));
            var dropdown = m_RegionDropdown.template.sizeDelta;
            dropdown.y = m_RegionDropdown.template.
                                          FindChildRecursive("Content").GetComponent<RectTransform>().sizeDelta.y * regions.Length;
            m_RegionDropdown.template.sizeDelta = dropdown;
            if (regions.Length == 1)
            {
                m_RegionDropdown.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The change listener is added before RefreshMatchModeDropdown so later value changes save
        /// the mode.
        /// </summary>
        private void InitMatchmodeDropDown()
        {
            var matchModes = Enum.GetNames(typeof(MatchMode));
            m_MatchModeDropdown.ClearOptions();
            m_MatchModeDropdown.AddOptions(new List<string>(matchModes));

            m_MatchModeDropdown.onValueChanged.AddListener(MatchModeSwitch);
            
            var dropdown = m_MatchModeDropdown.template.sizeDelta;
            dropdown.y = m_MatchModeDropdown.template.FindChildRecursive("Content").
                                                 GetComponent<RectTransform>().sizeDelta.y * matchModes.Length;
            m_MatchModeDropdown.template.sizeDelta = dropdown;

            RefreshMatchModeDropdown();
        }

        private void ShowMenuError()
        {
            if (MenuError == MenuError.Disconnect)
            {
                GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(ErrorMessages.DISCONNECTED_BY_SERVER, null);
            }

            MenuError = MenuError.None;
        }

        /// <summary>
        /// Sets the dropdown by the name's position in MatchMode; an unknown saved name leaves the
        /// current mode untouched.
        /// </summary>
        public void LoadSavedMatchMode()
        {
            var matchModes = Enum.GetNames(typeof(MatchMode));

            if (PlayerPrefs.HasKey(TABGKeys.MATCHMODE_KEY))
            {
                var matchMode = PlayerPrefs.GetString(TABGKeys.MATCHMODE_KEY);
                Debug.Log("Has saved matchmode: " + matchMode);
                for (int i = 0; i < matchModes.Length; i++)
                {
                    if (matchModes[i] == matchMode)
                    {
                        m_MatchmakingSettings.MatchMode = (MatchMode) i;
                        m_MatchModeDropdown.value = i;
                        m_MatchModeDropdown.RefreshShownValue();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// On first launch the saved-region flag is absent, so regions are pinged and the fastest
        /// is chosen later.
        /// </summary>
        public void LoadSavedRegion()
        {
            //If we do not have a saved region, run the pinging routine to choose the best server
            if (!PlayerPrefs.HasKey(TABGKeys.AUTO_REGION_KEY))
            {
                RefreshRegionIP();
                PlayerPrefs.SetInt(TABGKeys.AUTO_REGION_KEY, 1);
                PlayerPrefs.Save();
                // Added after the ping coroutines start but before any finishes, so the fastest
                // region's dropdown change runs RegionSwitch.
                m_RegionDropdown.onValueChanged.AddListener(RegionSwitch);
                return;
            }
            
            var regions = Enum.GetNames(typeof(Region));
            var index = m_RegionDropdown.value;
            if (PlayerPrefs.HasKey(TABGKeys.REGION_KEY))
            {
                var region = PlayerPrefs.GetString(TABGKeys.REGION_KEY);
                for (int i = 0; i < regions.Length; i++)
                {
                    if (regions[i] == region)
                    {
                        // Set before the listener is attached, so restoring the saved region does
                        // not start a connection here; InitReferences connects afterwards.
                        m_RegionDropdown.value = i;
                        index = i;
                        break;
                    }
                }
            }
            m_RegionDropdown.onValueChanged.AddListener(RegionSwitch);
            
            
        }


        private void InitListeners()
        {
            m_ConnectButton.onClick.AddListener(() =>
            {
                TryConnect();
            });
            
            m_ConnectEuropeButton.onClick.AddListener(() =>
            {
                m_IPAddressField.text = "192.168.1.6";
                TryConnect();
            });
            
            m_ConnectLocalButton.onClick.AddListener(() =>
            {
                m_IPAddressField.text = "192.168.1.6";
                TryConnect();
            });
            
            // Both mode buttons store the chosen mode, mark the player ready in the Steam lobby,
            // close the selector and show the ready image.
            m_BattleRoyaleGameModeButton.onClick.AddListener(() =>
            {
                Debug.Log("Clicked BattleRoyale Game Mode!");
                m_MatchmakingSettings.GameMode = GameMode.BattleRoyale;
                m_SteamLobby.ReadyUp(true);
                CloseGameModeSelectorScreen();
                ToggleReadyImage();
            });
            
            m_BrawlGameModeButton.onClick.AddListener(() =>
            {
                Debug.Log("Clicked Brawl Game Mode!");
                m_MatchmakingSettings.GameMode = GameMode.Brawl;
                m_SteamLobby.ReadyUp(true);
                CloseGameModeSelectorScreen();
                ToggleReadyImage();
            });

            m_StartButton.onClick.AddListener(ReadyUp);

            m_LeaveGroupButton.onClick.AddListener(LeaveGroup);

            m_LocalPlayerGear.AddOnAttachedGearAction(OnAddedGear);
        }


        /// <summary>
        /// Static so it can be called without a menu instance; it releases the shared lobby, and
        /// the next Start creates a new one.
        /// </summary>
        public static void GoOffline()
        {
            if (m_SteamLobby != null)
            {
                m_SteamLobby.GoOffline();
                m_SteamLobby = null;
            }

            IsNetworkMatch = false;
        }

        /// <summary>
        /// Reads the mode back from the option text, since dropdown indices shift when modes are
        /// excluded, then tells the lobby and saves the choice.
        /// </summary>
        private void MatchModeSwitch(int newMatchMode)
        {
            var str = m_MatchModeDropdown.options[newMatchMode].text;
            m_MatchmakingSettings.MatchMode = (MatchMode) Enum.Parse(typeof(MatchMode), str);

            Debug.Log("Changing matchmode to: " + m_MatchmakingSettings.MatchMode);

            if (m_SteamLobby != null)
            {
                m_SteamLobby.UpdateMatchMode();
            }

            PlayerPrefs.SetString(TABGKeys.MATCHMODE_KEY, m_MatchmakingSettings.MatchMode.ToString());
            PlayerPrefs.Save();
        }
        
        /// <summary>
        /// Each accepted change resets the status text, reconnects to the new region's address and
        /// saves the region name for the next launch.
        /// </summary>
        private void RegionSwitch(int newRegion)
        {
            if (m_DontRegionCallback)
            {
                m_DontRegionCallback = false;
                return;
            }
            
            ResetPlayersOnline();

            m_currentRegion = (Region)newRegion;
            
            var newIP = GetRegionIP(newRegion);
            Debug.Log("Changing IP To: " + newIP);
            
            TryConnect();
            
            PlayerPrefs.SetString(TABGKeys.REGION_KEY, m_RegionDropdown.options[newRegion].text);
            PlayerPrefs.Save();

            if (m_SteamLobby != null)
            {
                m_SteamLobby.UpdateRegion();
            }
        }

        private void Update()
        {
            if (Client != null)
            {
                Client.Run(); //Talking to server is done 1 time per frame
            }
        }

        public void TryConnect(string region, Action callback = null)
        {
            m_currentRegion = (Region) Enum.Parse(typeof(Region), region);
            TryConnect(callback);
        }

        private void TryConnect()
        {
            TryConnect((Action) null);
        }

        private void ResetPlayersOnline()
        {
            m_NumberOfPlayersOnRegionText.text = "CONNECTING TO REGION";
        }

        public void ConnectedToRegion()
        {
            m_NumberOfPlayersOnRegionText.text = "CONNECTED TO REGION";
        }

        public void UpdatePlayersOnline(int players)
        {
            m_NumberOfPlayersOnRegionText.text = $"{players} PLAYERS LOOKING FOR GAMES";
        }

        /// <summary>
        /// Any existing client is disconnected and its thread stopped before a new one is built, so
        /// only one connection is live.
        /// </summary>
        private void TryConnect(Action callback)
        {
            var conIP = CurrentIP;

            Debug.Log("Making a connection attempt!");

            if (Client != null)
            {
                //Assure it is closed if the user changes connection while starting a game
                Client.loadBalancingPeer.Disconnect();
                Client.loadBalancingPeer.StopThread();
            }


            Client = new PhotonLoadBalancingClient(this, conIP);

            // The callback is registered after ShowGameLobby, so the Steam lobby is set up before
            // the caller's code runs.
            Client.AddOnConnectedToLobbyAction(ShowGameLobby);
            Client.AddOnConnectectionToLobbyFailed(OnConnectionFailed);

            if (callback != null) Client.AddOnConnectedToLobbyAction(callback);
            
            Client.StartClient();

            // In the editor the disconnect timeout is raised to 60000, allowing long pauses
            // without losing the connection.
            if (Application.isEditor)
            {
                Client.loadBalancingPeer.DisconnectTimeout = 60000;
            }

            Debug.Log("Trying to connect...");
        }

        /// <summary>
        /// Runs once per connector: m_Inited blocks repeats, and without a current room nothing is
        /// sent.
        /// </summary>
        public void RequestInit()
        {
            if (m_Inited)
            {
                Debug.LogError("Already inited!");
                return;
            }

            //Photon leaves the room for us...
            if (Client.CurrentRoom == null)
            {
                return;
            }

            // If no accepting reply arrives within ten seconds, TimeOut blacklists the room and
            // retries.
            StartTimeOutHook(TIMEOUT_AFTER_SECONDS, (TimeOut));

            HideLobbyUI();

            var o = GetTicket();

            // Member count is clamped to a byte, e.g. 0 becomes 1 and 300 becomes 255; without
            // Steam the player counts as master.
            var members = (byte) Mathf.Clamp(m_SteamLobby.NumberOfMembers, 1, 255);

            var isMaster = (SteamManager.Initialized ? m_SteamLobby.IsMaster : true);
            var lobbyID = m_SteamLobby.CurrentLobby.m_SteamID;
            OnAddedGear();

            var gear = m_LocalPlayerGear.GetAllGearIndices();

            Debug.Log("Requesting Init! " + Client.UserId);

            // The buffer holds, in order: name, user id, lobby id, master flag, member count, gear
            // count, each gear index and the hex ticket; strings carry BinaryWriter length
            // prefixes.
            var customData = new byte[2 * (PlayerName.Length +
                                           Client.UserId.Length +
                                           o.Length) + //Player name and p.s.id size + 4 bytes for the string len
                                           (4 + (gear.Length * 4)) + 
                                           1 + 8]; //Size of gear indices + 4bytes for array len
                                           //1 byte for num squad, 8 bytes for steamid

            using (var mem = new MemoryStream(customData))
            {
                using (var writer = new BinaryWriter(mem))
                {
                    writer.Write(PlayerName); //Player Name
                    writer.Write(Client.UserId); //Photon GUID
                    
                    writer.Write(lobbyID); //Lobby
                    writer.Write(isMaster);
                    writer.Write(members); //This may be slightly inaccurate, but shouldn't matter...
                    
                    writer.Write(gear.Length);
                    foreach (var i in gear)
                    {
                        writer.Write(i);
                    }
                    
                    writer.Write(o);
                }
            }

            // The payload goes under parameter 18, next to parameter 19, in a custom operation
            // sent reliably.
            var data = new Dictionary<byte, object>
                       {
                           {(byte) 19, (byte) 202},
                           {(byte) 18, customData},
                       };

            Client.loadBalancingPeer.OpCustom((byte) 212, data, true);
        }

        private void AddMapToBlackList(string mapID)
        {
            m_MapBlackList.Add(mapID);
        }

        /// <summary>
        /// A group of two or more cannot play SOLO, so SOLO is excluded and SQUAD chosen; when the
        /// group drops below two, SOLO returns to the dropdown.
        /// </summary>
        public void ValidateMatchMode()
        {
            var numMembers = 1;
            
            if (m_SteamLobby != null)
            {
                numMembers = m_SteamLobby.NumberOfMembers;
            }
            
            var mm = m_MatchmakingSettings.MatchMode;
            
            switch (m_MatchmakingSettings.MatchMode)
            {
                case MatchMode.SOLO:
                    if (numMembers > 1)
                    {
                        //Squads only
                        mm = MatchMode.SQUAD;
                        ExcludeMatchModeFromDropDown(MatchMode.SOLO);
                    }
                    break;
                case MatchMode.SQUAD:
                    if (numMembers < 2)
                    {
                        IncludeMatchModeFromDropDown(MatchMode.SOLO);
                    }

                    break;
                default:
                    break;
            }

            // Runs even with no change, so the dropdown always matches the mode; an excluded mode
            // falls back to the first option.
            SetMatchMode(mm);
        }
        
        /// <summary>
        /// Gear indices are joined with commas, e.g. [3, 0, 12] becomes "3,0,12", and sent to the
        /// other lobby members.
        /// </summary>
        private void OnAddedGear()
        {
            // Techincally not really needed for Non-Steam
            var currentGear = GetUserGear();
            var gearString = Array.ConvertAll(currentGear, g => g.ToString());
            var gearDataString = string.Join(",", gearString);

            PlayerGearData = gearDataString;

            if (m_SteamLobby != null)
            {
                m_SteamLobby.UpdateGear(PlayerGearData); //Send update to all others...
            }
        }

        public void InviteFriendToGame(CSteamID id)
        {
            m_SteamLobby.InviteFriend(id);
        }

        public void SearchForFriends(Action<List<CSteamID>> a)
        {
            m_SteamLobby.GetFriendsPlayingTABG(a);
        }

        public void ForceJoinRoom(string roomName)
        {
            Debug.Log("Force joining room: " + roomName);

            Client.JoinRoom(roomName, null);
        }

        private void HideLobbyUI()
        {
        }

        /// <summary>
        /// m_WaitingForGame blocks repeat searches until OnStoppedSearching or OnConnectionFailed
        /// clears it.
        /// </summary>
        public void StartGame()
        {
            if (m_WaitingForGame)
            {
                return;
            }
            
            m_WaitingForGame = true;
            m_SteamLobby.ReadyUp(false);
            m_SteamLobby.HideLobby(); 
            SearchForMatch();
        }


        /// <summary>
        /// The group size and blacklist go with the search so the room found fits the whole squad
        /// and skips rooms that failed before.
        /// </summary>
        private void SearchForMatch()
        { 
            Debug.Log("Searching for match");

            var numMembers = m_SteamLobby.NumberOfMembers;
            Client.JoinFirstRoom(numMembers, m_MatchmakingSettings, m_MapBlackList);
        }

        /// <summary>
        /// The current room joins the blacklist before reconnecting, so the next search cannot pick
        /// it again.
        /// </summary>
        private IEnumerator RetryMatchmaking()
        {
            var currentRoom = Client.CurrentRoom;
            if (currentRoom != null)
            {
                var roomName = currentRoom.Name;
                AddMapToBlackList(roomName);
            }
            TryConnect();
            if (m_SteamLobby != null)
            {
                m_SteamLobby.IsActive = true;
            }

            // Incremented before the check, so nine retries search again and the tenth timeout
            // shows the failure message and returns to the menu.
            m_NumberOfConnectionAttempts++;
            if (m_NumberOfConnectionAttempts >= NUMBER_OF_MAX_ATTEMPTS)
            {
                GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(ErrorMessages.MATCHMAKING_FAILED, ReloadScene.LoadMenuSceneNow);
                yield break; //End coroutine
            }
            // Waits one real-time second after reconnecting before searching again.
            yield return new WaitForSecondsRealtime(1.0f);

            Debug.Log("Trying to join match attempt: " + m_NumberOfConnectionAttempts);

            SearchForMatch();
        }

        public void OnStartSearching()
        {
            m_StartButton.transform.GetComponentInChildren<CodeAnimationTABG>().Play();
        }

        public void OnStoppedSearching()
        {
            Debug.Log("OnStoppedSearching");
            m_SteamLobby.ReadyUp(false);
            
            var readyImage = m_StartButton.transform.Find("ReadyImage");

            var image = readyImage.GetComponent<Image>();
            image.enabled = false;
            
            m_WaitingForGame = false;
        }

        public void SetLeaveLobbyButtonActive(bool active)
        {
            m_LeaveGroupButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Needs a lobby connection first; the Steam group master picks the game mode, others
        /// toggle ready, and without Steam the player picks the mode.
        /// </summary>
        private void ReadyUp()
        {
            if (Client.State != ClientState.JoinedLobby)
            {
                GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(ErrorMessages.STILL_CONNECTING_TO_MASTER, null);
                return;
            }


            if (SteamManager.Initialized && m_SteamLobby.IsMaster)
            {
                OpenGameModeSelectorScreen();
                return;
            }
            
            bool bready = ToggleReadyImage();
            
            if (SteamManager.Initialized)
            {
                m_SteamLobby.ReadyUp(bready);
            }
            else
            {
                OpenGameModeSelectorScreen();
            }
        }

        /// <summary>
        /// Flips the ready image and returns the new state, which non-master players send as their
        /// ready flag.
        /// </summary>
        private bool ToggleReadyImage()
        {
            var readyImage = m_StartButton.transform.Find("ReadyImage");
            
            var image = readyImage.GetComponent<Image>();
            bool isActive = image.enabled;
            image.enabled = !isActive;

            return !isActive;
        }

        private void OpenGameModeSelectorScreen()
        {
            m_GameModeSelectorObject.SetActive(true);
        }
        
        private void CloseGameModeSelectorScreen()
        {
            m_GameModeSelectorObject.SetActive(false);
        }

        private void LeaveGroup()
        {
            m_SteamLobby.LeaveLobby();
        }

        /// <summary>
        /// Runs each time the client reaches the lobby, so after a region change an existing Steam
        /// lobby is refreshed instead of recreated.
        /// </summary>
        private void ShowGameLobby()
        {
            if (!m_SteamLobby.IsInsideLobby)
            {
                m_SteamLobby.CreateLobby();
            }
            else
            {
                Debug.Log("Still in lobby: " + m_SteamLobby.CurrentLobby.ToString());
                m_SteamLobby.Refresh();
            }
        }

        /// <summary>
        /// Steam callback for ticket requests: only the first successful response for a requested
        /// handle is kept, and the stored connect action is then called with the hex ticket.
        /// </summary>
        private void OnTicketResponse(GetAuthSessionTicketResponse_t param)
        {
            if (m_HasTicket)
            {
                //We already have a ticket so ignore it
                return;
            }
            
            var tickID = param.m_hAuthTicket.m_HAuthTicket;
            Debug.Log("OnTicketResponse: " + param.m_eResult + " Ticket: " + tickID);
            if (param.m_eResult == EResult.k_EResultOK)
            {
                if (!m_RequestedSteamTickets.ContainsKey(tickID))
                {
                    Debug.LogError("Ticket Requests does not contain ticket with ID " +
                                   "Expecting since client does not have a ticket yet... TICKET ID: " + tickID);
                    return;
                }
                var ticketData = m_RequestedSteamTickets[tickID];

                m_SteamTicket = new KeyValuePair<uint, byte[]>(tickID, ticketData);
                m_HasTicket = true;
                // Other pending requests are dropped because the cached ticket now answers every
                // later request.
                m_RequestedSteamTickets.Clear();
                
                var ticket = GetTicket();
                m_OnConnectAction(ticket);
            }
        }

        /// <summary>
        /// Stops the pending timeout so an accepted join does not trigger a retry.
        /// </summary>
        public void OnJoinedRoom()
        {
            if (m_TimeOutHook != null)
                StopCoroutine(m_TimeOutHook);
            m_TimeOutHook = null;
        }

        public void CreateRoom()
        {
            var ids = m_SteamLobby.GetPhotonIDsOfMembers();
            var successful = Client.CreateRoom(m_MatchmakingSettings);
            
            //Room creation failed for some reason
            if(!successful){
                GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(ErrorMessages.SERVERS_BUSY, null);
            }
        }

        /// <summary>
        /// Only one timeout runs at a time; starting a new one cancels the old one.
        /// </summary>
        private void StartTimeOutHook(float time, Action a)
        {
            if (m_TimeOutHook != null)
            {
                StopCoroutine(m_TimeOutHook);
            }

            m_TimeOutHook = StartCoroutine(TimeOutHook(time, a));
        }

        /// <summary>
        /// Adds unscaled frame time until the total exceeds t, e.g. ten seconds, so pausing the
        /// timescale does not extend it.
        /// </summary>
        private IEnumerator TimeOutHook(float t, Action a = null)
        {
            var timeToWait = t;
            var counter = 0.0f;
            while (counter <= timeToWait)
            {
                counter += Time.unscaledDeltaTime;
                yield return null;
            }
            
            Debug.LogError("Time Out");
            
            if(a != null)
                a();
        }

        /// <summary>
        /// Shared by the timeout and by server rejections; either way the room is blacklisted and
        /// matchmaking retried.
        /// </summary>
        private void TimeOut()
        {
            if (m_TimeOutHook != null)
            {
                StopCoroutine(m_TimeOutHook);
            }

            StartCoroutine(RetryMatchmaking());
        }

        /// <summary>
        /// Room init reply: parameter 14, if set, must name this client, and parameter 15, if set,
        /// must name another client; otherwise the event is ignored.
        /// </summary>
        public void HandlePlayerRoomInit(EventData data)
        {
            if (m_Inited)
                return;


            string requester = string.Empty;
            string intended = string.Empty;

            if (data.Parameters.ContainsKey((byte) 14))
            {
                requester = (string) data.Parameters[(byte) 14];
            }

            if (data.Parameters.ContainsKey((byte) 15))
            {
                intended = (string) data.Parameters[(byte) 15];
            }

            if (!string.IsNullOrEmpty(requester))
            {
                //We only want the init request to handle OK response
                if (requester != Client.UserId)
                {
                    return;
                }
            }

            if (!string.IsNullOrEmpty(intended))
            {
                if (intended == Client.UserId)
                {
                    return;
                }
            }

            var dataBuffer = (byte[]) data.Parameters[(byte) 17];
            Debug.Log("Size of init data: " + dataBuffer.Length);
            using (var mem = new MemoryStream(dataBuffer))
            {
                using (var reader = new BinaryReader(mem))
                {
                    // A leading Error byte is followed by a second byte holding the actual reason,
                    // which is then checked against Accepted.
                    var response = (ServerResponse) reader.ReadByte();
                    if (response == ServerResponse.Error)
                    {
                        response = (ServerResponse) reader.ReadByte();
                    }
                    
                    if (response != ServerResponse.Accepted)
                    {
                        Debug.LogError("Not accepted by server! " + response);
                        // A squad-size rejection carries three extra bytes (players in room, squad
                        // size, reserved) that are only logged.
                        if (response == ServerResponse.SquadDontFit)
                        {
                            var numPlayersInRoom = reader.ReadByte();
                            var squadSize = reader.ReadByte();
                            var reserved = reader.ReadByte();
                            Debug.Log("Squad did not fit, server data: " +
                                      $"PLayers in room: {numPlayersInRoom} " +
                                      $"Squad size: {squadSize} Reserved: {reserved}");
                        }
                        TimeOut();
                        return;
                    }
                    
                    var roomName = Client.CurrentRoom.Name;
                    m_SteamLobby.JoinedRoom(roomName);
                    Debug.Log("GAME MODE: " + Client.CurrentRoom.CustomProperties[TABGKeys.GAMEMODE_KEY]);

                    // An accepted reply continues with player index, group index, the reservation
                    // list and the guid the reply is for.
                    var playerIndex = reader.ReadByte(); //Your index
                    var groupIndex = reader.ReadByte();

                    var reservationList = reader.ReadString();
                    var id = reader.ReadString(); //Your guid
                    Debug.Log("Reservation data: " + reservationList);

                    // Only a reply naming this client's guid stores the indices, stops the timeout
                    // and loads the game scene.
                    var shouldReserve = id == Client.UserId;
                    
                    if (shouldReserve)
                    {
                        if (m_Inited)
                        {
                            Debug.LogError("Already inited!");
                            return;
                        }
                        m_Inited = true;
                        OnJoinedRoom();

                        Debug.Log("Init Request OK: New index: " + playerIndex);
                        PlayerIndex = playerIndex;
                        GroupIndex = groupIndex;
                        //Move to gameplay scene...
                        LoadGameScene();
                    }
                }
            }
        }

        public string[] GetTeamMates()
        {
            return m_SteamLobby.GetPhotonIDsOfMembers();
        }

        public void SteamLobbyChanged(string textToDisplay)
        {
            m_PlayersInLobbyText.text = textToDisplay;
        }

        public void SteamLobbyGearChanged(List<SteamPlayerWrapper> otherPlayers)
        {
            foreach (var p in otherPlayers)
            {
                Debug.Log("Player: " + p.PlayerName + " Is changing gear! " + p.GearData);
            }
            
            m_VisiblePlayers.MembersUpdated(otherPlayers);
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, e.g. {0x0A, 0xFF} becomes "0aff".
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            var hex = new StringBuilder(ba.Length * 2);
            foreach (var b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        public string GetUserID()
        {
            return Client.UserId;
        }


        public int[] GetUserGear()
        {
            return m_LocalPlayerGear.GetAllGearIndices();
        }

        /// <summary>
        /// The room's game mode property is read as a byte and defaults to BattleRoyale when
        /// absent.
        /// </summary>
        private void LoadGameScene()
        {
            GameMode mode;
            if (Client.CurrentRoom.CustomProperties.ContainsKey(TABGKeys.GAMEMODE_KEY))
            {
                var gameModeByte = (byte) Client.CurrentRoom.CustomProperties[TABGKeys.GAMEMODE_KEY];
                mode = (GameMode) gameModeByte;
            }
            else
            {
                mode = GameMode.BattleRoyale;
            }

            if (mode == GameMode.BattleRoyale)
            {
                //BR always is scene 1
                SceneManager.LoadScene(1);
            }
            else
            {
                // Other modes look up their scene by the room's map index, defaulting to 0.
                byte mapsIndex = 0;
                if (Client.CurrentRoom.CustomProperties.ContainsKey(TABGKeys.MAP_KEY))
                {
                    mapsIndex = (byte) Client.CurrentRoom.CustomProperties[TABGKeys.MAP_KEY];
                }

                var sceneName = BrawlSceneDatabase.Instance.GetSceneFromIndex(mapsIndex);
                SceneManager.LoadScene(sceneName);
            }
        }

        private void OnApplicationQuit()
        {
            Disconnect();
        }

        /// <summary>
        /// Disposing the Steam callback keeps ticket responses from reaching a destroyed connector.
        /// </summary>
        private void OnDestroy()
        {
            if (m_TicketResponseCallback != null)
            {
                m_TicketResponseCallback.Dispose();
                m_TicketResponseCallback = null;
            }
        }

        /// <summary>
        /// Nothing to do when no client was ever created.
        /// </summary>
        public void Disconnect()
        {
            if (Client == null)
                return;

            Client.loadBalancingPeer.Disconnect();
            Client.loadBalancingPeer.StopThread();
        }

        public static void StopNetworkThread()
        {
        }

        private void KeepInTouchNetworkThread()
        {
            networkThread = new Thread(NetworkService);
            networkThread.Start();
        }

        private void NetworkService()
        {
            Debug.Log("Keeping in touch..");
            while (true)
            {
                Client.Service();
            }
        }

        /// <summary>
        /// Shows the mapped message and clears the ready and waiting states so the player can try
        /// again.
        /// </summary>
        private void OnConnectionFailed(ConnectionError error)
        {
            Debug.Log("Connection fail: " + error.ToString());
            
            var errorMsg = GetErrorMesssage(error);
            
            GlobalCanvasSingleton.Instance.UIMessageBox.QueueMessage(errorMsg, null);
            
            m_SteamLobby.ReadyUp(false);
            m_WaitingForGame = false;
        }

        private string GetErrorMesssage(ConnectionError e)
        {
            switch (e)
            {
                case ConnectionError.None:
                    return "Unknown Error";
                case ConnectionError.Master:
                    return "Cannot Connect To Landfall Servers...";
                case ConnectionError.RoomJoin:
                    return "Error Joining Server...";
                case ConnectionError.ServerBusy:
                    return "Servers Are Too Busy";
                default:
                    return "Error";
            }
        }
    }

}
