/*
 * Each physics step, adds torque that turns the rigidbody's up axis toward world up, pushing
 * harder the larger the angle between them.
 */
using UnityEngine;

public class ForceLookDirecion : MonoBehaviour {
	public float force;
	private Rigidbody rig;
	// Use this for initialization
	void Start ()
	{
		rig = GetComponent<Rigidbody>();
	}
	
	void FixedUpdate ()
	{
		Vector3 axis = Vector3.Angle(this.transform.up, Vector3.up) * Vector3.Cross(this.transform.up, Vector3.up);
		rig.AddTorque(axis * force, ForceMode.Acceleration);
	}
}
