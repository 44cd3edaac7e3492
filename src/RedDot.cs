/*
 * Moves a red-dot reticle on a held weapon to follow the local camera's offset from the sight.
 * Start destroys the component, hiding the dot and lens, unless it sits under a held TABGWeapon;
 * it then takes the dot's parent as the projection origin and finds the local player's camera and
 * CameraMovement. LateUpdate shows the lens only while aiming down sights, and hides the dot once
 * its projected position leaves the minPos–maxPos box.
 */
using System;
using UnityEngine;

public class RedDot : MonoBehaviour
{
	private void Start()
	{
		TABGWeapon weapon = base.GetComponentInParent<TABGWeapon>();
		if (weapon)
		{
			HoldableObject holdable = weapon.GetComponent<HoldableObject>();
			if (!holdable || !holdable.isHeld)
			{
				this.DisableSelf();
				return;
			}
		}
		else
		{
			this.DisableSelf();
			return;
		}
		// Without a dot there is nothing to place; camera stays null, so LateUpdate always returns
		// early.
		if (!this.dotTransform)
		{
			return;
		}
		if (this.dotTransform)
		{
			this.dotOrigin = this.dotTransform.parent;
		}
		Player localPlayer = Player.localPlayer;
		if (localPlayer)
		{
			this.camera = localPlayer.m_playerCamera.transform;
			this.camMove = Player.localPlayer.GetComponentInChildren<CameraMovement>();
		}
	}

	private void DisableSelf()
	{
		if (this.dotTransform)
		{
			this.dotTransform.gameObject.SetActive(false);
		}
		if (this.lens)
		{
			this.lens.gameObject.SetActive(false);
		}
		UnityEngine.Object.Destroy(this);
	}

	private void LateUpdate()
	{
		if (this.camera == null)
		{
			return;
		}
		if (!this.dotTransform)
		{
			return;
		}
		// If there is no CameraMovement or lens, the aiming check is skipped and the dot is placed
		// every frame.
		if (this.camMove && this.lens)
		{
			if (this.camMove.ADS)
			{
				if (!this.lens.gameObject.activeSelf)
				{
					this.lens.gameObject.SetActive(true);
				}
			}
			else
			{
				if (this.dotTransform.gameObject.activeSelf)
				{
					this.dotTransform.gameObject.SetActive(false);
				}
				if (this.lens.gameObject.activeSelf)
				{
					this.lens.gameObject.SetActive(false);
				}
				return;
			}
		}
		// Takes the camera position in the dot parent's local space and drops z, projecting it
		// onto the parent's XY plane; for example, a camera 0.01 right of centre puts the dot at x
		// 0.01.
		Vector3 localCameraPos = this.dotOrigin.InverseTransformPoint(this.camera.position);
		this.dotTransform.localPosition = new Vector3(localCameraPos.x, localCameraPos.y, 0f);
		if (this.dotTransform.localPosition.x > this.maxPos.x || (this.dotTransform.localPosition.y > this.maxPos.y || (this.dotTransform.localPosition.x < this.minPos.x || this.dotTransform.localPosition.y < this.minPos.y)))
		{
			this.dotTransform.gameObject.SetActive(false);
			return;
		}
		this.dotTransform.gameObject.SetActive(true);
	}

	public Transform dotTransform;

	public GameObject lens;

	private CameraMovement camMove;

	private Transform camera;

	public Vector2 maxPos;

	public Vector2 minPos;

	private Transform dotOrigin;

	public float FOV;
}
