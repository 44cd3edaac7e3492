/*
 * Enables the attached camera only for the local player, while TurnOff disables it for anyone.
 */
using UnityEngine;

public class ScopeCam : MonoBehaviour
{
	private Camera m_camera;

	private void Awake()
	{
		m_camera = GetComponent<Camera>();
	}

	public void TurnOn(Player player)
	{
		if (Player.localPlayer != player)
		{
			return;
		}

		m_camera.enabled = true;
	}

	public void TurnOff()
	{
		m_camera.enabled = false;
	}
}
