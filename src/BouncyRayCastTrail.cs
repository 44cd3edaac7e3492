/*
 * Sweeps the path the projectile covered since the last frame with a raycast. Hits on layers 9 or
 * 12, while bounces remain, reflect the velocity and snap the projectile to the hit point, with an
 * effect and a ground-based sound. Every other hit goes to ProjectileHit.
 */
using UnityEngine;

public class BouncyRayCastTrail : MonoBehaviour
{
	private ProjectileHit hit;

	private Vector3 lastPosition;

	private SpawnerHolder spawnerHolder;

	public LayerMask mask;

	public int bounceEffectID = -1;

	public int bouncesAllowed = 10;

	private MoveTransform moveTrans;

	private BulletHitSfx sfx;

	private void Start()
	{
		hit = GetComponent<ProjectileHit>();
		spawnerHolder = GetComponent<SpawnerHolder>();
		lastPosition = base.transform.position;
		moveTrans = GetComponent<MoveTransform>();
		sfx = GetComponent<BulletHitSfx>();
	}

	private void LateUpdate()
	{
		Vector3 vector = base.transform.position - lastPosition;
		Ray ray = new Ray(lastPosition, vector);
		// The ray runs from the last position along this frame's movement, with a length equal to
		// the distance moved.
		RaycastHit[] array = Physics.RaycastAll(ray, Vector3.Distance(base.transform.position, lastPosition), mask);
		System.Array.Sort(array, (a, b) => a.distance.CompareTo(b.distance));
		for (int i = 0; i < array.Length; i++)
		{
			if (!array[i].collider)
			{
				continue;
			}
			if ((array[i].collider.gameObject.layer == 9 || array[i].collider.gameObject.layer == 12) && bouncesAllowed > 0)
			{
				moveTrans.velocity = Vector3.Reflect(moveTrans.velocity, array[i].normal);
				base.transform.position = array[i].point;
				// At zero, hits on layers 9 and 12 fall to the else branch as normal hits.
				bouncesAllowed--;
				ParticlePlayer.PlayEffect(bounceEffectID, array[i].point, array[i].normal, null);
				if ((bool)sfx)
				{
					sfx.PlaySound(TagToGroundID.GetGroundID(array[i].collider.transform.tag), array[i].point);
				}
				break;
			}
			else
			{
				hit.Hit(array[i]);
			}
		}
		// Recorded after any snap, so the next ray starts at the bounce point.
		lastPosition = base.transform.position;
	}
}
