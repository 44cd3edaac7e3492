/*
 * Each frame, walks this object's configurable joints and checks each connected body for a
 * Damagable, stopping at the first one lacking it.
 */
using UnityEngine;

public class DotJoints : MonoBehaviour {

	public float mDamage;
	public float mInterval;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		ConfigurableJoint[] joints = GetComponents<ConfigurableJoint>();
		Damagable dmg;
		foreach (var joint in joints) {
			if (joint.connectedBody == null) continue;
			dmg = joint.connectedBody.transform.GetComponent<Damagable>();
			if (dmg == null) return;
			
		}
	}
}
