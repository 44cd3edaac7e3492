/*
 * On each managed physics step while alive, turns the hip, torso and head toward RotationTarget.
 * Each gets a yaw torque equal to strength × rotationTorque × the target's sideways offset in that
 * body's local x, applied as acceleration. A nonzero clamp limits the offsets, and Start requires
 * child Hip, Torso, Head and RotationTarget components.
 */
using UnityEngine;

public class RotationHandler : ManagedFixedUpdateObject
{
	public bool useHip = true;

	public bool useTorso = true;

	public bool useHead = true;

	private Transform rotationTarget;

	private Rigidbody hip;

	private Rigidbody torso;

	private Rigidbody head;

	public float rotationTorque;

	public float clamp;

	private InputHandler input;

	private PlayerDeath death;

	/// <summary>
	/// Keeps its last value while the character is dead, since it is only written inside the alive
	/// branch.
	/// </summary>
	[HideInInspector]
	public float hipCorrectionAmount;

	private Strength str;

	private Sitting sitting;

	protected override void Start()
	{
		death = GetComponent<PlayerDeath>();
		str = GetComponent<Strength>();
		sitting = GetComponent<Sitting>();
		rotationTarget = GetComponentInChildren<RotationTarget>().transform;
		hip = GetComponentInChildren<Hip>().GetComponent<Rigidbody>();
		torso = GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
		head = GetComponentInChildren<Head>().GetComponent<Rigidbody>();
		input = GetComponent<InputHandler>();
		base.Start();
	}

	public override void ManagedFixedUpdate()
	{
		if (!death.dead)
		{
			// A positive x means the target is to the body's right, and a positive torque about up
			// turns it toward that side.
			float headCorrectionAmount = head.transform.InverseTransformPoint(rotationTarget.position).x;
			float torsoCorrectionAmount = torso.transform.InverseTransformPoint(rotationTarget.position).x;
			hipCorrectionAmount = hip.transform.InverseTransformPoint(rotationTarget.position).x;
			float strength = str.strength;
			if (clamp != 0f)
			{
				// For example, with clamp 0.5 an offset of 2 becomes 0.5, which caps the torque
				// for targets far to the side.
				hipCorrectionAmount = Mathf.Clamp(hipCorrectionAmount, 0f - clamp, clamp);
				headCorrectionAmount = Mathf.Clamp(headCorrectionAmount, 0f - clamp, clamp);
				torsoCorrectionAmount = Mathf.Clamp(torsoCorrectionAmount, 0f - clamp, clamp);
			}
			if (useHip)
			{
				hip.AddTorque(Vector3.up * strength * rotationTorque * hipCorrectionAmount, ForceMode.Acceleration);
			}
			if (useTorso)
			{
				torso.AddTorque(Vector3.up * strength * rotationTorque * torsoCorrectionAmount, ForceMode.Acceleration);
			}
			if (useHead)
			{
				head.AddTorque(Vector3.up * strength * rotationTorque * headCorrectionAmount, ForceMode.Acceleration);
			}
		}
	}
}
