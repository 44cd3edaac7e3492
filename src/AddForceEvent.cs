/*
 * Go changes rig's velocity instantly by force units along a chosen direction: world up, rig's
 * forward, or its current motion.
 */
using UnityEngine;

public class AddForceEvent : MonoBehaviour {

	public Rigidbody rig;
	

	public float force;
	public ForceDirection forceDirection;
	public enum ForceDirection {
		up, forward, currentVelocity,
	}

	
	public void Go () {

		var directionVector = Vector3.zero;
		if (forceDirection == ForceDirection.up) {
			directionVector = Vector3.up;
		}
		if (forceDirection == ForceDirection.forward) {
			directionVector = rig.transform.forward;
		}
		if (forceDirection == ForceDirection.currentVelocity) {
			// A resting body normalizes to a zero vector, so it gets no push.
			directionVector = rig.velocity.normalized;
		}
		rig.AddForce(directionVector * force, ForceMode.VelocityChange);
	}
}
