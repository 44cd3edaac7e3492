/*
 * Sweeps a moving projectile's path in each LateUpdate, from last frame's position to the current
 * one. Every collider crossed is passed to ProjectileHit in order of distance, and damage is
 * halved after each hit, so passing through objects weakens the shot. A hit on the projectile's
 * own spawner root is logged instead of applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RaycastAllTrail : MonoBehaviour
{
	private void Start()
	{
		this.projectileHit = base.GetComponent<ProjectileHit>();
		this.spawnerHolder = base.GetComponent<SpawnerHolder>();
		this.lastPosition = base.transform.position;
		this.holdable = base.GetComponent<SpawnerHolder>();
	}

	private void LateUpdate()
	{
		Vector3 direction = (base.transform.position - this.lastPosition).normalized;
		Ray ray = new Ray(this.lastPosition, direction);
		// RaycastAll returns hits in no set order, which is why they are sorted next. With no
		// movement the cast length is zero, so nothing is hit.
		RaycastHit[] hits = Physics.RaycastAll(ray, Vector3.Distance(base.transform.position, this.lastPosition), this.mask);
		List<RaycastHit> hitList = new List<RaycastHit>();
		for (int i = 0; i < hits.Length; i++)
		{
			hitList.Add(hits[i]);
		}
		hitList.Sort((RaycastHit hit1, RaycastHit hit2) => Vector3.Distance(hit1.point, this.lastPosition).CompareTo(Vector3.Distance(hit2.point, this.lastPosition)));
		hits = hitList.ToArray();
		for (int j = 0; j < hits.Length; j++)
		{
			if (hits[j].collider)
			{
				if (!this.holdable || !this.holdable.spawner || this.holdable.spawner != hits[j].transform.root)
				{
					this.projectileHit.Hit(hits[j]);
					// Each hit halves the damage for the next one; for example, three colliders
					// take 100, then 50, then 25.
					this.projectileHit.damage *= 0.5f;
				}
				else
				{
					Debug.LogError(base.transform.name + "hit itself. This should never happen. Contanct your closest Ezra");
				}
			}
		}
		this.lastPosition = base.transform.position;
	}

	private ProjectileHit projectileHit;

	private Vector3 lastPosition;

	private SpawnerHolder spawnerHolder;

	private SpawnerHolder holdable;

	public LayerMask mask;
}
