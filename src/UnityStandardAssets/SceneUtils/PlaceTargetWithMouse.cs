/*
 * On each left click, casts a ray from the main camera through the mouse, moves this object to the
 * hit surface, and sends SetTarget to setTargetOn.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public GameObject setTargetOn;
        public float surfaceOffset = 1.5f;   // adjust so the target doesn't c-clip into the ground when placed.
     

        void Update()
        {
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }

            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            // Clicks that hit nothing leave the object where it is.
            if (!Physics.Raycast(ray, out hitInfo))
            {
                return;
            }

            // Offset along the surface normal, e.g. flat ground with offset 1.5 places it 1.5
            // above the hit point.
            transform.position = hitInfo.point + hitInfo.normal*surfaceOffset;

            if (setTargetOn != null)
                setTargetOn.SendMessage("SetTarget", transform);
        }
    }
}
