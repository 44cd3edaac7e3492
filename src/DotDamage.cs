/*
 * Periodically damages living Damagable bodies attached to this object through ConfigurableJoints,
 * and jolts this object's own Rigidbody with a random impulse for each one. FixedUpdate
 * accumulates time, and once mInteval is reached it rebuilds the target list from the current
 * joints and then deals damage. Rebuilding every tick drops bodies whose joints are gone and
 * bodies whose health has reached zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class DotDamage : MonoBehaviour {

	public ParticleSystem mSparks;

	public float mForce = 100;
	public float mRngTime = 1;
	public float mDmg = 1f;

	public float mInteval = 1.0f;

	ConfigurableJoint[] mJoints;

	List<Damagable> mDamagables;

	float mTimeSinceTick;

	Material m_mat;

	// Use this for initialization
	void Start () {

		mJoints = this.GetComponents<ConfigurableJoint>();
	}

	public void FetchConnectedDamagable () {

		mDamagables = new List<Damagable>();
		mJoints = this.GetComponents<ConfigurableJoint>();
		Damagable temp;
		foreach (ConfigurableJoint joint in mJoints) {
			if (joint.connectedBody == null) continue;
			temp = joint.connectedBody.gameObject.GetComponent<Damagable>();
			if (temp == null) continue;
			if (temp.GetComponent<Rigidbody>() == null) continue;
			if (temp.CurrentHealth > 0f) mDamagables.Add(temp);
		}
	}

	void DoDmg () {
		// Resets the timer to a value between -mRngTime and 0, so the next tick comes after
		// mInteval plus up to mRngTime seconds; with both at 1, ticks land 1 to 2 seconds apart.
		mTimeSinceTick = Random.Range(0, -1f * mRngTime);
		foreach (var dmg in mDamagables) {
			if (dmg == null) continue;
			dmg.TakeDamage(Random.insideUnitSphere.normalized * mDmg, this.transform.position, true, null, null, false);
			Vector3 f = Random.onUnitSphere * mForce;
			// Subtracting up to half of f keeps the impulse between 0.5 and 1 times mForce.
			GetComponent<Rigidbody>().AddForce(f - (f * Random.value * 0.5f), ForceMode.Impulse);
			Debug.Log("Dealing DMG");
		}
	}

	void FixedUpdate () {
		mTimeSinceTick += Time.deltaTime;
		if (mTimeSinceTick < mInteval) return;
		
		FetchConnectedDamagable();
		DoDmg();
	}

}
