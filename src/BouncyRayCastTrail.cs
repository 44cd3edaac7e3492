/*
 * Sweeps the path the projectile covered since the last frame with a raycast. Hits on layers 9 or
 * 12, while bounces remain, reflect the velocity and snap the projectile to the hit point, with an
 * effect and a ground-based sound. Every other hit goes to ProjectileHit.
 */
using UnityEngine;

public class BouncyRayCastTrail : MonoBehaviour
{
	private ProjectileHit projectileHit;

	private Vector3 lastPosition;

	private SpawnerHolder spawnerHolder;

	public LayerMask mask;

	public int bounceEffectID = -1;

	public int bouncesAllowed = 10;

	private MoveTransform moveTrans;

	private BulletHitSfx sfx;

	private void Start()
	{
		projectileHit = GetComponent<ProjectileHit>();
		spawnerHolder = GetComponent<SpawnerHolder>();
		lastPosition = base.transform.position;
		moveTrans = GetComponent<MoveTransform>();
		sfx = GetComponent<BulletHitSfx>();
	}

	private void LateUpdate()
	{
		Vector3 movement = base.transform.position - lastPosition;
		Ray ray = new Ray(lastPosition, movement);
		// The ray runs from the last position along this frame's movement, with a length equal to
		// the distance moved.
		RaycastHit[] hits = Physics.RaycastAll(ray, Vector3.Distance(base.transform.position, lastPosition), mask);
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		for (int i = 0; i < hits.Length; i++)
		{
			if (!hits[i].collider)
			{
				continue;
			}
			if ((hits[i].collider.gameObject.layer == 9 || hits[i].collider.gameObject.layer == 12) && bouncesAllowed > 0)
			{
				moveTrans.velocity = Vector3.Reflect(moveTrans.velocity, hits[i].normal);
				base.transform.position = hits[i].point;
				// At zero, hits on layers 9 and 12 fall to the else branch as normal hits.
				bouncesAllowed--;
				ParticlePlayer.PlayEffect(bounceEffectID, hits[i].point, hits[i].normal, null);
				if (sfx)
				{
					sfx.PlaySound(TagToGroundID.GetGroundID(hits[i].collider.transform.tag), hits[i].point);
				}
				break;
			}
			else
			{
				projectileHit.Hit(hits[i]);
			}
		}
		// Recorded after any snap, so the next ray starts at the bounce point.
		lastPosition = base.transform.position;
	}
}
