/*
 * Each fixed step, every entry whose animationID matches the current animation state pushes the
 * rigidbody along the movement input, scaled by strength and by that entry's force. Matching
 * entries add up.
 */
using UnityEngine;

[System.Serializable]
public class ForceMovementRig
{
	public float force;
	/// <summary>
	/// Defaults to -10, so an unset entry applies only in animation state -10.
	/// </summary>
	public int animationID = -10;
}

public class SpecificMovementForce : MonoBehaviour
{
	private Rigidbody rig;
	private AnimationHandler anim;
	public ForceMovementRig[] lookRigs;
	private InputHandler inputHandler;
	private Strength str;
	
	void Start()
	{
        inputHandler = GetComponentInParent<InputHandler>();
		str = GetComponentInParent<Strength>();
		rig = GetComponent<Rigidbody>();
		anim = GetComponentInParent<AnimationHandler>();
	}

	void FixedUpdate()
	{
		float strength = str.strength;
		for (int i = 0; i < lookRigs.Length; ++i)
		{
			if (lookRigs[i].animationID != anim.animationState)
			{
				continue;
			}

			rig.AddForce(inputHandler.inputMovementDirection * strength * lookRigs[i].force, ForceMode.Acceleration);
		}
	
	}
}
