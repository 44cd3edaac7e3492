/*
 * Detonates the attached Explosion again and again while the local player's torso is within range.
 */
using UnityEngine;

public class ExplosionIfClose : MonoBehaviour {
	Transform hip;
	Explosion expl;

	public float range = 100;

	float counter;

	// Use this for initialization
	void Start () {
		hip = Player.localPlayer.m_torso.transform;
		expl = GetComponent<Explosion>();;
	}
	
	// Update is called once per frame
	void Update () {
		if (Vector3.Distance(transform.position, hip.transform.position) < range)
		{
			counter += Time.deltaTime;
			// Fires once per 0.2 s spent in range; leaving range pauses the counter without
			// resetting it.
			if (counter > 0.2f)
				{
					counter = 0;
					expl.Explode();
				}
		}
	}
}
