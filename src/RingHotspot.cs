/*
 * Empty component: its Start and Update hooks contain no code.
 */
using UnityEngine;
using LorveRia.Dev.GameFramework;
using Landfall.TABG;
public class RingHotspot : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        
	}
}
