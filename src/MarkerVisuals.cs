/*
 * Animates the marker's scale with a damped spring. The target scale is 1 + distScale, where
 * distScale = (clamp(distance, 25, 1000) - 25) * 0.1. For example, at 125 m the target is 11; with
 * no local player it is 101.
 */
using UnityEngine;

public class MarkerVisuals : MonoBehaviour
{
    Vector3 scaleVelocity;

    public bool isActive;

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
    }

    void FixedUpdate()
    {
        float distScale = 100;
        if (Player.localPlayer)
        {
            distScale = (Mathf.Clamp(Vector3.Distance(Player.localPlayer.m_torso.transform.position, transform.position), 25, 1000) - 25) * 0.1f;
        }

        if (isActive)
        {
            // Adds the gap to the target to the spring velocity; the velocity is damped by 0.8
            // each fixed step, and 0.2 of it is applied.
            scaleVelocity += (Vector3.one + (Vector3.one * distScale)) - transform.localScale;
        }

        scaleVelocity *= 0.8f;
        transform.localScale = (transform.localScale + scaleVelocity * 0.2f);
    }

    public void PlaceMarker()
    {
        // Zeroing the scale makes the spring grow the marker in from nothing.
        transform.localScale = Vector3.zero;
        isActive = true;
    }
}
