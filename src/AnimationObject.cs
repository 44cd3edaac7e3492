/*
 * Drives one body part with forces and torques chosen by the character's animation state, scaled
 * by muscle function, strength and a step multiplier. Each managed physics step picks a
 * PhysicsAnimation, applies torque and then force, and fades multiplier so the part swaps between
 * its forward and backward sets in step with StepHandler's left and right sides, firing an event
 * at each swap.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class PhysicsAnimation
{
    [Header("TORQUES")] public Vector3 forwardTorque;

    public Vector3 backwardsTorque;

    public TorqueSpace torqueSpace;

    [Header("FORCES")] public Vector3 forwardForce;

    public Vector3 backwardsForce;

    public float centerForce;

    public ForceSpace forceSpace;

    /// <summary>
    /// Matched against animationState only when useSpecificAnim is set; otherwise the array index
    /// is the state.
    /// </summary>
    public int specificID = -1;

    public enum TorqueSpace
    {
        World,
        Local,
        Parent,
        Hip
    }

    public enum ForceSpace
    {
        World,
        Local,
        Parent,
        Hip,
        InputDirection,
        VelocityDirection
    }
}

public class AnimationObject : ManagedFixedUpdateObject
{
    public bool useSpecificAnim;

    public PhysicsAnimation[] animations;
    private PhysicsAnimation currentAnim;

    private InputHandler input;
    private Rigidbody rig;
    private StepHandler stepHandler;

    public float multiplier = 1f;

    private Transform hip;

    public float smoothing;
    public float delay;
    private float muscleMultiplier = 1f;

    private float counter;
    public bool onlyOnInput;

    private bool isCurrentlyLeft;
    public bool isLeft;
    public UnityEvent switchToForwardEvent;
    public UnityEvent switchToBackwardsEvent;
    public bool dontAnimateIfHoldingSomething;
    private Holding holding;
    private AnimationHandler animationHandler;
    private PlayerDeath death;
    private Strength str;
    private InteractionHandler interaction;

    protected override void Start()
    {
        input = transform.root.GetComponent<InputHandler>();
        animationHandler = transform.root.GetComponent<AnimationHandler>();
        rig = GetComponent<Rigidbody>();
        stepHandler = transform.root.GetComponent<StepHandler>();
        holding = transform.root.GetComponent<Holding>();
        death = transform.root.GetComponent<PlayerDeath>();

        var h = transform.root.GetComponentInChildren<Hip>();
        if (h) hip = h.transform;

        str = transform.root.GetComponent<Strength>();
        interaction = GetComponentInParent<InteractionHandler>();
        base.Start();
    }


    public override void ManagedFixedUpdate()
    {
        currentAnim = null;
        muscleMultiplier = 1f;


        if (death)
        {
            // A negative muscleFunction stops all animation; otherwise the value scales every
            // force and torque.
            if (death.muscleFunction < 0) return;

            muscleMultiplier = death.muscleFunction;
        }

        muscleMultiplier *= str.strength;

        if (onlyOnInput && input.inputMovementDirection.magnitude < 0.1f)
        {
            return;
        }

        if (holding && dontAnimateIfHoldingSomething && holding.heldObject) return;


        if (useSpecificAnim)
        {
            // Every entry whose specificID matches plays, so two entries with the same ID both
            // push in the same step.
            foreach (var t in animations)
                if (animationHandler.animationState == t.specificID)
                {
                    currentAnim = t;
                    Play();
                }

            return;
        }


        if (animationHandler.animationState >= animations.Length || animationHandler.animationState < 0) return;


        currentAnim = animations[animationHandler.animationState];
        Play();
    }

    private void Play()
    {
        if (animationHandler.animationState == (int) Animations.Nothing)
            return;

        // Torque and force use the multiplier left by the previous step, and SetMultiplier updates
        // it only afterwards.
        AddTorque();
        AddForce();

        SetMultiplier();
    }

    private void AddForce()
    {
        if (interaction.hasTranscended) return;
        if (muscleMultiplier == 0) return;

        var force = Vector3.zero;
        var baseForce = Vector3.zero;

        // The forward set applies while this part's last swap matched its own side; the backward
        // set applies otherwise.
        if (isCurrentlyLeft == isLeft)
            baseForce = currentAnim.forwardForce;
        else
            baseForce = currentAnim.backwardsForce;

        // Only World, Hip and InputDirection are handled here; any other forceSpace leaves the
        // force at zero.
        if (currentAnim.forceSpace == PhysicsAnimation.ForceSpace.World) force = baseForce;

        if (currentAnim.forceSpace == PhysicsAnimation.ForceSpace.Hip) force = hip.TransformDirection(baseForce);
        if (currentAnim.forceSpace == PhysicsAnimation.ForceSpace.InputDirection)
        {
            // Keeps baseForce.y as lift and uses baseForce.z as the amount along the input
            // direction, ignoring x. For example, baseForce (0,2,5) with input (1,0,0) gives
            // (5,2,0).
            var newDirection = Vector3.zero;

            newDirection.y = baseForce.y;
            newDirection += input.inputMovementDirection * baseForce.z;

            force = newDirection;
        }


        rig.AddForce(force * muscleMultiplier * multiplier, ForceMode.Acceleration);

        // extra center force
        if (currentAnim.centerForce != 0f)
        {
            // Projects this part onto the hip's local x = 0 plane and pulls it toward that point.
            // A part at hip-local (0.3, -0.5, 0.1) is drawn toward (0, -0.5, 0.1).
            var centerForceLoc = hip.InverseTransformPoint(transform.position);
            centerForceLoc.x = 0f;
            var fpos = hip.TransformPoint(centerForceLoc);

            rig.AddForce((fpos - transform.position) * currentAnim.centerForce, ForceMode.Acceleration);
        }
    }

    private void AddTorque()
    {
        if (interaction.hasTranscended) return;

        if (muscleMultiplier == 0) return;

        Vector3 baseTorque;

        // Both torque sets are turned from hip space, whatever value torqueSpace holds.
        if (isCurrentlyLeft == isLeft)
            baseTorque = hip.TransformDirection(currentAnim.forwardTorque);
        else
            baseTorque = hip.TransformDirection(currentAnim.backwardsTorque);

        rig.AddTorque(baseTorque * muscleMultiplier * multiplier, ForceMode.Acceleration);
    }

    private void SetMultiplier()
    {
        if (smoothing != 0)
        {
            var target = 1f;

            // The target is 0 while this part has not yet followed the step side and 1 once it
            // has, so the part fades out, swaps, then fades back in.
            if (isCurrentlyLeft != stepHandler.isLeft) target = 0f;


            // Each step closes 1/smoothing of the gap. With smoothing 4, going from 1 toward 0
            // passes 0.75, 0.56 and 0.42 and falls below 0.1 on the ninth step. Values under 1
            // give a factor above 1, which Lerp clamps, so the multiplier jumps straight to the
            // target.
            multiplier = Mathf.Lerp(multiplier, target, 1 / smoothing);

            if (multiplier < 0.1f) ChangeStep();
        }
        else
        {
            ChangeStep();
        }
    }

    private void ChangeStep()
    {
        if (isCurrentlyLeft == stepHandler.isLeft) return;

        // In a fixed update Time.deltaTime is the fixed step, so delay is the time spent out of
        // sync before a swap. The counter resets only when a swap happens.
        counter += Time.deltaTime;
        if (counter < delay) return;
        counter = 0f;

        if (stepHandler.isLeft == isLeft)
            switchToForwardEvent.Invoke();
        else
            switchToBackwardsEvent.Invoke();

        isCurrentlyLeft = stepHandler.isLeft;
    }
}
