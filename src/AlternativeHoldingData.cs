/*
 * While the holder's AnimationHandler reports the Holding state, writes this component's holding
 * position and rotation into the HoldableObject. Otherwise it restores the values that object had
 * at Start.
 */
using UnityEngine;

public class AlternativeHoldingData : MonoBehaviour
{
    public Vector3 holdingPosition;
    public Vector3 holdingRotation;
    public Vector3 holdingUpRotation;

    [HideInInspector] public Vector3 holdingPositionDefault;
    [HideInInspector] public Vector3 holdingRotationDefault;
    [HideInInspector] public Vector3 holdingUpRotationDefault;

    private HoldableObject holdable;
    private AnimationHandler holderAnim;


    private Vector3 holdingPositionTarget;
    private Vector3 holdingPositionVelocity;
    private Vector3 holdingRotationTarget;
    private Vector3 holdingRotationUpTarget;

    private void Start()
    {
        holdable = GetComponent<HoldableObject>();

        // The defaults are captured once, here, so they are the HoldableObject's values at this
        // moment.
        holdingPositionDefault = holdable.holdingPosition;
        holdingRotationDefault = holdable.holdingRotation;
        holdingUpRotationDefault = holdable.holdingUpRotation;

        var p = Player.localPlayer;
        // With an ADSDEBUGGER under the local player, this component stays off and never writes
        // the pose.
        if (p && p.GetComponentInChildren<ADSDEBUGGER>())
            enabled = false;
    }

    private void Update()
    {
        if (holdable.holder)
        {
            // The lookup runs once per hold, and clearing the reference on release makes the next
            // holder's handler be fetched fresh.
            if (!holderAnim)
                holderAnim = holdable.holder.transform.root.GetComponent<AnimationHandler>();
        }
        else
        {
            holderAnim = null;
        }


        if (holderAnim && holderAnim.animationState == (int) Animations.Holding)
        {
            holdable.holdingPosition = holdingPosition;
            holdable.holdingRotation = holdingRotation;
            holdable.holdingUpRotation = holdingUpRotation;
        }
        else
        {
            holdable.holdingPosition = holdingPositionDefault;
            holdable.holdingRotation = holdingRotationDefault;
            holdable.holdingUpRotation = holdingUpRotationDefault;
        }
    }
}
