/*
 * Each LateUpdate casts 5000 units straight down against mask and stores the hit height plus
 * offset, along with the surface normal. The AddOffset coroutine lowers offset by one unit per
 * second, down to -70, while the component stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Raycast : MonoBehaviour
{
	private void Start()
	{
	}

	private void LateUpdate()
	{
		Ray ray = new Ray(base.transform.position, Vector3.down);
		RaycastHit groundHit;
		Physics.Raycast(ray, out groundHit, 5000f, this.mask);
		if (groundHit.transform)
		{
			this.groundHeight = groundHit.point.y + this.offset;
			this.normal = groundHit.normal;
			return;
		}
		// With no hit, a fixed height of 120 plus offset is used, and normal keeps its last value.
		this.groundHeight = 120f + this.offset;
	}

	public IEnumerator AddOffset()
	{
		while (this.offset > -70f && base.enabled)
		{
			this.offset -= Time.deltaTime;
			yield return null;
		}
		yield break;
	}

	public LayerMask mask;

	public float groundHeight;

	public Vector3 normal;

	private float offset;
}
