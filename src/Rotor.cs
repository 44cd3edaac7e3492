/*
 * While the forward input is positive, each fixed step adds rot to the spin, and the spin is
 * damped by 0.99 every step, so a rot of 1 settles near 99 degrees per second.
 */
using UnityEngine;

public class Rotor : MonoBehaviour
{
	public Vector3 rot;
	private Vector3 rotVel;
	private GenericInputHandler input;

	private void Start()
    {
		input = GetComponentInParent<GenericInputHandler>();
    }

	private void FixedUpdate()
	{
		if(input.inputDirection.z > 0)
        {
			rotVel += rot;
		}

		rotVel *= .99f;
	}

	private void Update()
	{
		transform.Rotate(rotVel * Time.deltaTime, Space.Self);
	}
}
