/*
 * Moves the parent Rigidbody's center of mass to this object's position at start; Reset restores
 * Unity's computed default.
 */
using UnityEngine;

public class CenterOfMass : MonoBehaviour
{
	private Rigidbody rig;
	// Use this for initialization
	void Start ()
	{
		rig = GetComponentInParent<Rigidbody> ();
		rig.centerOfMass = rig.transform.InverseTransformPoint (transform.position);
	}
	
	public void Reset ()
	{
		rig.ResetCenterOfMass ();
	}
}
