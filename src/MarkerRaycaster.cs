/*
 * When the place-marker action is pressed and a local player exists, is not in UI or chat, and has
 * control, casts from the camera transform that the MarkerHandler on this object keeps. A hit
 * within 2 units places the marker 0.3 units off the surface along its normal. Otherwise a
 * 0.5-radius sphere cast from 2.5 units ahead, with a range of 5000, places it along the view
 * line. If nothing is hit, the local marker is removed.
 */
using Landfall.Network;
using UnityEngine;

public class MarkerRaycaster : MonoBehaviour
{
    MarkerHandler markerHandler;

    public LayerMask mask;

    TABGInput.PlayerActions m_playerActions;

    void Start()
    {
        markerHandler = GetComponent<MarkerHandler>();
        m_playerActions = TABGInput.PlayerActions.Instance;
    }

    void Update()
    {
        if (m_playerActions.PlaceMarker.WasPressed && Player.localPlayer && !Player.localPlayer.m_inUI && !TABGChat.inChat)
        {
            Transform usedTransform = markerHandler.usedTransform;
            // Without control, the press is ignored entirely; it neither places nor removes a
            // marker.
            if(Player.localPlayer && !Player.localPlayer.GetComponent<HasControl>().hasControl)
            {
                return;
            }

            RaycastHit hit;
            Ray ray = new Ray(usedTransform.position,usedTransform.forward);
            Physics.Raycast(ray, out hit, 2,mask);
            if (hit.transform)
            {
                markerHandler.AddMarker(hit.point + hit.normal * 0.3f,Vector3.up);
                return;
            }

            ray = new Ray(usedTransform.position + usedTransform.forward * 2.5f, usedTransform.forward);
            Physics.SphereCast(ray,0.5f, out hit, 5000, mask);
            if(hit.transform)
            {
                // Uses the point on the aim line at the hit distance rather than the sphere's
                // contact point. For example, with the camera at the origin facing +z and a hit at
                // (1, 0, 100), the point is about (0, 0, 100.005).
                Vector3 dist = usedTransform.position + usedTransform.forward * Vector3.Distance(usedTransform.position, hit.point);
                markerHandler.AddMarker(dist + hit.normal, Vector3.up);
                return;
            }

            markerHandler.RemoveMarker();
        }
    }
}
