/*
 * Each LateUpdate, casts a ray over the distance the object moved since the last frame and passes
 * the first hit against mask to ProjectileHit. This catches colliders that a fast object would
 * otherwise pass through between frames.
 */
using UnityEngine;

public class RaycastTrail : MonoBehaviour
{
	private ProjectileHit projectileHit;

	private Vector3 lastPosition;

	private SpawnerHolder spawnerHolder;

	private SpawnerHolder holdable;

	public LayerMask mask;

	private void Start()
	{
		projectileHit = GetComponent<ProjectileHit>();
		spawnerHolder = GetComponent<SpawnerHolder>();
		lastPosition = base.transform.position;
		holdable = GetComponent<SpawnerHolder>();
	}

	private void LateUpdate()
	{
		Vector3 movement = base.transform.position - lastPosition;
		Ray ray = new Ray(lastPosition, movement);
		Physics.Raycast(ray, out RaycastHit hitInfo, Vector3.Distance(base.transform.position, lastPosition), (int)mask);
		if (hitInfo.collider)
		{
			// A hit on the root of the spawner's own hierarchy is logged as an error rather than
			// reported.
			if (!holdable || !holdable.spawner || !(holdable.spawner == hitInfo.transform.root))
			{
				projectileHit.Hit(hitInfo);
			}
			else
			{
				UnityEngine.Debug.LogError($"{base.transform.name}hit itself. This should never happen. Contanct your closest Pat");
			}
		}
		// Updated after the cast, so the next frame's ray starts where this one ended.
		lastPosition = base.transform.position;
	}
}
