/*
 * Caches the local player's root transform in Start; MovePlayer and Update have empty bodies.
 */
using UnityEngine;

public class PoofGrenade : MonoBehaviour {

    public Transform playerRoot;
    public ParticleSystem[] poofParts;
	
    void Start()
    {
        playerRoot = Player.localPlayer.transform;
    }

    void Update() {
		
    }

    public void MovePlayer()
    {
    }
}
