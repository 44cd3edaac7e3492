/*
 * Each physics step pulls the parent rigidbody at this point toward target, with acceleration
 * proportional to the distance, like a spring without damping.
 */
using UnityEngine;

public class MoveRig : MonoBehaviour
{
	Rigidbody rig;
	public float force;
	public Transform target;
	// Use this for initialization
	void Start()
	{
		rig = GetComponentInParent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		rig.AddForceAtPosition(force * (target.position - transform.position), transform.position, ForceMode.Acceleration);
	}

}
