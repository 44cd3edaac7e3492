/*
 * Component with empty Start and Update, holding no state.
 */
using UnityEngine;

public class PhysicsTransmitter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
