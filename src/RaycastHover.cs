/*
 * Hover force for a car. Only while the driver seat is occupied, it casts down from 2 units above
 * this point, as far as the time of forceCurve's last key. On a hit it pushes the parent Rigidbody
 * upward by the curve value at the hit distance times forceMultiplier.
 */
using UnityEngine;

public class RaycastHover : MonoBehaviour
{
	private void Start()
	{
		this.rig = base.GetComponentInParent<Rigidbody>();
		this.car = base.GetComponentInParent<Car>();
	}

	private void FixedUpdate()
	{
		if (!this.car.driverSeat.occupant)
		{
			return;
		}
		Ray ray = new Ray(base.transform.position + Vector3.up * 2f, Vector3.down);
		// height stays 1000 when nothing is hit within range.
		this.height = 1000f;
		this.heightThisFrame = this.forceCurve.keys[this.forceCurve.keys.Length - 1].time;
		RaycastHit raycastHit;
		Physics.Raycast(ray, out raycastHit, this.forceCurve.keys[this.forceCurve.keys.Length - 1].time, this.mask);
		if (raycastHit.transform)
		{
			this.height = raycastHit.distance;
			this.rig.AddForceAtPosition(Vector3.up * this.forceCurve.Evaluate(this.height) * this.forceMultiplier, base.transform.position, ForceMode.Acceleration);
			// Damps only the vertical velocity, keeping 99.5% of it per physics step while over
			// ground.
			this.rig.velocity = new Vector3(this.rig.velocity.x, this.rig.velocity.y * 0.995f, this.rig.velocity.z);
		}
	}

	private Car car;

	public AnimationCurve forceCurve;

	private Rigidbody rig;

	public LayerMask mask;

	public float height;

	public float forceMultiplier = 1f;

	private float heightThisFrame;
}
