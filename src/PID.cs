/*
 * Steers a Rigidbody toward a target position and two target directions with
 * proportional-derivative control, applying each result as a velocity change. DoPID is the entry
 * point: it may lower and tilt the targets, then passes them to AddForce and, when
 * proportionalGainTorque is nonzero, to AddTorque and AddTorqueUp. Each of the three keeps its own
 * previous error between calls, so its derivative term measures change per fixed step. Update
 * refreshes the shared multiplier from SetInertiaTension and tracks the holder's Sitting; while
 * seated, all three drop the derivative term and clamp to half their maximum.
 */
using UnityEngine;

public class PID : MonoBehaviour
{
    public float maxForce;
    public float proportionalGain;
    public float differentialGain;

    public float maxTorque;
    public float proportionalGainTorque;
    public float differentialGainTorque;

    private Rigidbody rig;
    [HideInInspector]
    private Vector3 lastError = Vector3.zero;

    private Vector3 currentForce = Vector3.zero;
    private Vector3 smoothYPos = Vector3.zero;

    private Vector3 lastErrorTorque = Vector3.zero;
    private Vector3 currentTorque = Vector3.zero;

    private Vector3 lastErrorTorqueUp = Vector3.zero;
    private Vector3 currentTorqueUp = Vector3.zero;

    private SetInertiaTension inertia;

    public Transform addForcePoint;
    private Transform forcePoint;

    private HoldableObject holdable;
    private Sitting sitting;

    private Gun gun;

    /// <summary>
    /// Scales every push from DoPID. When SetInertiaTension is present, Update sets it to 1 minus
    /// collisionValue clamped to 0..0.5, so it stays between 0.5 and 1; for example, collisionValue
    /// 0.8 gives 0.5.
    /// </summary>
    public float currentMultiplier = 1;

    void Start()
    {
        rig = GetComponent<Rigidbody>();
        inertia = GetComponent<SetInertiaTension>();
        holdable = GetComponent<HoldableObject>();
        gun = GetComponent<Gun>();
    }

    void Update()
    {
        if (inertia)
        {
            currentMultiplier = 1 - Mathf.Clamp(inertia.collisionValue, 0, 0.5f);
        }

        if (!holdable)
        {
            return;
        }

        // Sitting is fetched from the holder only while it is unset, and it is cleared once
        // nothing holds the object.
        if (holdable.holder)
        {
            if (!sitting)
            {
                sitting = holdable.holder.GetComponent<Sitting>();
            }
        }
        else if (sitting)
        {
            sitting = null;
        }
    }

    public void DoPID(Vector3 targetPosition, Vector3 targetRotation, Vector3 targetRotationUp, float multiplier = 1, bool reloadState = false)
    {
        // While the attached gun reloads, or the caller passes reloadState, the aim is tilted down
        // and the position lowered by half a unit. For example, forward (0,0,1) becomes
        // (0,-0.71,0.71), which is 45 degrees down.
        if (gun && gun.reloading || reloadState)
        {
            targetRotation = (targetRotation - Vector3.up).normalized;
            targetPosition -= Vector3.up * 0.5f;
        }

        AddForce(targetPosition, currentMultiplier * multiplier);

        // With zero rotational gain no torque is applied at all, so the object is pulled but never
        // turned.
        if (proportionalGainTorque != 0)
        {
            AddTorque(targetRotation, currentMultiplier * multiplier);
            AddTorqueUp(targetRotationUp, currentMultiplier * multiplier);
        }
    }

    public void AddForce(Vector3 targetPosition, float multiplier = 1)
    {
        // AddForce can run before Start has cached the Rigidbody, so it is fetched on demand here.
        if (rig == null)
        {
            rig = GetComponent<Rigidbody>();
        }

        if (addForcePoint == null)
        {
            forcePoint = this.transform;
        }
        else
        {
            forcePoint = addForcePoint;
        }

        Vector3 error = targetPosition - forcePoint.position;

        // The derivative is the change in error per fixed physics step. lastError is updated
        // before the seated check so that it stays current even when the term is dropped.
        Vector3 diff = (error - lastError) / Time.fixedDeltaTime;

        lastError = error;

        if (sitting && sitting.isSeated)
        {
            diff = Vector3.zero;
        }

        currentForce = (error * proportionalGain) + (diff * differentialGain);
        currentForce = Vector3.ClampMagnitude(currentForce, maxForce);

        if (sitting && sitting.isSeated)
        {
            currentForce = Vector3.ClampMagnitude(currentForce, maxForce * 0.5f);
        }

        if (addForcePoint)
        {
            // Force is scaled by fixedDeltaTime times 60, which is 1.2 at a 0.02 s step. It is
            // applied as a direct velocity change, so the body's mass has no effect.
            rig.AddForceAtPosition(currentForce * Time.fixedDeltaTime * 60 * multiplier, addForcePoint.position, ForceMode.VelocityChange);
        }
        else
        {
            rig.AddForce(currentForce * Time.fixedDeltaTime * 60 * multiplier, ForceMode.VelocityChange);
        }
    }

    public void AddTorque(Vector3 targetRotation, float multiplier = 1)
    {
        // The error axis is the cross product of the target and forward, weighted by the angle in
        // degrees capped at 3. Past 3 degrees, only the sine inside the cross product still grows;
        // at 90 degrees between unit vectors the weight is 3 and the cross product has length 1.
        Vector3 error = (Mathf.Clamp(Vector3.Angle(targetRotation, this.transform.forward), 0, 3) * Vector3.Cross(targetRotation, this.transform.forward));

        Vector3 diff = (error - lastErrorTorque) / Time.fixedDeltaTime;

        lastErrorTorque = error;

        if (sitting && sitting.isSeated)
        {
            diff = Vector3.zero;
        }

        currentTorque = (error * proportionalGainTorque) + (diff * differentialGainTorque);

        currentTorque = Vector3.ClampMagnitude(currentTorque, maxTorque);

        if (sitting && sitting.isSeated)
        {
            currentTorque = Vector3.ClampMagnitude(currentTorque, maxTorque * 0.5f);
        }

        // Negated because Cross(target, forward) is the axis that turns the target toward forward,
        // the opposite of turning forward onto the target.
        rig.AddTorque(-currentTorque * Time.fixedDeltaTime * 60 * multiplier, ForceMode.VelocityChange);
    }

    public void AddTorqueUp(Vector3 targetRotation, float multiplier = 1)
    {
        // Same scheme as AddTorque, but it aligns transform.up with its target, with its own
        // stored error and the same gains and caps.
        Vector3 error = (Mathf.Clamp(Vector3.Angle(targetRotation, this.transform.up), 0, 3) * Vector3.Cross(targetRotation, this.transform.up));

        Vector3 diff = (error - lastErrorTorqueUp) / Time.fixedDeltaTime;

        lastErrorTorqueUp = error;

        if (sitting && sitting.isSeated)
        {
            diff = Vector3.zero;
        }

        currentTorqueUp = (error * proportionalGainTorque) + (diff * differentialGainTorque);

        currentTorqueUp = Vector3.ClampMagnitude(currentTorqueUp, maxTorque);

        if (sitting && sitting.isSeated)
        {
            currentTorqueUp = Vector3.ClampMagnitude(currentTorqueUp, maxTorque * 0.5f);
        }
        rig.AddTorque(-currentTorqueUp * Time.fixedDeltaTime * 60 * multiplier, ForceMode.VelocityChange);
    }
}
