/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class WeaponAnimations : MonoBehaviour {
    void Start () {
		
	}
	
	void Update () {
		
	}
}
