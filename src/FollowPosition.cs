/*
 * Copies the target's world position on each enabled axis. Disabled axes hold the object's
 * starting local position, mapped through the parent each frame so they move with the parent.
 */
using UnityEngine;

public class FollowPosition : MonoBehaviour {

	public Transform target;
	public bool x = true;
	public bool y = true;
	public bool z = true;
	Vector3 startPos;
	// Use this for initialization
	void Start () {
		startPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// A parent is only needed when an axis is off, since each ternary calls TransformPoint
		// just for those axes.
		transform.position = new Vector3(x? target.position.x : transform.parent.TransformPoint(startPos).x, y? target.position.y : transform.parent.TransformPoint(startPos).y, z? target.position.z : transform.parent.TransformPoint(startPos).z);
	}
}
