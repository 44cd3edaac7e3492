/*
 * Eases this object's rotation each frame, either toward a set target transform or toward an
 * upward-biased surface normal from the sibling Raycast.
 */
using UnityEngine;

public class FollowUpNormal : MonoBehaviour {
	Raycast ray;

	void Start () {
		ray = transform.parent.GetComponentInChildren<Raycast> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (this.target)
		{
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(this.target.position - this.transform.position, this.target.up), Time.deltaTime * 4f);
		}
		else
		{
			// Adding twice world up before normalizing leans the result upward; for example, a
			// normal of (1,0,0) becomes (1,2,0)/√5 ≈ (0.45,0.89,0).
			Vector3 normalized = (this.ray.normal + Vector3.up * 2f).normalized;
			this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(Vector3.Cross(this.transform.parent.right, normalized), normalized), Time.deltaTime * 1f);
		}
	}

	public Transform target;
}
