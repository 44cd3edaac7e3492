/*
 * Uses the share of the root's CollisionCheckers touched within the last 0.3 seconds as a grounded
 * factor. That factor scales a per-step damping of every root rigidbody and an upright torque on
 * this one.
 */
using UnityEngine;

public class DoggoMovement : MonoBehaviour
{
	CollisionChecker[] checkers;
	private Rigidbody rig;
	MovementHandler move;

	private Rigidbody[] rigs;
    public float drag = 0.1f;
	void Start ()
	{
		move = transform.root.GetComponent<MovementHandler> ();
		rigs = transform.root.GetComponentsInChildren<Rigidbody> ();
		checkers = transform.root.GetComponentsInChildren<CollisionChecker> ();
		rig = GetComponent<Rigidbody> ();
	}
	
	void FixedUpdate ()
	{
		float grounded = 1f;

		grounded = 0;
		for (int i = 0; i < checkers.Length; i++) {
			if (checkers [i].sinceGrounded < 0.3f) {
				// For example, 3 of 4 checkers grounded gives 0.75, so with drag 0.1 velocities
				// keep 92.5% each step.
				grounded += (1f / checkers.Length);
			}
		}
		foreach (var r in rigs)
        {
            r.velocity *= (1f - drag * grounded);
            r.angularVelocity *= (1f - drag * grounded);
        }
        // The torque grows with the tilt angle in degrees, around the axis that turns local up
        // back to world up.
        rig.AddTorque (Vector3.Angle(transform.up,Vector3.up)*Vector3.Cross(transform.up,Vector3.up)*50f*grounded,ForceMode.Acceleration);

	}
}
