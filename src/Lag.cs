/*
 * Each frame, logs repeatedly until a random draw falls to 0.05 or below, which averages about 19
 * logs per frame.
 */
using UnityEngine;

public class Lag : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        while (Random.value > 0.05f) {
            Debug.Log("LAAG");
        }
	}
}
