/*
 * Each physics step, pushes every Rigidbody under this object with a local-space and a world-space
 * acceleration. Both are scaled by mForceMul and by mForceCurve sampled at elapsed time times
 * mCurveTime.
 */
using UnityEngine;

public class ApplyForcesToAllRigids : MonoBehaviour {
	public Vector3 mRelativeForce;
	public Vector3 mWorldForce;
	public float mForceMul = 1;
	public AnimationCurve mForceCurve;
	public float mCurveTime = 1;

	private Rigidbody [] mBodies;
	private float mLifeTime;

	// Use this for initialization
	void Start () {
		mBodies = GetComponentsInChildren<Rigidbody> ();

	}
	
	void FixedUpdate () {
		mLifeTime += Time.deltaTime;
		// mCurveTime speeds up the curve: at 2, one second of life samples the curve at t = 2.
		float t = mLifeTime * mCurveTime;

		float mForce = mForceCurve.Evaluate (t);

		foreach (Rigidbody rig in mBodies) {
			if (rig == null)
				continue;

			rig.AddRelativeForce (mRelativeForce * mForce * mForceMul, ForceMode.Acceleration);
			rig.AddForce (mWorldForce * mForce * mForceMul, ForceMode.Acceleration);
		}
	}
}
