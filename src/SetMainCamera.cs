/*
 * Tags this object MainCamera or Untagged in Awake, which decides whether Unity's Camera.main can
 * return it.
 */
using UnityEngine;

public class SetMainCamera : MonoBehaviour {

	public bool mainCamera;
	void Awake () {
		if (mainCamera) {
			gameObject.tag = "MainCamera";
		} else {
			gameObject.tag = "Untagged";
		}
	}
	
}
