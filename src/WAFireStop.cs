/*
 * Drives a gun part's shoot animation by writing targetPos. It holds at the current position for
 * holdTime, optionally waits for a reload while the gun is held, then blends back toward the
 * default position over releaseTime. Shoot starts the sequence only when it is not already
 * playing, and by default only once the gun is out of bullets.
 */
using UnityEngine;

public class WAFireStop : MonoBehaviour
{
	public bool onlyOnWhenOfBullets = true;

	public bool releaseWaitForReload = true;

	public float holdTime;

	public float releaseTime;

	[HideInInspector]
	public Vector3 targetPos;

	private Vector3 defaultPos;

	private bool isPlaying;

	private bool reloaded;

	private bool isHeld;

	private Gun gun;

	private bool RemoveSelfIfPickup()
	{
		HoldableObject holdable = GetComponentInParent<HoldableObject>();
		// When a local player exists and the object is not held, the component removes itself at
		// once.
		if (Player.localPlayer && !holdable.isHeld)
		{
			Object.DestroyImmediate(this);
			return true;
		}
		return false;
	}

	private void Start()
	{
		if (!RemoveSelfIfPickup())
		{
			// The default is the local position of a WAOBJ under the same parent.
			defaultPos = base.transform.parent.GetComponentInChildren<WAOBJ>().transform.localPosition;
			gun = GetComponentInParent<Gun>();
			gun.AddReloadAction(ReloadAction);
			HoldableObject holdable = base.transform.GetComponentInParent<HoldableObject>();
			if (holdable && holdable.isHeld)
			{
				isHeld = true;
			}
		}
	}

	private void ReloadAction()
	{
		reloaded = true;
	}

	public void Shoot()
	{
		if (!isPlaying)
		{
			if (!onlyOnWhenOfBullets || gun.bullets <= 0)
			{
				StartCoroutine(PlayShootSequence());
			}
		}
		else
		{
			Debug.LogError("You are shooting faster than the animation can play. Animation skipped. Please decrease the fire rate or the length of this nodes animation.");
		}
	}

	private System.Collections.IEnumerator PlayShootSequence()
	{
		reloaded = false;
		isPlaying = true;
		float t = 0f;
		while (t < holdTime)
		{
			targetPos = base.transform.localPosition;
			t += Time.deltaTime;
			yield return null;
		}
		// Skipped unless the gun is held, so an unheld gun releases right after holdTime.
		while (releaseWaitForReload && !reloaded && isHeld)
		{
			targetPos = base.transform.localPosition;
			yield return null;
		}
		t = 0f;
		while (t < releaseTime)
		{
			targetPos = Vector3.Lerp(base.transform.localPosition, defaultPos, t / releaseTime);
			t += Time.deltaTime;
			yield return null;
		}
		targetPos = Vector3.zero;
		isPlaying = false;
		reloaded = false;
	}
}
