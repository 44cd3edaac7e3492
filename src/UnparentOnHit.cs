/*
 * On start, registers itself as the unparent target of the parent ProjectileHit.
 */
using UnityEngine;

public class UnparentOnHit : MonoBehaviour
{
	private void Start()
	{
		GetComponentInParent<ProjectileHit>().unparent = this;
	}
}
