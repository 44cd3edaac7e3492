/*
 * UpdateMe sets this object's local scale to the target's times m, only when called.
 */
using UnityEngine;

public class FollowScale : MonoBehaviour {

	public Transform target;
	public float lerpSpeed;

	public float m = 1; //multiplier

	void Start () {
	
	}

	public void UpdateMe () {
		transform.localScale = target.localScale*m;
	}
}
