/*
 * Steers an AI body toward target by writing the InputHandler's movement direction and sprint
 * flag. It damages the target's PlayerDeath when close.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Landfall.TABG;
using Landfall.TABG.UI;

public class EnemyAI : MonoBehaviour
{
	InputHandler input;
	public Transform target;
	public Transform rotationTarget;
	private Transform hip;

	public Vector3 randomOffset;
	PlayerDeath death;
	// Use this for initialization
	void Start ()
	{
		input = GetComponent<InputHandler> ();
		hip = GetComponentInChildren<Hip> ().transform;

		death = target.root.GetComponent<PlayerDeath> ();
	}

	float counter;
	float counter2 = 1f;
	// Update is called once per frame
	void Update ()
	{
		counter2 -= Time.deltaTime;

		if (counter2 < 0) {
			counter2 = Random.Range (1f, 4f);

			// A new horizontal offset is picked every 1 to 4 seconds. It is scaled by distance, so
			// the approach wanders when far away and narrows when near.
			randomOffset = new Vector3 (Random.Range (-1f, 1f), 0, Random.Range (-1f, 1f));
		}
		float distance = Vector3.Distance (target.position, hip.position);
		input.inputMovementDirection = (target.position + randomOffset * distance * .7f - hip.position).normalized;
		rotationTarget.rotation = Quaternion.LookRotation (input.inputMovementDirection);

		input.isSpringting = true;
		counter += Time.deltaTime;
		// Within 0.7 units, hits of 15 damage along the hip-to-target direction land at most once
		// every 0.3 seconds.
		if (distance < .7f && counter > 0.3f) {
			
			death.TakeDamage (15 * (target.position - hip.position).normalized, Vector3.zero, false, null);
            counter = 0;
		}
	}
}
