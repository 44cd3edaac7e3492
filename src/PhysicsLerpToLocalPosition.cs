/*
 * A spring-damper moves the local position toward targetPosition. Velocity is updated in
 * FixedUpdate, or in Update when useFixedUpdate is off. Position is always integrated in Update.
 * AddForce kicks the velocity directly. With hardTarget, passing the target counts as a hit: the
 * velocity bounces back reduced, a sound plays and the object snaps to the target.
 */
using UnityEngine;

public class PhysicsLerpToLocalPosition : MonoBehaviour
{
    public OneShotSFX hitTargetSound;
    public bool hardTarget = false;

    public bool useFixedUpdate = true;
    public Vector3 targetPosition = Vector3.zero;
    public float hitFriction = 0.5f;
    public float killVelocity = 0.1f;
    public float spring = 10f;
    public float drag = 0.8f;
    public bool unscaled = false;
    Vector3 velocity;
    bool targetIsLeftOf = false;
    Vector3 startPos;
    float startDistToTarget = 0f;

    void Start()
    {
        startPos = transform.localPosition;
        startDistToTarget = Vector3.Distance(startPos, targetPosition);
    }

    void UpdateVelocity()
    {
        var accel = targetPosition - transform.localPosition;
        velocity += accel;
        // Drag runs once per update, so damping follows the update rate. FixedUpdate keeps that
        // rate steady.
        velocity *= drag;
    }

    void FixedUpdate()
    {
        if(useFixedUpdate)
        {
            UpdateVelocity();
        }
    }

    public void AddForce(Vector3 force)
    {
        // Added as is, with no mass or time scaling.
        velocity += force;
    }

    Vector3 DeltaPos()
    {
        // The 0.05 cap makes a long frame move no farther than a 20 fps frame would.
        return velocity * spring * Mathf.Clamp(unscaled ? Time.unscaledDeltaTime : Time.deltaTime, 0f, 0.05f);
    }

    void Update()
    {
        if (!useFixedUpdate) UpdateVelocity();

        var pos = DeltaPos();
        transform.localPosition += pos;

        // Spike mitigation
        if(hardTarget)
        {
            var dist = Vector3.Distance(startPos, transform.localPosition);
            // With start at the origin and target (0,1,0), reaching y = 1.2 gives a distance of
            // 1.2, which is more than 1, so a hit is detected.
            if (dist > startDistToTarget)
            {
                Debug.Log("SWITCH");
                velocity = -velocity * hitFriction;
                // Bounces slower than killVelocity are stopped outright.
                if (velocity.magnitude < killVelocity)
                    velocity = Vector3.zero;

                hitTargetSound.Play();
                transform.localPosition = targetPosition;
            }   
        }
    }
}
