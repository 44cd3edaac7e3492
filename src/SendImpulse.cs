/*
 * Pulse adds a scale kick through PhysicsScaler. Each frame the lerp target switches to m_showPos
 * while the local player is down but not dead, and to m_hidePos otherwise.
 */
using UnityEngine;

public class SendImpulse : MonoBehaviour
{
	public float m_interval = 1f;
	public float m_force = 5f;
	public Vector3 m_hidePos;
	public Vector3 m_showPos;
	private float m_counter;
	private PhysicsScaler m_scaler;
	private PlayerDeath m_playerDeath;
	private PhysicsLerpToLocalPosition m_lerper;

	private void Start()
	{
		m_scaler = GetComponent<PhysicsScaler>();
		if (Player.localPlayer)
		{
			// Looked up at Start; Update retries the lookup while it is still missing.
			m_playerDeath = Player.localPlayer.GetComponent<PlayerDeath>();
		}

		m_lerper = GetComponent<PhysicsLerpToLocalPosition>();
	}

	public void Pulse()
	{
		m_scaler.AddForce(m_force);
	}

	private void Update()
	{
		if (!m_lerper)
		{
			return;
		}

		if (m_playerDeath == null && Player.localPlayer)
		{
			m_playerDeath = Player.localPlayer.GetComponent<PlayerDeath>();
		}

		if (m_playerDeath != null && m_playerDeath.isDown && !m_playerDeath.dead)
		{
			m_lerper.targetPosition = m_showPos;
		}
        else
        {
			m_lerper.targetPosition = m_hidePos;
		}
	}
}
