/*
 * Decides each managed update whether the character is ragdolling, from a fall timer, swimming and
 * death. While it is, notRagdollMultiplier is zero; otherwise it climbs back to 1. Each frame that
 * value is written into every rigidbody's drag handler, and colliders lose their physics material
 * while it is below 0.5. Fall lengthens the timer but is ignored during the first second of
 * lifeCounter. Start must run first, since it caches the colliders, their default materials and
 * the holder's lists that the update indexes.
 */
using System.Collections.Generic;
using UnityEngine;

public class RagdollHandler : ManagedUpdateObject
{
	[HideInInspector]
	public bool isRagdoll;

	private RigidbodyHolder rigs;

	private Collider[] colliders;

	/// <summary>
	/// Matches colliders index for index, so the original material can be put back once the
	/// multiplier reaches 0.5.
	/// </summary>
	private PhysicMaterial[] defaultMats;

	private StandingDataHandler standingData;

	private PlayerDeath death;

	private Swimming swimming;

	[HideInInspector]
	public float timeToFall;

	private float lifeCounter;

	private List<Rigidbody> m_rigidbodies;

	private List<DragHandler> m_dragHandlers;

	public float notRagdollMultiplier = 1f;

	protected override void Start()
	{
		standingData = GetComponent<StandingDataHandler>();
		rigs = GetComponent<RigidbodyHolder>();
		colliders = GetComponentsInChildren<Collider>();
		defaultMats = new PhysicMaterial[colliders.Length];
		for (int i = 0; i < colliders.Length; i++)
		{
			defaultMats[i] = colliders[i].sharedMaterial;
		}
		death = GetComponent<PlayerDeath>();
		swimming = GetComponent<Swimming>();
		// These are the holder's own list objects, refilled in place, so weapon rigs added later
		// show up here, with rigidbody and drag handler at the same index.
		m_rigidbodies = rigs.AllRigs;
		m_dragHandlers = rigs.DragHandlers;
		base.Start();
	}

	public override void ManagedUpdate()
	{
		if (swimming && swimming.isSwimming)
		{
			timeToFall = -1f;
		}
		// In the air the timer only counts down to 0.5 and then holds there, so the body stays
		// ragdolled until it is grounded. For example, Fall(2) in mid-air counts down to 0.5 and
		// waits for landing.
		if (timeToFall > 0.5f || standingData.isGrounded)
		{
			timeToFall -= Time.deltaTime;
		}
		if (timeToFall > 0f || death.dead)
		{
			notRagdollMultiplier = 0f;
			isRagdoll = true;
		}
		else
		{
			// Recovers at 0.3 per second, so going from 0 to 1 takes about 3.3 s, and the collider
			// materials return after about 1.67 s.
			notRagdollMultiplier += Time.deltaTime * 0.3f;
			notRagdollMultiplier = Mathf.Clamp(notRagdollMultiplier, 0f, 1f);
			isRagdoll = false;
		}
		for (int i = 0; i < m_rigidbodies.Count; i++)
		{
			Rigidbody rigidbody = m_rigidbodies[i];
			if (rigidbody)
			{
				DragHandler dragHandler = m_dragHandlers[i];
				if (dragHandler)
				{
					dragHandler.dragAmount = notRagdollMultiplier;
				}
			}
		}
		for (int j = 0; j < colliders.Length; j++)
		{
			if (colliders[j])
			{
				if (notRagdollMultiplier < 0.5f)
				{
					colliders[j].sharedMaterial = null;
				}
				else
				{
					colliders[j].sharedMaterial = defaultMats[j];
				}
			}
		}
		// Capping each frame at 0.03 s means one long frame cannot skip the one-second grace
		// period.
		lifeCounter += Mathf.Clamp(Time.deltaTime, 0f, 0.03f);
	}

	public void Fall(float time)
	{
		// Only lengthens the timer, never shortens it, and only once lifeCounter has reached 1.
		if (!(lifeCounter < 1f) && time > timeToFall)
		{
			timeToFall = time;
		}
	}
}
