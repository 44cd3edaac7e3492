/*
 * Flies this object freely while the component is enabled, with control switched off on the root's
 * HasControl until it is disabled. Movement keys add camera-relative steps to a velocity that
 * FixedUpdate damps.
 */
using Landfall.Network;
using TABGPhoton.Common;
using UnityEngine;

public class GodCam : MonoBehaviour
{
	HasControl hasControl;
	public Vector3 velocity = Vector3.zero;
	void OnEnable()
	{
		if(!this.hasControl)
		{
			this.hasControl = base.transform.root.GetComponent<HasControl>();
		}
		this.hasControl.hasControl = false;
	}

	void OnDisable()
	{
		this.hasControl.hasControl = true;
	}

	void Update()
	{
		// Holding Shift doubles the amount each held key adds.
		int speed = 1;
		if (Input.GetKey(KeyCode.LeftShift))
		{
			speed = 2; 
		}
		if (Input.GetKey(KeyCode.W))
		{
			this.velocity += Player.localPlayer.m_playerCamera.transform.forward * speed;
		}
		if (Input.GetKey(KeyCode.S))
		{
			this.velocity += -Player.localPlayer.m_playerCamera.transform.forward * speed;
		}
		if (Input.GetKey(KeyCode.A))
		{
			this.velocity += -Player.localPlayer.m_playerCamera.transform.right * speed;
		}
		if (Input.GetKey(KeyCode.D))
		{
			this.velocity += Player.localPlayer.m_playerCamera.transform.right * speed;
		}
		if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.E))
		{
			this.velocity += Vector3.up * speed;
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.Q))
		{
			this.velocity += -Vector3.up * speed;
		}

		// Each frame a held key adds 1 (or 2) to velocity, and the position moves by velocity ×
		// deltaTime × 0.2.
		this.transform.position += this.velocity * Time.deltaTime * .2f;
	}

	void FixedUpdate()
	{
		// With no keys held, velocity falls to about 60% after 10 physics steps (0.95^10 ≈ 0.60).
		this.velocity *= 0.95f;
	}
}
