/*
 * Holds a PlayerDeath reference; its per-frame Update does nothing.
 */
using UnityEngine;

public class PlayerDeathDebugger : MonoBehaviour
{
    public PlayerDeath m_playerDeath;

    private void Update()
    {
    }
}
