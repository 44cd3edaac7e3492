/*
 * Each physics step, pulls the rigidbody toward a target, applying the force at a child
 * ForcePosition if there is one and otherwise at the rigidbody's own origin.
 */
using UnityEngine;

public class ForceTowards : MonoBehaviour
{
	public Transform target;
	private Transform forcePoint;
	public float force;
	private Rigidbody rig;
	// Use this for initialization
	void Start ()
	{
		rig = GetComponent<Rigidbody>();

		ForcePosition fPoint = this.GetComponentInChildren<ForcePosition>();
		if (fPoint)
		{
			forcePoint = fPoint.transform;
		}
		else
		{
			forcePoint = this.transform;
		}
	}
	
	void FixedUpdate ()
	{
		// The offset is not normalized, so the pull grows linearly with distance.
		Vector3 dir = (target.position - forcePoint.position);
		rig.AddForceAtPosition(dir * force, forcePoint.position, ForceMode.Acceleration);
	}
}
