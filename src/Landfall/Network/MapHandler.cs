/*
 * Drives the full-screen map panel, which is the first child of this object, and draws onto it
 * each frame while it is open. Every world position is projected the same way: world x and z
 * become local x and y, multiplied by mapScale. Init caches the network handler and subscribes to
 * its teammate and spectator callbacks, so the teammate snapshot and the spectating flag stay
 * current. A right-click release turns the cursor back into a world point and hands it to the
 * shared MarkerHandler. That handler then calls ReDrawMarkers to lay out the marker icons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Landfall.Network
{
    public class MapHandler : MonoBehaviour
    {
        /// <summary>
        /// Icons are indexed by team index. The local player uses its own team index (0 offline),
        /// and debug teammates use slots from 1 upward, so the array must be at least as long as
        /// the largest index used.
        /// </summary>
        public Transform[] playerBalls;
        /// <summary>
        /// Indexed the same way as MarkerHandler.markers. Slot 0 also serves as a scratch transform
        /// in AddMarker to convert the cursor into map space.
        /// </summary>
        public Transform[] markerBalls;

        MarkerHandler markerHandler;

        /// <summary>
        /// Whether this child is active is the map's open or closed state; Update toggles it and
        /// returns early while it is inactive.
        /// </summary>
        GameObject images;

        /// <summary>
        /// Positions of debug players
        /// </summary>
        public Transform[] debugTeammates;

        /// <summary>
        /// The local players teammates.
        /// </summary>
        TABGPlayerClient[] m_TeamMates;

        /// <summary>
        /// The local player.
        /// </summary>
        TABGPlayerClient m_LocalPlayer;

        PhotonServerHandler m_NetworkManager;

        /// <summary>
        /// Is this player a spectator?
        /// </summary>
        bool m_IsSpectating = false;

        /// <summary>
        /// Is the map open?
        /// </summary>
        public static bool isMiniMap = false;

        public float whiteSize;
        public float blueSize;
        /// <summary>
        /// Map units per world unit. For example, with mapScale 0.5 a world x of 200 becomes a map
        /// x of 100, and AddMarker divides by it to go back.
        /// </summary>
        public float mapScale = 1;

        public Transform whiteTrans, blueTrans;
        public Image whiteImage, blueImage;

        float clickTime;

        /// <summary>
        /// Enabled once the ring has moved past ring ID 0.
        /// </summary>
        public FollowScale followScale;

        Skydiving skyDiving;

        void Start()
        {
            Init();

            if (Player.localPlayer)
                skyDiving = Player.localPlayer.transform.root.GetComponent<Skydiving>();
        }

        /// <summary>
        /// Initiate the map handler.
        /// </summary>
        public void Init()
        {
            // Assumes the image container is the first child.
            images = transform.GetChild(0).gameObject;

            markerHandler = MarkerHandler.Instance;
            // In offline matches m_NetworkManager stays null, and Update draws debugTeammates
            // instead of networked teammates.
            if (PhotonServerConnector.IsNetworkMatch)
            {
                // Cache the networkmanager
                m_NetworkManager = Object.FindObjectOfType<PhotonServerHandler>();

                if (!m_NetworkManager)
                    return;

                m_NetworkManager.AddOnTeamMatesChangedAction(OnTeamMatesUpdated);
                m_NetworkManager.AddOnSpectatorChangedAction(OnStartedSpectating);

                // Initial snapshot; OnTeamMatesUpdated replaces it whenever the handler reports a
                // change.
                m_TeamMates = m_NetworkManager.GetTeamMates(false, false);
                m_LocalPlayer = m_NetworkManager.LocalPlayer;
            }
        }

        /// <summary>
        /// Is called when the local player has started spectating
        /// </summary>
        void OnStartedSpectating()
        {
            m_IsSpectating = m_NetworkManager.IsSpectating;
        }

        /// <summary>
        /// Is called when the local teammates has died/respawned
        /// </summary>
        void OnTeamMatesUpdated()
        {
            m_TeamMates = m_NetworkManager.GetTeamMates(false, false);
        }

        /// <summary>
        /// Add a marker at mouse position.
        /// </summary>
        public void AddMarker()
        {
            // Places icon slot 0 at the cursor's screen coordinates so its local position can be
            // read in map space. The SyncObjects call that follows AddMarker redraws or hides that
            // icon again.
            var pos = Input.mousePosition;
            markerBalls[0].transform.position = pos;
            // Zeroing local z keeps the icon on the map plane; only local x and y are carried into
            // the world point.
            markerBalls[0].transform.localPosition = new Vector3(markerBalls[0].transform.localPosition.x, markerBalls[0].transform.localPosition.y, 0);
            Vector3 realPos = (Vector3)markerBalls[0].transform.localPosition / mapScale;
            realPos = new Vector3(realPos.x, 0, realPos.y);

            RaycastHit hit;
            // Casts down from 500 units above with a range of 1500, so ground between heights 500
            // and -1000 is found.
            Ray ray = new Ray(realPos + Vector3.up * 500, Vector3.down);
            Physics.Raycast(ray, out hit, 1500);

            // With no hit, hit.transform is null and the marker keeps height 0.
            if (hit.transform)
                realPos = hit.point;

            markerHandler.AddMarker(realPos, Vector3.up);
        }

        public void ReDrawMarkers()
        {
            // Requires markerBalls to have at least as many entries as markerHandler.markers.
            for (int i = 0; i < markerHandler.markers.Length; i++)
            {
                if (markerHandler.markers[i].active)
                {
                    markerBalls[i].transform.localPosition = new Vector3(
                        (markerHandler.markers[i].position.x),
                        (markerHandler.markers[i].position.z),
                        0) * mapScale;
                    markerBalls[i].gameObject.SetActive(true);
                }
                else
                {
                    markerBalls[i].gameObject.SetActive(false);
                }
            }
        }

        void Update()
        {
            // Once the game has ended, the map is forced closed and nothing else in Update runs.
            if(m_NetworkManager != null && m_NetworkManager.GameEnded)
            {
                if (images.activeSelf)
                    images.SetActive(false);
                return;
            }

            Transform playerHead = null;
            Transform playerCamera = null;

            Player p = Player.localPlayer;

            bool inUI = false;

            // Spectators skip reading the local player. playerHead and playerCamera stay null, but
            // they are only used under the same check further down.
            if(!m_IsSpectating)
            {
                inUI = p.m_inUI;
                playerHead = p.m_torso.transform;
                playerCamera = p.m_playerCamera.transform;
            }

            // Because && binds tighter than ||, this reads: the open-map action was pressed
            // outside the Escape menu and outside chat, or the map is open and Escape was pressed
            // while not in UI. Escape can therefore only close the map.
            if (TABGInput.PlayerActions.Instance.OpenMap.WasPressed && MenuState.CurrentMenuState != MenuState.TABGMenuState.Escape && !TABGChat.inChat || images.activeSelf && Input.GetKeyDown(KeyCode.Escape) && !inUI)
            {
                // Records the new open state before the panel is toggled.
                isMiniMap = !images.activeSelf;

                images.SetActive(!images.activeSelf);

                // Opening the map closes the inventory.
                if (images.activeSelf)
                    InventoryUI.SetState(false);
            }

            if (!images.activeSelf)
                return;

            if (TheRing.Instance)
            {
                whiteTrans.localScale = Vector3.one * TheRing.Instance.currentWhiteSize;
                blueTrans.localScale = Vector3.one * TheRing.Instance.currentBlueSize;
                whiteTrans.transform.localPosition = new Vector3(TheRing.Instance.currentWhiteRingPosition.x, TheRing.Instance.currentWhiteRingPosition.z, 0)* mapScale;
                blueTrans.transform.localPosition = new Vector3(TheRing.Instance.currentBluePosition.x, TheRing.Instance.currentBluePosition.z, 0)* mapScale;

                // On ring ID 0 the white ring is hidden at once. Otherwise its alpha eases toward
                // 1 by Time.deltaTime * 5 of the remaining gap per frame, about 8% at 60 frames
                // per second.
                if (TheRing.Instance.currentRingID == 0)
                    whiteImage.color = new Color(whiteImage.color.r, whiteImage.color.g, whiteImage.color.b, 0);
                else
                {
                    whiteImage.color = Color.Lerp(whiteImage.color, new Color(whiteImage.color.r, whiteImage.color.g, whiteImage.color.b, 1), Time.deltaTime * 5f);
                    followScale.enabled = true;
                }
            }

            if (images.activeSelf)
            {
                // A marker is placed when the right mouse button is released, not when it is
                // pressed.
                if (Input.GetKeyUp(KeyCode.Mouse1))
                {
                    AddMarker();
                }

                if (!m_IsSpectating)
                {
                    // Offline, or when the local player object is missing, the local icon is slot
                    // 0.
                    int localBall = m_LocalPlayer != null ? (int)m_LocalPlayer.PlayerTeamIndex : 0;
                    playerBalls[localBall].transform.localPosition = new Vector3(playerHead.position.x, playerHead.position.z, 0) * mapScale;
                    // Converts camera yaw into a UI z rotation: a yaw of 0 gives 90 degrees, and
                    // increasing yaw turns the icon the opposite way.
                    playerBalls[localBall].transform.localRotation = Quaternion.Euler(0, 0, -playerCamera.rotation.eulerAngles.y + 90);
                }

                // Draw players
                if (PhotonServerConnector.IsNetworkMatch)
                {
                    for (int i = 0; i < m_TeamMates.Length; i++)
                    {
                        // Teammates who have not dropped yet are parked at 99999 map units (scaled
                        // by mapScale), far off the visible map.
                        if (m_TeamMates[i].HasDropped)
                        {
                            playerBalls[(int)m_TeamMates[i].PlayerTeamIndex].transform.localPosition = new Vector3(m_TeamMates[i].PlayerPosition.x, m_TeamMates[i].PlayerPosition.z, 0) * mapScale;
                            playerBalls[(int)m_TeamMates[i].PlayerTeamIndex].transform.localRotation = Quaternion.Euler(0, 0, -m_TeamMates[i].PlayerRotation.y + 90);
                        }
                        else
                        {
                            playerBalls[(int)m_TeamMates[i].PlayerTeamIndex].transform.localPosition = new Vector3(99999, 99999, 0) * mapScale;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < debugTeammates.Length; i++)
                    {
                        // Offset by one so that slot 0 stays reserved for the local player.
                        playerBalls[i + 1].transform.localPosition = new Vector3(debugTeammates[i].position.x, debugTeammates[i].position.z, 0) * mapScale;
                        playerBalls[i + 1].transform.localRotation = Quaternion.Euler(0, 0, -debugTeammates[i].rotation.eulerAngles.y + 90);
                    }
                }
            }
        }
    }
}
