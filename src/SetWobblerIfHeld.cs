/*
 * Links this object's AddScreenShake to the holder's WobbleShake while the object is held and
 * unlinks it on release; the lookup runs only while no WobbleShake is assigned.
 */
using UnityEngine;

public class SetWobblerIfHeld : MonoBehaviour {

	private AddScreenShake shaker;
	private HoldableObject held;

	void Start () {
		shaker = GetComponent<AddScreenShake>();
		held = GetComponent<HoldableObject>();
	}
	
	void Update () {
		if (held.holder) {
			if (!shaker.wobbleShake) {
				shaker.wobbleShake = held.holder.GetComponentInChildren<WobbleShake>();
			}
		} else {
			if (shaker.wobbleShake) {
				shaker.wobbleShake = null;
			}
		}
	}
}
