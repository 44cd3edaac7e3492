/*
 * At Start, applies maxAngular and a depenetration cap of 10000 to every child rigidbody. When
 * this object has control, it also moves each rig and its first child collider to layer 13.
 */
using UnityEngine;

public class SetRigidbodySettings : MonoBehaviour {

	public float maxAngular;
	private HasControl hasControl;
	void Start () {
		hasControl = GetComponent<HasControl>();
		Rigidbody[] rigs = GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rigs.Length; i++) {
			rigs[i].maxAngularVelocity = maxAngular;
			rigs[i].maxDepenetrationVelocity = 10000;
			if (hasControl && hasControl.hasControl) {
				rigs[i].gameObject.layer = 13;
				rigs[i].GetComponentInChildren<Collider>().gameObject.layer = 13;
			}
		}
	}
	
	void Update () {
		
	}
}
