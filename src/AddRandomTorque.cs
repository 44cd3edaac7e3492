/*
 * On start, gives the Rigidbody one spin impulse in a random direction, scaled by amount.
 */
using UnityEngine;

public class AddRandomTorque : MonoBehaviour {

	public float amount;

	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * amount, ForceMode.Impulse);
	}
}
