/*
 * Drives one pillar of the closing ring. SetFree reparents the pillar and takes its first child as
 * the cube, which every later step moves or shows, so it must run before Enable or activation.
 * While active, FixedUpdate springs a velocity toward the height the Raycast reports, and Update
 * lifts the cube by it. Stop plays the close animations, then later releases the follow and moves
 * the colliders to layer 12. GoAgain turns them back on, uses layer 9 and makes any later Stop do
 * nothing.
 */
using System.Collections;
using UnityEngine;

public class RingPillar : MonoBehaviour
{
	public Transform pillar;
	private Transform cube;
	public Transform pillarParent;
	private bool hasQuit;
	private float riseVelocity;
	private PhysicsLerp[] forceAnimations;
	private float pillarRiseVelocity;
	private Raycast rayCast;
	private bool isClosed;
	public GameObject anims;
	public bool isActive;
	private float hasBeenActiveFor = 0f;
	private Renderer[] renderers;
	private bool finalRing = false;

	private void Awake()
    {
		rayCast = pillar.GetComponentInChildren<Raycast>(true);
		forceAnimations = GetComponentsInChildren<PhysicsLerp>(true);
		renderers = pillar.GetComponentsInChildren<Renderer>(true);
    }

	public void SetFree()
    {
		pillar.transform.SetParent(pillarParent, true);

		cube = pillar.GetChild(0);
	}

	public void FixedUpdate()
    {
		if (!isActive)
			return;

		// Each fixed step adds the height gap, clamped to ±50, and then damps by 0.9. With a
		// steady 10-unit gap the velocity settles near 90, since v = 0.9 × (v + 10), and the
		// 0.0001 factor in Update turns that into about 0.009 units per second.
		riseVelocity += Mathf.Clamp((rayCast.groundHeight - cube.transform.position.y), -50f, 50f);
		riseVelocity *= .9f;
    }

	private void Update()
	{
		if (!isActive)
			return;

		hasBeenActiveFor += Time.deltaTime;
		cube.transform.localPosition += Vector3.up * this.riseVelocity * Time.deltaTime * 0.0001f;
	}

	public void CloseGate()
    {
		StartCoroutine(PlayCloseAnimations());
	}

	/// <summary>
	/// Waits 2 seconds, then for 60 seconds of fixed steps calls UpdateAnim on every PhysicsLerp,
	/// and switches the anims object on once 5 of those seconds have passed.
	/// </summary>
	private IEnumerator PlayCloseAnimations()
    {
		yield return new WaitForSeconds(2f);

		float t = 0;

		while(t < 60f)
        {
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;

			if(t > 5f && !anims.activeSelf)
            {
				anims.SetActive(true);
			}

			for (int a = 0; a < forceAnimations.Length; ++a)
				forceAnimations[a].UpdateAnim();
		}


    }

	public void Stop()
    {
		if (finalRing)
			return;

		CloseGate();
		isClosed = true;
		hasQuit = true;
		StartCoroutine(DelayStop());
    }

	public void GoAgain()
    {
		finalRing = true;
		Raycast rayCast = pillar.GetComponentInChildren<Raycast>(true);
		rayCast.enabled = true;
		pillar.GetComponent<FollowTransform>().enabled = true;
		CodeAnimationTABG[] animators = pillar.GetComponentsInChildren<CodeAnimationTABG>(true);
		for (int a = 0; a < animators.Length; ++a)
        {
			animators[a].Play();
			Debug.Log("PLAYING IT");
		}

		Collider[] colliders = pillar.GetComponentsInChildren<Collider>(true);
		foreach(Collider collider in colliders)
        {
			collider.gameObject.layer = 9;
        }
			
    }

	private IEnumerator DelayStop()
    {
		// The ring's move sound flag clears 10 seconds after Stop, and the pillar is released 15
		// seconds after that.
		yield return new WaitForSeconds(10f);
		TheRing.Instance.isPlayingMoveSound = false;
		yield return new WaitForSeconds(15f);



		pillar.GetComponent<FollowTransform>().enabled = false;

		Collider[] colliders = pillar.GetComponentsInChildren<Collider>(true);
		foreach (Collider collider in colliders)
		{
			collider.gameObject.layer = 12;
		}

		pillar.GetComponentInChildren<Raycast>(true).enabled = false;
	}

	public void Disable(bool decicive = true)
    {
		
		if (decicive)
			isActive = false;
		if (hasBeenActiveFor < 30f && !decicive)
			return;
	}

	/// <summary>
	/// A decisive call sets isActive, while a non-decisive call only shows the cube when the pillar
	/// is already active.
	/// </summary>
	public void Enable(bool decicive = true)
    {
		if (decicive)
			isActive = true;

		if (!isActive && !decicive)
			return;

		cube.gameObject.SetActive(true);
	}


}
