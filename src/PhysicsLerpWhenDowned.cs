/*
 * Each frame, sets the sibling PhysicsLerpToLocalPosition to aim at m_downedTarget while the local
 * player is downed but not dead, and at m_notDownedTarget otherwise. It needs that component on
 * the same object, and the PlayerDeath found on the local player once it exists.
 */
using UnityEngine;

public class PhysicsLerpWhenDowned : MonoBehaviour
{
    public Vector3 m_downedTarget = Vector3.zero;
    public Vector3 m_notDownedTarget = Vector3.zero;

    PhysicsLerpToLocalPosition m_lerper;
    PlayerDeath m_playerDeath;

    void Start()
    {
        m_lerper = GetComponent<PhysicsLerpToLocalPosition>();

        if(Player.localPlayer)
        {
            m_playerDeath = Player.localPlayer.transform.root.GetComponent<PlayerDeath>();
        }
        m_lerper.targetPosition = m_notDownedTarget;
    }

    void Update()
    {
        if (!Player.localPlayer) return;
        if (!m_playerDeath)
        {
            m_playerDeath = Player.localPlayer.transform.root.GetComponent<PlayerDeath>();
        }
        if (m_playerDeath.isDown && !m_playerDeath.dead)
        {
            m_lerper.targetPosition = m_downedTarget;
        }
        else
        {
            m_lerper.targetPosition = m_notDownedTarget;
        }
    }

}
