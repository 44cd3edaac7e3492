/*
 * Moves this object onto the local player's hip each LateUpdate, or only in x and z when lockY is
 * set.
 */
using UnityEngine;

public class FollowLocalPlayer : MonoBehaviour {

	Transform localPlayer;
	public bool lockY = false;
	// Use this for initialization
	void Start () {}

	// Update is called once per frame
	void LateUpdate () {

		// Nothing moves until the local player exists, and the frame in which the hip is found is
		// skipped too.
		if(!localPlayer){
			if(Player.localPlayer){
				localPlayer = Player.localPlayer.m_hip.transform;
			}else{
				return;
			}
		}else{
			if(lockY){
				transform.position = new Vector3(localPlayer.position.x, transform.position.y, localPlayer.position.z);
			}else{
				transform.position = localPlayer.position;
			}

		}
	}
}
