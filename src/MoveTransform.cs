/*
 * Flies this transform as a simple projectile: local startForce plus world startForceWorld sets
 * the velocity, gravity bends it each frame, and it faces along its velocity.
 */
using UnityEngine;

public class MoveTransform : MonoBehaviour
{
	public Vector3 startForce;
	public Vector3 startForceWorld;
	public float gravity;

	public float drag;

	public Vector3 velocity = Vector3.zero;
	// Use this for initialization
	void Start()
	{
		velocity = transform.TransformDirection(startForce);
		velocity += startForceWorld;
	}

	// Update is called once per frame
	void Update()
	{
		velocity += Time.deltaTime * Vector3.down * gravity;
		transform.position += velocity * Time.deltaTime;
		transform.rotation = Quaternion.LookRotation(velocity);
	}

	private void FixedUpdate()
	{
		// A nonzero drag multiplies the velocity each physics step; a drag of 0 turns this off.
		if (drag != 0)
		{
			velocity *= drag;
		}
	}
}
