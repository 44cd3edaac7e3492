using UnityEngine;

/// <summary>
/// Springs uniform scale toward targetScale. ManagedUpdate adds spring pull to scaleVelocity and
/// integrates it, and FixedUpdate applies drag. The scaler sleeps when scale is within 0.01 of the
/// target and velocity is low. AddForce wakes it.
/// </summary>
public class PhysicsScaler : ManagedUpdateObject
{
    public float spring = 1f;
    public float drag = 0.8f;
    private float scaleVelocity;
    bool isSleeping = true;
    public float targetScale;
    public float clampedSpringDelta = float.MaxValue;
    float cappedTime;

    public bool IsSleeping
    {
        get { return isSleeping; }
        set { isSleeping = value; }
    }

    public override void ManagedUpdate()
    {
        // Only the X axis is read as the current scale, while all three axes get the same change.
        if (Mathf.Abs(targetScale - transform.localScale.x) > 0.01f)
        {
            isSleeping = false;
        }
        else if (Mathf.Abs(scaleVelocity) < 0.01f)
        {
            isSleeping = true;
        }


        if(!isSleeping)
        {
            cappedTime = Mathf.Clamp(Time.deltaTime, 0f, 0.05f);
            // Scale out expo
            scaleVelocity += Mathf.Clamp(targetScale - transform.localScale.x, -clampedSpringDelta, clampedSpringDelta) * spring * cappedTime;

            transform.localScale += (scaleVelocity * Vector3.one) * cappedTime;
            // Each axis is clamped at zero, so an overshoot can't produce a negative scale.
            transform.localScale = new Vector3(Mathf.Clamp(transform.localScale.x, 0f, float.PositiveInfinity),
                                                Mathf.Clamp(transform.localScale.y, 0f, float.PositiveInfinity),
                                                Mathf.Clamp(transform.localScale.z, 0f, float.PositiveInfinity));
        }
    }

    public void AddForce(float force)
    {
        scaleVelocity += force;
        isSleeping = false;
    }

    private void FixedUpdate()
    {
        scaleVelocity *= drag;
    }
}
