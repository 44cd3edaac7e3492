/*
 * Keeps one Marker slot per team index and keeps the world marker objects, the map icons and the
 * angle bar in step with it. AddMarker and RemoveMarker write the local player's slot and, when a
 * network handler exists, forward the change. AddNetworkMarker and RemoveNetworkMarker write
 * another player's slot without sending anything. Every change ends in SyncObjects. Each frame
 * Update fades an active marker in only while the local camera aims at it during aim-down-sights.
 */
using UnityEngine;

namespace Landfall.Network
{
    /// <summary>
    /// One marker slot. sinceChange counts seconds since the local player last placed it, and mat
    /// is filled in Awake from the marker object's renderer.
    /// </summary>
    [System.Serializable]
    public class Marker
    {
        public bool active;
        public Vector3 normal;
        public Vector3 position;
        public Transform markerObject;
        public Material mat;
        public float sinceChange;
    }

    public class MarkerHandler : MonoBehaviour
    {
        /// <summary>
        /// Reset each frame to the local player's camera, or to null when there is no local player;
        /// MarkerRaycaster reads it.
        /// </summary>
        public Transform usedTransform;
        public Marker[] markers;

        CameraMovement camMove;

        /// <summary>
        /// Set in Awake, so the most recently awakened handler wins; MapHandler.Init reads it.
        /// </summary>
        public static MarkerHandler Instance;

        /// <summary>
        /// Local players team index.
        /// </summary>
        byte m_LocalPlayerIndex;

        /// <summary>
        /// Handles the network.
        /// </summary>
        PhotonServerHandler m_NetworkHandler;

        private void Awake()
        {
            Instance = this;

            if (PhotonServerConnector.IsNetworkMatch)
            {
                m_NetworkHandler = Object.FindObjectOfType<PhotonServerHandler>();
            }

            for (int i = 0; i < markers.Length; i++)
            {
                // This is the shared material, so cutoff changes made in Update apply to every
                // renderer that uses it.
                markers[i].mat = markers[i].markerObject.GetComponentInChildren<Renderer>().sharedMaterial;
            }
        }

        public void Init()
        {
        }

        void Update()
        {
            usedTransform = null;

            if (Player.localPlayer)
            {
                camMove = Player.localPlayer.m_playerCamera.GetComponentInParent<CameraMovement>();
                usedTransform = Player.localPlayer.m_playerCamera.transform;
            }
            else
                return;

            for (int i = 0; i < markers.Length; i++)
            {
                if (markers[i].active)
                {
                    // Angle between the camera's forward direction and the direction to one unit
                    // above the marker's first child.
                    float ang = Vector3.Angle((markers[i].markerObject.GetChild(0).position + Vector3.up) - usedTransform.position, usedTransform.forward);
                    // Gives 1 within 9 degrees, 0 beyond 10 degrees, and a linear blend between;
                    // for example, 9.5 degrees gives 0.5.
                    float alphaD = Mathf.Clamp(10 - ang, 0, 1);

                    // Reads as: (a camera mover exists and is not aiming down sights) or (placed
                    // under 0.5 s ago). Either case forces the target to 0.
                    if (camMove && !camMove.ADS || markers[i].sinceChange < 0.5f)
                        alphaD = 0;

                    markers[i].sinceChange += Time.deltaTime;

                    // Eases the shader cutoff toward alphaD by Time.deltaTime * 10 of the gap per
                    // frame.
                    markers[i].mat.SetFloat("_Cutoff", Mathf.Lerp(markers[i].mat.GetFloat("_Cutoff"), alphaD, Time.deltaTime * 10));
                }
            }
        }


        public void SyncObjects()
        {
            for (int i = 0; i < markers.Length; i++)
            {
                if (markers[i].active)
                {
                    markers[i].markerObject.gameObject.SetActive(true);
                    // The first child carries the visual; it is moved to the stored position and
                    // faced along the stored normal.
                    markers[i].markerObject.GetChild(0).position = markers[i].position;
                    markers[i].markerObject.GetChild(0).rotation = Quaternion.LookRotation(markers[i].normal);
                }
                else if(markers[i].markerObject)
                    markers[i].markerObject.gameObject.SetActive(false);
            }

            if (InventoryUI.instance)
            {
                // Passing true also finds the MapHandler while the map is inactive, so icons stay
                // current while the map is closed.
                InventoryUI.instance.GetComponentInChildren<MapHandler>(true).ReDrawMarkers();
            }

            if (AngleBarHandler.Instance)
                AngleBarHandler.Instance.SetMarkers(markers);
        }

        public void AddMarker(Vector3 position, Vector3 normal)
        {
            // Update local player index
            m_LocalPlayerIndex = m_NetworkHandler == null ? (byte)0 : (byte)m_NetworkHandler.LocalPlayer.PlayerTeamIndex;

            // Place local marker
            markers[m_LocalPlayerIndex].active = true;
            markers[m_LocalPlayerIndex].position = position;
            markers[m_LocalPlayerIndex].normal = normal;
            // PlaceMarker zeroes the visual's scale so that MarkerVisuals grows it back in.
            markers[m_LocalPlayerIndex].markerObject.GetComponentInChildren<MarkerVisuals>(true).PlaceMarker();
            // Only local placements reset this timer, so only the local player's own marker stays
            // hidden for its first half second.
            markers[m_LocalPlayerIndex].sinceChange = 0;
            SyncObjects();

            // Update network
            if(m_NetworkHandler != null)
            {
                m_NetworkHandler.ClientAddMarker(position, normal);
            }

            // Redraw local markers
            if (InventoryUI.instance)
            {
                InventoryUI.instance.GetComponentInChildren<MapHandler>(true).ReDrawMarkers();
            }
        }

        public void RemoveMarker()
        {
            // Update local player index
            m_LocalPlayerIndex = m_NetworkHandler == null ? (byte)0 : (byte)m_NetworkHandler.LocalPlayer.PlayerTeamIndex;

            // Hide local marker
            markers[m_LocalPlayerIndex].active = false;
            markers[m_LocalPlayerIndex].position = Vector3.zero;
            markers[m_LocalPlayerIndex].normal = Vector3.zero;
            SyncObjects();

            // Update network
            if (m_NetworkHandler != null)
            {
                m_NetworkHandler.ClientRemoveMarker();
            }
        }


        /// <summary>
        /// index must be a valid slot in markers; it selects whose marker is written.
        /// </summary>
        public void AddNetworkMarker(byte index, Vector3 pos, Vector3 normal)
        {
            // Place marker
            markers[index].active = true;
            markers[index].position = pos;
            markers[index].normal = normal;
            markers[index].markerObject.GetComponentInChildren<MarkerVisuals>(true).PlaceMarker();
            SyncObjects();
        }

        public void RemoveNetworkMarker(byte index)
        {
            // Remove marker
            markers[index].active = false;
            markers[index].position = Vector3.zero;
            markers[index].normal = Vector3.zero;
            SyncObjects();
        }
    }
}
