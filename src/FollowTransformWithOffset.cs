/*
 * Keeps this object at a Pickup's position plus a fixed world offset, and destroys the object once
 * that target no longer exists.
 */
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FollowTransformWithOffset : MonoBehaviour
{
    private void LateUpdate()
    {
        if (this.m_target == null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
            return;
        }
        // Runs in LateUpdate, so it uses the target's position after this frame's Update moves.
        base.transform.position = this.m_target.transform.position + this.m_worldOffset;
    }

    private void OnPreRender()
    {
        if (this.m_target == null)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    public Vector3 m_worldOffset;

    public Pickup m_target;
}
