using UnityEngine;

public class PhysicsFaker : MonoBehaviour
{
    public float gravity = 9.81f;
    public float groundOffset = 0.05f;
    public LayerMask groundMask = ~0;

    private float m_fallSpeed;
    private bool m_grounded;

    private void FixedUpdate()
    {
        if (m_grounded)
        {
            return;
        }
        float dt = Time.fixedDeltaTime;
        m_fallSpeed += gravity * dt;
        float step = m_fallSpeed * dt;
        RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position, Vector3.down), step + groundOffset, groundMask);
        float closest = float.MaxValue;
        for (int i = 0; i < hits.Length; i++)
        {
            if (IsOwn(hits[i].transform) || hits[i].distance >= closest)
            {
                continue;
            }
            closest = hits[i].distance;
        }
        if (closest < float.MaxValue)
        {
            transform.position += Vector3.down * Mathf.Max(0f, closest - groundOffset);
            m_fallSpeed = 0f;
            m_grounded = true;
        }
        else
        {
            transform.position += Vector3.down * step;
        }
    }

    private bool IsOwn(Transform t)
    {
        while (t)
        {
            if (t == transform)
            {
                return true;
            }
            t = t.parent;
        }
        return false;
    }
}
