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
			Rigidbody rig2 = m_rigidbodies[i];
			float num = 1f;
			if ((bool)rig && rig == rig2)
			{
				num *= 1f;
			}
			rig2.AddForce(force * num * 20f, ForceMode.Acceleration);
		}
	}
}
