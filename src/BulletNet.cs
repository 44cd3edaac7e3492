/*
 * Collects every ConfigurableJoint under this object at start, then each frame copies the spring,
 * damper and break limits from the fields onto all of them. Values changed at runtime reach the
 * joints on the next frame.
 */
using UnityEngine;

public class BulletNet : MonoBehaviour {
	[HideInInspector]
	public ConfigurableJoint [] mJoints;
	public SoftJointLimitSpring mLinearLimitSpring = new SoftJointLimitSpring();
	public int mLinearLimitSpringSpring;
	public int mLinearLimitSpringDamper;
	public int mBreakForce;
	public int mBreakTorque;

	private bool mGrav;
	private bool mUpdateVals = true;

	// Use this for initialization
	void Start () {
		mJoints = GetComponentsInChildren<ConfigurableJoint> ();

	}
	
	// Update is called once per frame
	void Update () {
		if (!mUpdateVals)
			return;
		
		// The struct is filled first and then assigned whole to each joint, because a struct
		// property can only be replaced, not edited in place.
		mLinearLimitSpring.spring = mLinearLimitSpringSpring;
		mLinearLimitSpring.damper = mLinearLimitSpringDamper;

		for (int i = 0; i < mJoints.Length; i++) {
			// Skips entries that Unity reports as null, such as joints destroyed since Start.
			if (mJoints [i] == null)
				continue;

			mJoints [i].linearLimitSpring = mLinearLimitSpring;
			mJoints [i].breakForce = mBreakForce;
			mJoints [i].breakTorque = mBreakTorque;
		}
	}
}
