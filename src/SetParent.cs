/*
 * Reparents this object under target in Awake; a null target makes it a scene root.
 */
using UnityEngine;

public class SetParent : MonoBehaviour {

	public Transform target;
	void Awake () {
		transform.parent = target;
	}
}
