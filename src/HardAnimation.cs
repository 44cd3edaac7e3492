/*
 * Moves a target vector toward one of two rotations, chosen by whether the root's StepHandler side
 * matches isLeft. A switch of goal waits delay seconds, and then a damped spring drives
 * currentTarget.
 */
using UnityEngine;

public class HardAnimation : MonoBehaviour
{
    public bool isLeft;

    public Vector3 targetRotationForward;
    public Vector3 targetRotationBack;

    Vector3 currentTarget;
    private Vector3 currentTargetGoal;
    
    public float friction;
    public float movementAmount;
    public float delay;
    float counter;

    Vector3 velocity;

    StepHandler step;

    private ConfigurableJoint joint;

    private Quaternion startRot;
    private Quaternion startRotLocal;



    void Start ()
    {
        joint = GetComponent<ConfigurableJoint>();
        step = transform.root.GetComponent<StepHandler>();
        startRot = transform.rotation;
        startRotLocal = transform.localRotation;

    }
	
	void Update ()
    {
        Vector3 targetRotation;
        if (step.isLeft == isLeft)
        {
            targetRotation = targetRotationForward;
        }
        else
        {
            targetRotation = targetRotationBack;
        }

        // counter builds up only while the goal differs from the wanted rotation. With delay 0.2,
        // the switch happens on the first frame after 0.2 seconds have built up.
        if (currentTargetGoal != targetRotation)
        {
            if (counter >= delay)
            {
                counter = 0;
                currentTargetGoal = targetRotation;
            }
            else
            {
                counter += Time.deltaTime;
            }
        }
  
        // add velocity based on distance from our desired position
        velocity += (currentTargetGoal - currentTarget) * Time.deltaTime;

        // slow down velocity if we're close
        velocity -= velocity * friction * Time.deltaTime;

        currentTarget += velocity * movementAmount * Time.deltaTime;
    }
}
