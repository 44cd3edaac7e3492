/*
 * Turns gravity on, once, for every Rigidbody under this object after mTurnOnAfterSec seconds.
 */
using UnityEngine;

public class TurnOnGravity : MonoBehaviour {

	Rigidbody[] mBodies;

	public float mTurnOnAfterSec;
	float mLifeTime;

	bool mOnce;

	// Use this for initialization
	void Start () {
		// Collected only here, so bodies added later stay unaffected.
		mBodies = this.GetComponentsInChildren<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {

		if (mOnce == true) return;
		mLifeTime += Time.deltaTime;

		if (mLifeTime > mTurnOnAfterSec) {
			mOnce = true;
			foreach (var rig in mBodies) {
				rig.useGravity = true;
			}
		}
	}
}
