/*
 * Animates local position, advancing only when something calls UpdateAnim, which steps by
 * fixedDeltaTime. Nothing moves until delay plus delay2 reaches zero. Curve mode sets the height
 * from the curve and fires slamEvent once after eventTime. Otherwise a capped spring with drag
 * pulls the object toward localTarget.
 */
using UnityEngine;
using UnityEngine.Events;

public class PhysicsLerp : MonoBehaviour
{
    public bool useCurve = false;
    public AnimationCurve curve;
    public float drag = 0.8f;
    public float multiplier = 1f;
    public float delay2 = 5f;
    public float eventTime = 4f;
    public Vector3 localTarget = new Vector3(0f, 0f, 0f);

    Vector3 velocity = Vector3.zero;
    Vector3 start;
    public float cap = 0f;
    public float delay = 0f;
    Vector3 acceleration;
    float counter;
    public UnityEvent slamEvent;
    bool hasCalledEvent = false;

    void Awake()
    {
        start = transform.localPosition;
    }

    public void UpdateAnim()
    {
        delay -= Time.fixedDeltaTime;
        // delay keeps falling on every call, so with delay 0 and delay2 5 motion starts after 5
        // seconds of calls.
        if (delay + delay2 > 0f) return;
        if (useCurve)
        {
            counter += Time.fixedDeltaTime;
            float curveValue = curve.Evaluate(counter);
            // X and Z are set to zero, so curve mode moves the object only on Y at the parent's
            // origin.
            transform.localPosition = new Vector3(0f, curveValue, 0f);

            if(counter > eventTime && !hasCalledEvent)
            {
                hasCalledEvent = true;
                slamEvent.Invoke();
            }
        }
        else
        {
            acceleration = localTarget - transform.localPosition;
            // A cap of 0 means the pull is not limited.
            if (cap != 0f)
            {
                if (acceleration.magnitude > cap)
                {
                    acceleration = acceleration.normalized * cap;
                }
            }

            velocity += acceleration;
            // Drag is applied once per call, so the damping depends on how often UpdateAnim is
            // called.
            velocity *= drag;

            transform.localPosition += velocity * multiplier * Time.fixedDeltaTime;
        }
    }


}
