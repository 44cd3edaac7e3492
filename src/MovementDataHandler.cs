/*
 * Keeps per-frame movement directions for the body, taken from rotationTarget's forward and right
 * axes. Forward is tilted up or down by a slope value: SetSlope sets it from the ground normal,
 * and Update then eases it back toward zero. It also counts the time since the last jump, which
 * other code resets, and measures the knees' angle from straight down.
 */
using UnityEngine;

public class MovementDataHandler : MonoBehaviour
{
    [HideInInspector]public Vector3 groundedForward;
    [HideInInspector] public Vector3 right;
    [HideInInspector] public Vector3 left;
    [HideInInspector] public Vector3 groundedBack;
    Transform hip;
    Transform torso;
    public Transform rotationTarget;
    [HideInInspector] public float slopeStrenght;
    public float slopeVelocityStrenght;
    [HideInInspector] public Vector3 groundNormal;
    InputHandler inputHandler;

    Transform leftKnee;
    Transform rightKnee;

    [HideInInspector]
    public float sinceJump = 1f;

    // Use this for initialization
    void Start ()
    {
        inputHandler = GetComponent<InputHandler>();
        hip = GetComponentInChildren<Hip>().transform;
        torso = GetComponentInChildren<Torso>().transform;
        if (!rotationTarget)
        {
            rotationTarget = GetComponentInChildren<RotationTarget>().transform;
        }
        var kleft = GetComponentInChildren<KneeLeft>();
        if (kleft)
        {
            leftKnee = kleft.transform;
        }
        var kright = GetComponentInChildren<KneeRight>();
        if (kright)
        {
            rightKnee = kright.transform;
        }

    }
	
	// Update is called once per frame
	void Update () {
        sinceJump += Time.deltaTime;
        groundedForward = rotationTarget.forward;
        // The slope value becomes forward's height before normalizing, so a slope of 0 leaves the
        // flat forward direction unchanged.
        groundedForward.y = slopeStrenght * 1f;
        groundedForward = groundedForward.normalized;
        groundedBack = -groundedForward;
        right = rotationTarget.right;
        left = -rotationTarget.right;
        // Lerping by Time.deltaTime removes that fraction of the slope each frame, about 1.7% at
        // 60 frames per second.
        slopeStrenght = Mathf.Lerp(slopeStrenght, 0, Time.deltaTime * 1f);

    }

    public void SetSlope(Vector3 normal)
    {
        groundNormal = normal;
        var cross = Vector3.Cross(rotationTarget.right, normal);
        // On flat ground the normal points straight up, and crossing a level right axis with it
        // gives a level vector with y 0; a tilted normal gives a signed y.
        slopeStrenght = cross.y;

        var cross2 = Vector3.Cross(Vector3.up, inputHandler.inputMovementDirection);
        var cross3 = Vector3.Cross(cross2, normal);
        slopeVelocityStrenght = cross3.y;
    }

    public float GetSmallestLegAngle()
    {
        // Needs both knees to have been found in Start.
        var left = Vector3.Angle(leftKnee.forward, Vector3.down);
        var right = Vector3.Angle(rightKnee.forward, Vector3.down);
        if (left < right)
        {
            return left;
        }
        return right;
    }
}
