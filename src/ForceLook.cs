/*
 * Each physics step, turns this rigidbody's forward or up axis toward world up or the
 * RotationTarget's forward, for every rig entry whose animation ID matches the current animation
 * state.
 */
using UnityEngine;

public class ForceLook : MonoBehaviour
{
	
	public ForceLookRig[] lookRigs;
	private Rigidbody rig;
	RotationTarget target;
	AnimationHandler anim;
	Strength str;
	// Use this for initialization
	void Start()
	{
		rig = GetComponent<Rigidbody>();
		str = GetComponentInParent<Strength>();
		anim = GetComponentInParent<AnimationHandler>();
		target = this.transform.root.GetComponentInChildren<RotationTarget>();
	}

	void FixedUpdate()
	{
		for (int i = 0; i < lookRigs.Length; i++)
		{
			if (lookRigs[i].animationID == anim.animationState)
			{
				Vector3 dir = this.transform.forward;
				if (lookRigs[i].startDir == ForceLookRig.StartDir.Up)
				{
					dir = this.transform.up;
				}

				Vector3 targetDir = Vector3.up;
				if (lookRigs[i].targetDir == ForceLookRig.TargetDir.UnitForward)
				{
					targetDir = this.target.transform.forward;
				}
				// The cross product gives the turn axis, and the angle in degrees, strength and
				// rig force scale it, so the torque grows as the misalignment grows.
				rig.AddTorque(Vector3.Angle(dir, targetDir) * str.strength * Vector3.Cross(dir, targetDir) * lookRigs[i].force, ForceMode.Acceleration);
			}
		}
	}
}
