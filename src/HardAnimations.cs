/*
 * Serializable per-state spring settings that HardAnimations indexes by the root
 * AnimationHandler's animationState.
 */
using UnityEngine;

[System.Serializable]
public class HardPhysicsAnimation
{
    public Vector3 targetRotationForward;
    public Vector3 targetRotationBack;

    public float friction;
    public float movementAmount;
    public float delay;
}

/// <summary>
/// Works like HardAnimation but reads its rotations, delay, friction and movement from the entry
/// for the current animation state. It also switches its CollisionChecker on only when this limb is
/// not on the StepHandler's side.
/// </summary>
public class HardAnimations : MonoBehaviour
{
    

    public bool isLeft;

    public HardPhysicsAnimation[] animations;

    AnimationHandler animHandler;

    Vector3 currentTarget;
    private Vector3 currentTargetGoal;

    float counter;

    Vector3 velocity;

    StepHandler step;

    private ConfigurableJoint joint;

    private Quaternion startRot;
    private Quaternion startRotLocal;
    private CollisionChecker checker;

    void Start()
    {
        animHandler = transform.root.GetComponent<AnimationHandler>();
        joint = GetComponent<ConfigurableJoint>();
        checker = GetComponent<CollisionChecker>();
        step = transform.root.GetComponent<StepHandler>();
        startRot = transform.rotation;
        startRotLocal = transform.localRotation;
    }

    void Update()
    {
        Vector3 targetRotation;
        if (step.isLeft == isLeft)
        {
            // animationState must be a valid index into animations for every state the handler can
            // report.
            targetRotation = animations[animHandler.animationState].targetRotationForward;
        }
        else
        {
            targetRotation = animations[animHandler.animationState].targetRotationBack;
        }

        if (currentTargetGoal != targetRotation)
        {
            if (counter >= animations[animHandler.animationState].delay)
            {
                counter = 0;
                currentTargetGoal = targetRotation;
            }
            else
            {
                counter += Time.deltaTime;
            }
        }

        // The checker is active only when this limb's side differs from the step side.
        bool active = !(isLeft == step.isLeft);
        checker.active = active;

        // add velocity based on distance from our desired position
        velocity += (currentTargetGoal - currentTarget) * Time.deltaTime;

        // slow down velocity if we're close
        velocity *= Mathf.Pow(animations[animHandler.animationState].friction, Time.deltaTime / Time.fixedDeltaTime);

        currentTarget += velocity * animations[animHandler.animationState].movementAmount * Time.deltaTime;
    }
    
    private void FixedUpdate()
    {
        
    }
}
