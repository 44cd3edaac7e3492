/*
 * Hides its GameObject when the parent Gun runs out of bullets and shows it again once reloading
 * is done, through two callbacks registered in Start.
 */
using System;
using UnityEngine;

public class EnableWhenCanShoot : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Gun gun = GetComponentInParent<Gun>();
		gun.AddOutOfBulletsAction(new Action(DisableMe));
		gun.AddDoneReloadingAction(new Action(EnableMe));
	}
	
    void DisableMe() {
        gameObject.SetActive(false);
    }

    void EnableMe() {
        gameObject.SetActive(true);
    }
}
