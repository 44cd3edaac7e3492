/*
 * Drives the in-match HUD for networked games: the countdown, the alive count or team standings,
 * the spectator label, kill feedback, end-of-match placement, the connection warning and the
 * per-frame ammo and weapon-icon display. Awake registers the handler with ClientGameHandler,
 * caches text components and adds callbacks to PhotonServerHandler according to the current game
 * mode. Start then fills the initial texts and hides the objects that mode does not use. Outside a
 * network match, Awake hides both mode-specific groups and returns before any references or
 * callbacks are set up. The public methods take countdown, connection and HUD requests from other
 * code, while the private handlers run when PhotonServerHandler fires the actions they were added
 * to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;

namespace Landfall.Network
{
	public class GameUIHandler : MonoBehaviour 
	{
        [SerializeField] GameObject m_CountdownObject;
        [SerializeField] GameObject m_PlayersAliveObject;
        [SerializeField] GameObject m_EndGameObject;
        [SerializeField] GameObject m_KillObject;
        [SerializeField] GameObject m_Dot;
        [SerializeField] GameObject m_Weapons;
        [SerializeField] GameObject m_UIWeapon;
        [SerializeField] GameObject m_ConnectionProblemObject;
        [SerializeField] GameObject m_SpectatorTextObject;
        [SerializeField] GameObject m_RingProgressTextObject;
        [SerializeField] GameObject m_BrawlUIObject;
        [SerializeField] GameObject m_InGameHUD;

        [SerializeField] TextMeshProUGUI m_KillsText;

        [SerializeField] TextMeshProUGUI m_AmmoText;
        [SerializeField] TextMeshProUGUI m_AmmoSeparator;
        [SerializeField] TextMeshProUGUI m_MoreAmmoText;
        [SerializeField] TextMeshProUGUI m_FireModeText;

        [SerializeField] TextMeshProUGUI m_Weapon01AmmoText;
        [SerializeField] TextMeshProUGUI m_Weapon01AmmoSeparator;
        [SerializeField] TextMeshProUGUI m_Weapon01MoreAmmoText;

        [SerializeField] TextMeshProUGUI m_Weapon02AmmoText;
        [SerializeField] TextMeshProUGUI m_Weapon02AmmoSeparator;
        [SerializeField] TextMeshProUGUI m_Weapon02MoreAmmoText;

        [SerializeField] TextMeshProUGUI m_PromptText;
        [SerializeField] TextMeshProUGUI m_LivesLeftText;
        [SerializeField] TextMeshProUGUI m_TeamKillsText;


        /// <summary>
        /// Found in Start among the children of the local player.
        /// </summary>
        private CameraMovement m_PlayerCameraMovement;
        /// <summary>
        /// Copied from PhotonServerHandler in InitReferences; it decides which callbacks
        /// InitActions adds and which objects DisableUnwantedObjects hides. Outside a network match
        /// it keeps its default value.
        /// </summary>
        private GameMode m_CurrentGameMode;

        /// <summary>
        /// Pulled from the serialized objects in InitReferences, so these stay null when Awake
        /// returns early outside a network match.
        /// </summary>
        private TextMeshProUGUI m_CountdownText;
        private TextMeshProUGUI m_PlayersAliveText;
        private TextMeshProUGUI m_EndQuoteText;
        private TextMeshProUGUI m_KilledPlayerText;
        private TextMeshProUGUI m_TotalKillsText;
        private TextMeshProUGUI m_PlacementText;
        private TextMeshProUGUI m_SpectatorText;

        private KillFeedUI m_KillFeed;

        private PhotonServerHandler m_ServerHandler;

        private void Awake()
        {
            if (PhotonServerConnector.IsNetworkMatch == false)
            {
                // turn off stuff, this is not a multiplayer battle
                DisableUnwantedObjects(true);
                return;
            }

            // References must exist before InitActions, which reads m_CurrentGameMode,
            // m_ServerHandler and m_KillFeed.
            InitReferences();

            InitActions();
        }

        private void Start()
        {
            // Player.localPlayer is read in Start rather than Awake, so every Awake in the scene
            // has already run.
            m_PlayerCameraMovement = Player.localPlayer.GetComponentInChildren<CameraMovement>();

            InitTexts();

            // Passing false hides the spectator label and only the group that does not belong to
            // m_CurrentGameMode.
            DisableUnwantedObjects(false);
        }

        private void Update()
        {
            if (m_PlayerCameraMovement.ADS)
            {

            }

            // The dot is switched off in any frame where something has turned it on, so it never
            // stays visible past that frame's Update.
            if (m_Dot.activeSelf)
            {
                m_Dot.SetActive(false);
            }

            // The ammo texts and weapon icons are rebuilt every frame from the local player's
            // inventory.
            UpdateWeaponUI();
        }

        private void InitReferences()
        {
            ClientGameHandler.AssignGameUIHandler(this);

            m_CountdownText = m_CountdownObject.GetComponent<TextMeshProUGUI>();
            m_PlayersAliveText = m_PlayersAliveObject.GetComponent<TextMeshProUGUI>();
            m_SpectatorText = m_SpectatorTextObject.GetComponent<TextMeshProUGUI>();

            // Child objects are found by name, so renaming PlacementText, PlayerName or TotalKills
            // in the prefab makes Find return null and the GetComponent call throw.
            m_PlacementText = m_EndGameObject.transform.Find("PlacementText").GetComponent<TextMeshProUGUI>();
            m_KilledPlayerText = m_KillObject.transform.Find("PlayerName").GetComponent<TextMeshProUGUI>();
            m_TotalKillsText = m_KillObject.transform.Find("TotalKills").GetComponent<TextMeshProUGUI>();

            m_KillFeed = GetComponentInChildren<KillFeedUI>();

            // The first PhotonServerHandler found in the scene supplies the game mode and is the
            // target of every callback added in InitActions.
            m_ServerHandler = FindObjectOfType<PhotonServerHandler>();
            m_CurrentGameMode = m_ServerHandler.CurrentGameMode;
        }

        private void InitActions()
        {
            // Battle royale listens only for player counts. Brawl listens for team counts, team
            // scores and kill-feed entries, and routes the entries straight to
            // KillFeedUI.AddFeedObject. Any other mode adds neither set.
            switch (m_CurrentGameMode)
            {
                case GameMode.BattleRoyale:
                    m_ServerHandler.AddOnPlayersUpdatedAction(OnUpdatePlayersAlive);
                    break;
                case GameMode.Brawl:
                    m_ServerHandler.AddOnTeamsUpdatedAction(OnUpdateTeamsAlive);
                    m_ServerHandler.AddOnTeamScoresChanged(OnTeamScoresChanged);
                    m_ServerHandler.AddOnKillFeedChangedAction(m_KillFeed.AddFeedObject);
                    break;
                default:
                    break;
            }

            // These three callbacks are added in every mode.
            m_ServerHandler.AddOnPlacementGiven(ShowPlacement);
            m_ServerHandler.AddOnKillEvent(OnKill);
            m_ServerHandler.AddOnSpectatorChangedAction(OnSpectatorChanged);
        }

        /// <summary>
        /// The spectator label is always hidden here and comes back through OnSpectatorChanged.
        /// With force set, both mode groups are hidden whatever the mode. Without it, brawl hides
        /// only the ring progress text and battle royale hides only the brawl objects.
        /// </summary>
        private void DisableUnwantedObjects(bool force = false)
        {
            m_SpectatorTextObject.SetActive(false);

            if (m_CurrentGameMode == GameMode.BattleRoyale || force)
            {
                m_TeamKillsText.gameObject.SetActive(false);
                m_LivesLeftText.gameObject.SetActive(false);
                m_PromptText.gameObject.SetActive(false);

                m_BrawlUIObject.SetActive(false);
            }

            if (m_CurrentGameMode == GameMode.Brawl || force)
            {
                m_RingProgressTextObject.SetActive(false);
            }
        }

        private void InitTexts()
        {
            if (m_CurrentGameMode == GameMode.Brawl)
            {
                // In brawl the team-kill line starts at zero kills against KillsToWin and is
                // hidden right away.
                m_TeamKillsText.text = "Kills: 0" + '\\' + m_ServerHandler.GetTeamStandings().KillsToWin;
                m_TeamKillsText.gameObject.SetActive(false);

                m_PromptText.text = string.Empty;

                // A LivesLeft of int.MaxValue gets a blank lives line and an early return instead
                // of a number.
                if (m_ServerHandler.GetLocalTeam().LivesLeft == int.MaxValue)
                {
                    m_LivesLeftText.text = string.Empty;
                    return;
                }

                m_LivesLeftText.text = "Lives Left: " + m_ServerHandler.GetLocalTeam().LivesLeft;
                m_PromptText.text = string.Empty;
            }
        }

        public void OnWaitingForPlayers()
        {
            m_CountdownText.text = "WAITING FOR PLAYERS";

            // activeInHierarchy is also false when a parent is inactive, and in that case
            // activating this object alone does not show it.
            if (!m_CountdownObject.activeInHierarchy)
            {
                m_CountdownObject.SetActive(true);
            }
        }

        public void OnCountdownTick(float tick)
        {
            // Clamp with a minimum of 0 turns a negative tick into 0, and the int cast truncates
            // the rest, so 3.7 shows as 3 and -0.5 as 0.
            m_CountdownText.text = "GAME STARTS IN " + (int)Mathf.Clamp(tick, 0, tick);

            if (!m_CountdownObject.activeInHierarchy)
            {
                m_CountdownObject.SetActive(true);
            }
        }

        public void OnCountdownStop()
        {
            m_CountdownObject.SetActive(false);
        }

        public void OnCountdownStart(float tick)
        {
            // Uses the same text as OnCountdownTick, but activates the object unconditionally.
            m_CountdownText.text = "GAME STARTS IN " + (int)Mathf.Clamp(tick, 0, tick);

            m_CountdownObject.SetActive(true);
        }


        private void OnUpdatePlayersAlive()
        {
            var playersAlive = m_ServerHandler.GetPlayersAlive();
            // The server count is followed by ALIVE, for example "12 ALIVE".
            m_PlayersAliveText.text = playersAlive + " ALIVE";
        }

        private void OnUpdateTeamsAlive()
        {
            UpdateKillsForTeams();
        }

        private void OnSpectatorChanged()
        {
            // A null SpectatingPlayer clears and hides the label; otherwise the upper-cased name
            // is shown.
            TABGPlayerClient spectatee = m_ServerHandler.SpectatingPlayer;

            if (spectatee == null)
            {
                m_SpectatorText.text = string.Empty;
                m_SpectatorTextObject.SetActive(false);
                return;
            }

            var spectateeName = spectatee.PlayerName.ToUpper();

            m_SpectatorText.text = "SPECTATING PLAYER: " + spectateeName;
            m_SpectatorTextObject.SetActive(true);
        }

        /// <summary>
        /// Reuses the players-alive text as a team leaderboard and blanks the lives text.
        /// OnTeamScoresChanged writes the lives back afterwards, while OnUpdateTeamsAlive leaves
        /// them blank.
        /// </summary>
        private void UpdateKillsForTeams()
        {
            TeamWrapper localTeam = m_ServerHandler.GetLocalTeam();
            TeamStandings teamStandings = m_ServerHandler.GetTeamStandings();

            m_PlayersAliveText.text = string.Empty;
            m_LivesLeftText.text = string.Empty;

            int place;
                                                                // 3 top teams
            List<TeamWrapper> topTanks = teamStandings.GetTopTeams(3, localTeam.TeamIndex, out place);

            int index = 1;
            string str;

            foreach (var tank in topTanks)
            {
                str = "#" + index + " : " + tank.Kills + " Kills\n";

                if (index == place)
                {
                    m_PlayersAliveText.text += "<color=#FF7474C8>" + str + "</color>";
                }
                else
                {
                    m_PlayersAliveText.text += str;
                }

                index++;
            }

            // After the loop, index is one past the last listed row, so a local team ranked below
            // the listed teams gets its own highlighted line. Example: with three rows and place
            // 5, index is 4 and "#5" with the local team's kills is appended; with place 2 only
            // row #2 is highlighted.
            if (place >= index)
            {
                str = "#" + place + " : " + localTeam.Kills + " Kills";
                m_PlayersAliveText.text += "<color=#FF7474C8> " + str + " </color>";
            }
        }

        private void OnTeamScoresChanged()
        {
            TeamWrapper localTeam = m_ServerHandler.GetLocalTeam();

            UpdateKillsForTeams();

            // The lives text was blanked by UpdateKillsForTeams and is refilled only when
            // LivesLeft is not int.MaxValue.
            if (localTeam.LivesLeft == int.MaxValue)
                return;

            m_LivesLeftText.text = "Lives Left: " + localTeam.LivesLeft;
        }

        private void OnKill(string playerText, int totalKills)
        {
            // The kill banner gets the victim text and total. The total-kills line is then re-read
            // from the server handler's local player rather than taken from totalKills.
            m_KillObject.GetComponent<KillFeedback>().AddRekt(playerText, totalKills);

            UpdateKillText();

            // Only when the local player exists and its control component reports control is
            // totalKills handed to YaBoyMileyCyrus.position before nextGun is called.
            if (Player.localPlayer && Player.localPlayer.m_hasControl && Player.localPlayer.m_hasControl.hasControl)
            {
                YaBoyMileyCyrus.position = totalKills;
                YaBoyMileyCyrus.nextGun();
            }

        }

        public void HideHUD()
        {
            m_EndGameObject.SetActive(false);
            m_InGameHUD.SetActive(false);
        }

        public void ResetUI()
        {
            m_EndGameObject.SetActive(false);
            m_PlacementText.text = string.Empty;

            // Rewrites the alive text from the server handler's current count.
            OnUpdatePlayersAlive();
        }

        private void UpdateKillText()
        {
            var amountKills = m_ServerHandler.LocalPlayer.NumberOfKills;
            m_KillsText.text = "TOTAL KILLS: " + amountKills.ToString();
        }

        private void ShowPlacement(byte place, byte indexOfWinner = 255)
        {
            // In battle royale the end-game panel is shown only for first place; any other place
            // gets only the death lockout screen. Each lockout is given 5 seconds.
            if (m_ServerHandler.CurrentGameMode == GameMode.BattleRoyale)
            {
                if (place == 1)
                {
                    m_EndGameObject.SetActive(true);
                    InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.Win, 5f);
                }
                else
                {
                    InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.Death, 5f);
                }
            }
            else if (m_ServerHandler.CurrentGameMode == GameMode.Brawl)
            {
                if (place == 1)
                {
                    InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.Win, 5f);
                }
                else
                {
                    // On a loss, the winner's team name goes into the first TextMeshProUGUI under
                    // the end-game panel. indexOfWinner is 255 when the caller passes no winner.
                    var tankNumberWrapper = m_ServerHandler.GetPlayersInTeam(indexOfWinner);
                    if (tankNumberWrapper == null)
                    {
                        Debug.LogError("Cant find winning team, should not happen?");
                    }
                    else
                    {
                        var tankname = tankNumberWrapper.TeamName;
                        var tmText = m_EndGameObject.GetComponentInChildren<TextMeshProUGUI>();
                        tmText.text = "TEAM " + tankname + " WINS!";
                    }
                    InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.BrawlDefeat, 5f);
                }

                // Doesnt matter if you placed, game is already won. Show the winner UI with team for brawl mode:
                m_EndGameObject.SetActive(true);

                m_ServerHandler.BrawlEnded(indexOfWinner, 10f);
            }

            // Runs after the mode branches, even when neither mode matched, so place 3 shows "#
            // 3".
            m_PlacementText.text = "# " + place;
        }

        private void OnQuitClicked()
        {
            m_ServerHandler.Disconnect(false);
        }

        public void UpdateWeaponUI()
        {
            // All ammo texts are blanked first, so a slot that is empty or holds equipment without
            // a Gun leaves its fields empty instead of stale.
            m_AmmoText.text = "";
            m_MoreAmmoText.text = "";
            m_FireModeText.text = "";
            m_AmmoSeparator.text = "";

            m_Weapon01AmmoText.text = "";
            m_Weapon01MoreAmmoText.text = "";
            m_Weapon01AmmoSeparator.text = "";

            m_Weapon02AmmoText.text = "";
            m_Weapon02MoreAmmoText.text = "";
            m_Weapon02AmmoSeparator.text = "";

            if (Player.localPlayer.m_weaponHandler.isDualWeilding == false)
            {
                Pickup.EquipSlots currentSlot = Player.localPlayer.m_weaponHandler.CurrentWeapon;
                Pickup currentWeapon = Player.localPlayer.m_inventory.GetEquipmentInSlot(currentSlot);
                if (currentWeapon)
                {
                    Gun gun = currentWeapon.Gun;
                    if (gun)
                    {
                        // Loaded ammo is the inventory's per-slot count. The reserve is the
                        // inventory count of the item index of the gun's ammo-type pickup.
                        m_AmmoText.text = Player.localPlayer.m_inventory.GetWeaponAmmo(currentSlot).ToString();
                        m_MoreAmmoText.text = Player.localPlayer.m_inventory.HowManyExistsInInventoryOfType(currentWeapon.Gun.m_ammoType.GetComponent<Pickup>().m_itemIndex).ToString();

                        // Fire modes 0, 1 and 2 map to labels; any other value leaves the label
                        // blank from the reset above.
                        switch (Player.localPlayer.m_inventory.GetWeaponFireMode(currentSlot))
                        {
                            case 0:
                                m_FireModeText.text = "SINGLE";
                                break;
                            case 1:
                                m_FireModeText.text = "BURST";
                                break;
                            case 2:
                                m_FireModeText.text = "FULL AUTO";
                                break;
                        }

                        m_AmmoSeparator.text = "|";
                    }
                }
            }
            else
            {
                // While dual wielding, the current slot fills the Weapon02 fields and the shared
                // fire-mode label.
                Pickup.EquipSlots currentSlot = Player.localPlayer.m_weaponHandler.CurrentWeapon;
                Pickup currentWeapon = Player.localPlayer.m_inventory.GetEquipmentInSlot(currentSlot);
                if (currentWeapon)
                {
                    Gun gun = currentWeapon.Gun;
                    if (gun)
                    {
                        m_Weapon02AmmoText.text = Player.localPlayer.m_inventory.GetWeaponAmmo(currentSlot).ToString();
                        m_Weapon02MoreAmmoText.text = Player.localPlayer.m_inventory.HowManyExistsInInventoryOfType(currentWeapon.Gun.m_ammoType.GetComponent<Pickup>().m_itemIndex).ToString();

                        m_Weapon02AmmoSeparator.text = "|";

                        switch (Player.localPlayer.m_inventory.GetWeaponFireMode(currentSlot))
                        {
                            case 0:
                                m_FireModeText.text = "SINGLE";
                                break;
                            case 1:
                                m_FireModeText.text = "BURST";
                                break;
                            case 2:
                                m_FireModeText.text = "FULL AUTO";
                                break;
                        }
                    }
                }

                // The partner is the other of slots 02 and 03: a current slot of 03 gives 02, and
                // any other current slot, 01 included, gives 03. The partner fills the Weapon01
                // fields without a fire mode.
                if (currentSlot == Pickup.EquipSlots.WeaponSlot03)
                {
                    currentSlot = Pickup.EquipSlots.WeaponSlot02;
                }
                else
                {
                    currentSlot = Pickup.EquipSlots.WeaponSlot03;
                }

                currentWeapon = Player.localPlayer.m_inventory.GetEquipmentInSlot(currentSlot);
                if (currentWeapon)
                {
                    Gun gun = currentWeapon.Gun;
                    if (gun)
                    {
                        m_Weapon01AmmoText.text = Player.localPlayer.m_inventory.GetWeaponAmmo(currentSlot).ToString();
                        m_Weapon01MoreAmmoText.text = Player.localPlayer.m_inventory.HowManyExistsInInventoryOfType(currentWeapon.Gun.m_ammoType.GetComponent<Pickup>().m_itemIndex).ToString();
                        m_Weapon01AmmoSeparator.text = "|";
                    }
                }
            }

            // Clear is called on the container's transform, then one icon per filled slot is
            // spawned in the order 01, 02, 03, on every call.
            m_Weapons.transform.Clear();
            SpawnWeaponIcon(Pickup.EquipSlots.WeaponSlot01);
            SpawnWeaponIcon(Pickup.EquipSlots.WeaponSlot02);
            SpawnWeaponIcon(Pickup.EquipSlots.WeaponSlot03);
        }

        private void SpawnWeaponIcon(Pickup.EquipSlots slot)
        {
            Pickup equip = Player.localPlayer.m_inventory.GetEquipmentInSlot(slot);
            bool active = false;

            // The current slot is always marked active. While dual wielding, slots 02 and 03 are
            // both marked, so with slot 02 current, icons 02 and 03 light up and 01 does not.
            if (slot == Player.localPlayer.m_weaponHandler.CurrentWeapon)
            {
                active = true;
            }
            else if (Player.localPlayer.m_weaponHandler.isDualWeilding)
            {
                if (slot == Pickup.EquipSlots.WeaponSlot02 || slot == Pickup.EquipSlots.WeaponSlot03)
                {
                    active = true;
                }
            }

            if (equip)
            {
                // An empty slot gets no icon; the sprite comes from the loot database entry for
                // the item index.
                Instantiate(m_UIWeapon, m_Weapons.transform).GetComponent<UIWeapon>().Setup(LootDatabase.Instance.GetDataEntry(equip.m_itemIndex).weaponIcon, active);
            }
        }

        public void OnConnectionProblem()
        {
            m_ConnectionProblemObject.SetActive(true);
        }

        public void OnConnectionProblemSolved()
        {
            m_ConnectionProblemObject.SetActive(false);
        }
    }
}
