using UnityEngine;

/// <summary>
/// Per-animation-state step timing; minAngle 0 turns off both the leg-angle check and the leg-order
/// check.
/// </summary>
[System.Serializable]
public class Step {
    public float minTime;
    public float maxTime;
    public float minAngle;
}

/// <summary>
/// Alternates isLeft to mark the stepping leg. With staticCounter set, it flips on a fixed timer.
/// Otherwise it flips after the state's minTime once the legs' forward directions differ by more
/// than minAngle and the leg named by isLeft is not the one farther forward in hip space.
/// </summary>
public class StepHandler : MonoBehaviour {

    float counter;

    public float staticCounter;

    public Step[] steps;

    public bool isLeft;

    Transform leftLeg;
    Transform rightLeg;

    AnimationHandler animationHandler;
    Transform hip;

    void Start() {
        // With a fixed timer the legs, hip and animation handler are never fetched, which is why
        // that path returns before using them.
        if (staticCounter == 0)
        {
            leftLeg = GetComponentInChildren<LegLeft>().transform;
            rightLeg = GetComponentInChildren<LegRight>().transform;

            animationHandler = GetComponent<AnimationHandler>();
            hip = GetComponentInChildren<Hip>().transform;
        }
    }

    void Update () {

        counter += Time.deltaTime;

        if (staticCounter != 0)
        {
            if (counter > staticCounter)
            {
                Switch();
            }
            return;
        }

        if (animationHandler.animationState >= steps.Length || animationHandler.animationState < 0)
        {
            return;
        }

        if (counter > steps [animationHandler.animationState].minTime) {
            if (steps [animationHandler.animationState].minAngle == 0 || steps [animationHandler.animationState].minAngle < Vector3.Angle (leftLeg.forward, rightLeg.forward)) {
                // Flips when isLeft disagrees with whether the left leg's forward point lies ahead
                // of the right's along the hip's z.
                if (isLeft != hip.InverseTransformPoint (leftLeg.position + leftLeg.forward).z > hip.InverseTransformPoint (rightLeg.position + rightLeg.forward).z || steps [animationHandler.animationState].minAngle == 0) {
                    Switch ();
                }
            }
        }
    }

    void Switch() {

        isLeft = !isLeft;

        counter = 0;
    }
}
