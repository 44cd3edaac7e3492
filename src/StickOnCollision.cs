/*
 * Pins this object, once, to the first thing it touches that is not part of a Weapon or Player. It
 * does this by adding a ConfigurableJoint with all linear motion locked. The joint's break limits
 * come from the parent's BulletNet, scaled by mStickyMul.
 */
using UnityEngine;

public class StickOnCollision : MonoBehaviour {

	public GameObject mStuckTo;
	public float mStickyMul = 1f;

	bool mDidTheSticking;
	private float mBreakForce = 100f;
	private float mBreakTorque;

	ConfigurableJoint mStickyJoint;

	BulletNet mBulletNet;

	// Use this for initialization
	void Start () {
		// Requires a parent with a BulletNet, which is read later when the joint is created.
		mBulletNet = this.transform.parent.GetComponent<BulletNet>();
	}

	void OnCollisionEnter(Collision collision) {
		StickItToTheThing(collision);
	}

	void OnCollisionStay(Collision collision) {
		StickItToTheThing(collision);
	}

	void StickItToTheThing (Collision c) {
		// Makes the sticking one-shot, so ongoing contacts add no further joints.
		if (mDidTheSticking == true) return;
		if (c.transform.GetComponentInParent<Weapon>()) return;
		if (c.transform.GetComponentInParent<Player>()) return;
		
		mDidTheSticking = true;
		mStuckTo = c.gameObject;
		mStickyJoint = this.gameObject.AddComponent<ConfigurableJoint>();
		mStickyJoint.connectedBody = c.other.GetComponent<Rigidbody>();
		mStickyJoint.xMotion = ConfigurableJointMotion.Locked;
		mStickyJoint.yMotion = ConfigurableJointMotion.Locked;
		mStickyJoint.zMotion = ConfigurableJointMotion.Locked;
		// With a BulletNet break force of 200 and mStickyMul of 1.5, the joint breaks above 300.
		mStickyJoint.breakForce = mBulletNet.mBreakForce * mStickyMul;
		mStickyJoint.breakTorque = mBulletNet.mBreakTorque * mStickyMul;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
