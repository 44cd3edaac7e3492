/*
 * Each frame, sets the sibling PhysicsScaler's target to m_downedTarget whenever the local player
 * is down, with no dead check, and to m_notDownedTarget otherwise.
 */
using UnityEngine;

public class PhysicsScaleWhenDowned : MonoBehaviour
{
    public float m_downedTarget = 1.2f;
    public float m_notDownedTarget = 1f;

    PhysicsScaler m_scaler;
    PlayerDeath m_playerDeath;

    void Start()
    {
        m_scaler = GetComponent<PhysicsScaler>();

        if (Player.localPlayer)
        {
            m_playerDeath = Player.localPlayer.transform.root.GetComponent<PlayerDeath>();
        }

        m_scaler.targetScale = m_notDownedTarget;
    }

    private void Update()
    {
        if (!Player.localPlayer) return;
        if (!m_playerDeath)
        {
            m_playerDeath = Player.localPlayer.transform.root.GetComponent<PlayerDeath>();
        }
        if (m_playerDeath.isDown)
        {
            m_scaler.targetScale = m_downedTarget;
        }
        else
        {
            m_scaler.targetScale = m_notDownedTarget;
        }
    }
}
