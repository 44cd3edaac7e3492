/*
 * Holds a grounded ragdoll up by lifting chosen rigidbodies each managed physics step. The lift
 * uses the curve for the current animation state, sampled at the ground distance shifted by
 * crouching, offset and slope, and scaled by Strength. It is capped by forceCapCurve at the
 * remaining forceCapTime. Nothing is applied while dead or airborne, or when the state has no
 * curve.
 */
using UnityEngine;

public class Standing : ManagedFixedUpdateObject
{
    public RigidbodyMovment[] rigsToLift;

    public AnimationCurve[] animationLiftCurves;

    public AnimationCurve forceCapCurve;
    public float forceCapTime;

    StandingDataHandler standingData;
    AnimationHandler animationHandler;

    public float offset;

    PlayerDeath death;
    Strength str;
    InputHandler input;
    MovementDataHandler moveData;

    float muscleMultiplier = 1f;
    float standingMulti = 1f;

    protected override void Start()
    {
        death = GetComponent<PlayerDeath>();
        str = GetComponent<Strength>();
        standingData = GetComponent<StandingDataHandler>();
        moveData = GetComponent<MovementDataHandler>();
        animationHandler = GetComponent<AnimationHandler>();
        input = GetComponent<InputHandler>();

        // Base Start runs after the lookups, so they are cached before managed updates can use
        // them.
        base.Start();
    }

    public override void ManagedFixedUpdate()
    {
        if (death.dead)
        {
            return;
        }

        // Counts down and stops once at or below zero, so the cap then stays at forceCapCurve near
        // zero.
        if (forceCapTime > 0) {
			forceCapTime -= Time.deltaTime;
		}

        muscleMultiplier = str.strength;
		
        // Guards the array index; states without a lift curve get no standing force.
        if (animationHandler.animationState >= animationLiftCurves.Length || animationHandler.animationState < 0)
        {
            return;
        }
		
        if (standingData.isGrounded)
        {
            Stand(animationLiftCurves[animationHandler.animationState]);
        }
        else
        {

        }
    }

    void Stand(AnimationCurve curve)
    {
        float crouchingOffset = 0;
        if (input.isCrouching)
        {
            crouchingOffset = .35f;
        }

        float maxForceFromTimeLeft = forceCapCurve.Evaluate(forceCapTime);

        foreach (RigidbodyMovment rigLift in rigsToLift)
        {
            // Crouching samples the curve as if 0.35 farther from the ground, and slope strength 1
            // shifts it by -0.2; the result is clamped between -100 and the time-based cap.
            rigLift.rig.AddForce(Vector3.up * standingMulti * muscleMultiplier * rigLift.force * Mathf.Clamp(curve.Evaluate(standingData.distanceToGround + crouchingOffset + offset + moveData.slopeVelocityStrenght * -.2f), -100, maxForceFromTimeLeft), ForceMode.Acceleration);
        }
    }
}
