/*
 * Each frame, resets the rotation to face the starting forward direction, flattened horizontally.
 */
using UnityEngine;

public class AlwaysLookUp : MonoBehaviour {

	Vector3 startRot;

	void Start () {
		startRot = this.transform.forward;
		startRot.y = 0;
	}
	
	void Update () {

		transform.rotation = Quaternion.LookRotation(startRot);
	}
}
