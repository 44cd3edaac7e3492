/*
 * Pushes every rigidbody of a character by the same knockback. Forces above 200 are cut to a
 * tenth, then multiplied by 20 as mass-independent acceleration. For example, 300 becomes 30, and
 * each rigidbody gets 600.
 */
using System.Collections.Generic;
using UnityEngine;
public class PlayerKnockback : MonoBehaviour
{
	private RigidbodyHolder allRigs;

	private StandingDataHandler standing;

	private WeaponHandler weapons;

	private List<Rigidbody> m_rigidbodies;

	private void Start()
	{
		allRigs = GetComponent<RigidbodyHolder>();
		standing = GetComponent<StandingDataHandler>();
		weapons = GetComponent<WeaponHandler>();
		m_rigidbodies = allRigs.AllRigs;
	}

	private void Update()
	{
	}

	public void AddForce(Vector3 force, Rigidbody rig)
	{
		if (force.magnitude > 200f)
		{
			force *= 0.1f;
		}
		int i = 0;
		for (int count = m_rigidbodies.Count; i < count; i++)
		{
			Rigidbody currentRig = m_rigidbodies[i];
			float forceMultiplier = 1f;
			if (rig && rig == currentRig)
			{
				forceMultiplier *= 1f;
			}
			currentRig.AddForce(force * forceMultiplier * 20f, ForceMode.Acceleration);
		}
	}
}
