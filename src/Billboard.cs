/*
 * Each late frame, turns this object to match the local player's camera orientation, so it always
 * faces the screen.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private Camera m_camera;

	private void Start()
	{
		// Without a local player at start, the camera stays unset and the object never turns.
		if (Player.localPlayer)
		{
			m_camera = Player.localPlayer.m_playerCamera.GetComponent<Camera>();
		}
	}

	private void LateUpdate()
	{
		if (m_camera)
		{
			base.transform.LookAt(base.transform.position + m_camera.transform.rotation * Vector3.forward, m_camera.transform.rotation * Vector3.up);
		}
	}
}
