/*
 * Pins a projectile to what it hits. Start stops ProjectileHit from destroying it and registers
 * itself for Stick. Stick freezes movement and stores a local offset and facing, which LateUpdate
 * re-applies so the projectile follows a moving target.
 */
using UnityEngine;
public class ProjectileHitSticky : MonoBehaviour
{
	private ProjectileHit hit;

	public Transform stuckTransform;

	private Vector3 stuckPos;

	private Vector3 stuckRot;

	private MoveTransform move;

	private void Start()
	{
		move = GetComponent<MoveTransform>();
		hit = GetComponent<ProjectileHit>();
		hit.destroyOnHit = false;
		hit.PHSticky = this;
	}

	private void LateUpdate()
	{
		if (stuckTransform)
		{
			base.transform.position = stuckTransform.TransformPoint(stuckPos);
			base.transform.rotation = Quaternion.LookRotation(stuckTransform.TransformDirection(stuckRot));
		}
	}

	public void Stick(RaycastHit rayCastHit)
	{
		base.transform.position = rayCastHit.point;
		move.enabled = false;
		stuckTransform = rayCastHit.transform;
		stuckPos = stuckTransform.InverseTransformPoint(base.transform.position);
		stuckRot = stuckTransform.InverseTransformDirection(base.transform.forward);
	}
}
