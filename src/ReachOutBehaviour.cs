/*
 * Pulls the right hand's Rigidbody toward a target each time a caller invokes Reach, and returns
 * the hand's remaining distance to that target.
 */
using UnityEngine;

public class ReachOutBehaviour : MonoBehaviour
{
	private void Start()
	{
		this.rightHandRig = base.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>();
		this.rightHandPosition = this.rightHandRig.GetComponentInChildren<ForcePosition>().transform;
	}

	private void Update()
	{
		if (!this.reachedLastFrame)
		{
			this.isReaching = false;
		}
		this.reachedLastFrame = false;
	}

	public float Reach(Transform target)
	{
		this.isReaching = true;
		this.reachedLastFrame = true;
		float distance = 0f;
		Vector3 offset = target.position - this.rightHandPosition.position;
		// Offsets longer than 1 are normalized, so the force scales with distance up to 1 unit and
		// is capped beyond that; for example, 0.4 away gives 0.4 × 50 = 20 acceleration.
		if (offset.magnitude > 1f)
		{
			offset = offset.normalized;
		}
		this.rightHandRig.AddForceAtPosition(offset * this.force, this.rightHandPosition.position, ForceMode.Acceleration);
		distance = Vector3.Distance(this.rightHandPosition.position, target.position);
		// Measured before the force acts, because the force only moves the hand in the next
		// physics step.
		return distance;
	}

	private Transform rightHandPosition;

	private Rigidbody rightHandRig;

	public bool isReaching;

	private bool reachedLastFrame;

	private float force = 50f;
}
