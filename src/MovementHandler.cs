/*
 * Moves a ragdoll by pushing every rigidbody each physics step. FixedUpdate adds the input
 * direction times a per-animation-state amount into movementVector, damps it by friction, and
 * applies it scaled by drag, strength and a crouch or swim multiplier. Jump checks death,
 * strength, seating and timing, then resets the jump and grounded timers. It then starts a
 * coroutine that clears vertical speed and lifts every part along jumpCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovementHandler : MonoBehaviour
{
	InputHandler inputHandler;

	public Vector3 movementVector;
	public float friction = 0.9f;

	public float[] animationForceAmounts;

	AnimationHandler animationHandler;

	RigidbodyHolder allRigs;
	public AnimationCurve jumpCurve;
	public float jumpForce;
	StandingDataHandler standingData;
	float multiplier = 1f;

	MovementDataHandler data;

	PlayerDeath death;

    WobbleShake wobbleShake;

    Hip hip;
    Strength str;

    [FMODUnity.EventRef]
    public string jumpSound;
    Sitting sitting;
    Swimming swimming;

	// Use this for initialization
	void Start()
	{
        wobbleShake = GetComponentInChildren<WobbleShake>();
        death = GetComponent<PlayerDeath>();
		standingData = GetComponent<StandingDataHandler>();
		inputHandler = GetComponent<InputHandler>();
		animationHandler = GetComponent<AnimationHandler>();
		allRigs = GetComponent<RigidbodyHolder>();
		data = GetComponent<MovementDataHandler>();
        hip = GetComponentInChildren<Hip>();
        str = GetComponent<Strength>();
        sitting = GetComponent<Sitting>();
        swimming = GetComponent<Swimming>();
        m_rigidbodies = allRigs.AllRigs;
	}

    List<Rigidbody> m_rigidbodies;
    private void FixedUpdate()
	{
		if (death.dead)
		{
			return;
		}

        var strs = str.strength;

        if (inputHandler.isCrouching)
		{
			multiplier = 0.7f;
		}
		else
		{
			multiplier = 1f;
		}

        if (swimming && swimming.isSwimming)
        {
            // Crouching gives 0.7 and swimming multiplies that by 0.9, so crouching while swimming
            // gives 0.63.
            multiplier *= 0.9f;
        }

        // An animation state outside the array adds no input, but the existing vector is still
        // damped below.
        if (animationHandler.animationState >= animationForceAmounts.Length || animationHandler.animationState < 0)
		{
		}
		else
		{
			movementVector += inputHandler.inputMovementDirection * animationForceAmounts[animationHandler.animationState];
		}
		// With steady input a and friction 0.9, the vector settles where v = 0.9 * (v + a), so v =
		// 9a.
		movementVector *= friction;

		if (movementVector != Vector3.zero)
		{
			for (int i = 0; i < m_rigidbodies.Count; i++)
			{
				if (m_rigidbodies[i])
				{
					// Drag of 7 or less gives 1 and drag of 14 or more gives 2, so high-drag parts
					// get up to double the push.
					float dragFactor = Mathf.Clamp(m_rigidbodies[i].drag / 7, 1, 2);
                    m_rigidbodies[i].AddForce(movementVector * dragFactor * strs * multiplier, ForceMode.Acceleration);
				}
			}

		}

    }

	public bool Jump()
	{
		if (death.isDown)
		{
			return false;
		}
        if(str.strength < 0.5f)
        {
            return false;
        }
        if (sitting.isSeated)
        {
            return false;
        }

        // A jump needs at least 0.5 seconds since the last one and ground contact within the last
        // 0.3 seconds.
        if (data.sinceJump < 0.5f || standingData.sinceGrounded > 0.3f)
		{
			return false;
		}
		data.sinceJump = 0f;
        standingData.sinceGrounded = 0f;

        GetComponent<PlayerSounds>().Jump();
        float multi = 1;
        if(swimming && swimming.isSwimming)
        {
            multi = 2;
        }
		StartCoroutine(AddJumpForce(multi));

		if (wobbleShake != null)
		{
			wobbleShake.AddShake(Vector3.up * -1f, 0.8f, Vector3.zero, 1f);
		}

		return true;
	}

	IEnumerator AddJumpForce(float m)
	{
		float counter = 0f;
		for (int i = 0; i < m_rigidbodies.Count; i++)
		{
			Rigidbody rig = m_rigidbodies[i];
			if (rig)
			{
				// Clearing vertical speed first stops downward speed from a fall from cancelling
				// the lift.
				rig.velocity = new Vector3(rig.velocity.x, 0, rig.velocity.z);
			}
		}
		// Runs until the last key time of jumpCurve or until death; it uses the crouch multiplier
		// left by the latest FixedUpdate.
		while (counter < jumpCurve.keys[jumpCurve.length - 1].time && !death.dead)
		{
			counter += Time.deltaTime;
			for (int i = 0; i < m_rigidbodies.Count; i++)
			{
				Rigidbody rig = m_rigidbodies[i];
				if (rig)
				{
					float dragFactor = Mathf.Clamp(rig.drag / 7, 1, 2);
					rig.AddForce(Vector3.up * multiplier * dragFactor * jumpForce * m * jumpCurve.Evaluate(counter) * Time.deltaTime, ForceMode.Acceleration);
				}
			}

			yield return null;
		}
	}
}
