/*
 * As soon as it starts, launches the Skydiving component on the same object forward.
 */
using UnityEngine;

public class Jump : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Skydiving>().Launch(Vector3.forward);
	}
	
}
