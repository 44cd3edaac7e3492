/*
 * Precomputes a thrown object's path a few steps per frame by moving it under gravity and
 * sphere-casting each step against the masked colliders, reflecting and damping its velocity on
 * hits. Update plays the stored positions back by elapsed time at a fixed step. When playback
 * reaches a hit's index, it fires the queued impact effects: sound, the first-collision event, a
 * spin change and the TalkingRock notification. Calculation ends after a slow hit on a fairly flat
 * surface, or at the first hit when stopAtFirstCollision is set. After that the spin decays and
 * weapons turn level.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Calculates the trejectory for some items, like rocks.
/// Then the rock visualy bounces off colliders.
/// </summary>

public class TrejectoryCalculator : MonoBehaviour
{
    /// <summary>
    /// Sphere-cast radius, also used to lift the position off a hit surface.
    /// </summary>
    public float radius = 0.1f;

    public float forwardForce;
    public float upForce;
    Vector3 velocity;
    Vector3 currentCalcPos;

    //the layers that will be used for the collision
    public LayerMask mask;

    //note that I calculate all the trejectory and then use that data to position the rock each frame
    //that is, I can use all the information for collech without itterating each frame
    private List<Vector3> positions = new List<Vector3>();
    public List<TrejectoryCollision> collisions = new List<TrejectoryCollision>();
    private float counter = 0;
    /// <summary>
    /// Simulated step length, so playback index is elapsed time divided by this: at 0.5 seconds the
    /// index is 31.
    /// </summary>
    private float frameLength = 0.016f;

    private bool done = false;

    private Vector3 torque;
    private float rotationAmount = 5;
    //use this to follo velocity
    public bool rotationFollowMovement;

    //stop at first collision
    public bool stopAtFirstCollision;

    private int calculationsThisFrame;

    //max iterations that this can run before I just turn off the script
    private int maxTotalIterations = 10000;
    private bool firstCollision = true;
    private float bounceRotationAmount = 0.2f;
    private TalkingRock talkingRock;
    private OneShotSFX sfx;
    public UnityEvent firstCollisionEvent;
    [HideInInspector]
    public Vector3 firstCollisionNormal;

    void Start()
    {
        talkingRock = GetComponent<TalkingRock>();

        if (!rotationFollowMovement)
        {
            // A random axis whose length of 5 becomes degrees per frame in transform.Rotate.
            torque = Random.insideUnitSphere.normalized * rotationAmount;
        }

        // Velocity starts at zero, so these set the launch velocity in the object's local frame.
        velocity += transform.forward * forwardForce;
        velocity += transform.up * upForce;

        currentCalcPos = transform.position;

        sfx = GetComponent<OneShotSFX>();

        if (GetComponent<TABGWeapon>())
        {
            // Weapons take less spin from each bounce.
            bounceRotationAmount = 0.05f;
            isWeapon = true;
        }
    }

    bool isWeapon = false;

    public int positionID;
    void Update()
    {
        if (!done)
        {
            // Runs three steps per frame to stay ahead of playback; if playback catches up, the
            // clamp holds the last computed point.
            CalculateTrejectory();
        }

        counter += Time.deltaTime * 1;

        //get position
        positionID = (int)Mathf.Clamp(counter / frameLength, 0, positions.Count - 1);

        CheckCollisions(positionID);

        transform.position = positions[positionID];

        if (!rotationFollowMovement)
        {
            transform.Rotate(torque, Space.World);
        }
        else
        {
            // Aligns up with velocity, which is the calculation's latest value rather than the
            // value at the shown position.
            transform.rotation = Quaternion.FromToRotation(transform.up, velocity) * transform.rotation;
        }

        //For weapons: reset rotation when it stops
        if (positionID == (positions.Count - 1) && !rotationFollowMovement)
        {
            // Once playback sits on the last point, the spin shrinks by 5% each frame.
            torque *= .95f;

            if (isWeapon)
            {
                var rr = transform.forward;
                rr.y = 0;

                // Turns a weapon toward its forward direction flattened onto the horizontal plane.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(rr), Time.deltaTime * 5f);
            }
        }
    }

    void CheckCollisions(int currentPositionID)
    {
        for (int a = 0; a < collisions.Count; a++)
        {
            if (collisions[a].collisionID <= currentPositionID)
            {
                //if we have yet to know the first collision, set it here
                if (firstCollision)
                {
                    firstCollisionNormal = collisions[a].normal;
                    
                    if (firstCollisionEvent != null)
                    {
                        firstCollisionEvent.Invoke();
                    }

                    firstCollision = false;
                }

                if (sfx)
                {
                    sfx.Play();
                }

                // Pushes the index out of reach so this hit never fires again.
                collisions[a].collisionID = int.MaxValue;
                torque += collisions[a].rotationDirection * bounceRotationAmount;
                // A torque of 10 that gains 1 becomes 11 × 0.3 = 3.3, so every impact mostly damps
                // spin.
                torque *= 0.3f;

                if (talkingRock)
                {
                    talkingRock.Collision(collisions[a].normal);
                }
            }
        }
    }


    void CalculateTrejectory()
    {
        calculationsThisFrame = 0;

        while (!done && calculationsThisFrame < 3)
        {
            maxTotalIterations--;
            if (maxTotalIterations < 0)
            {
                // Disabling stops Update, which halts both calculation and playback.
                enabled = false;
            }

            calculationsThisFrame++;

            positions.Add(GetNextPoint(currentCalcPos));
        }

    }

    Vector3 GetNextPoint(Vector3 startPos)
    {
        Vector3 pos = Vector3.zero;

        pos = startPos + velocity * frameLength;

        RaycastHit[] hits;

        Ray r = new Ray(startPos, pos - startPos);
        hits = Physics.SphereCastAll(r, radius, Vector3.Distance(startPos, pos), mask);

        // Gravity of 15 per second squared takes 0.24 off vertical speed each step.
        velocity -= Vector3.up * frameLength * 15;

        foreach (RaycastHit h in hits)
        {
            // Skips surfaces whose normal points along the motion, so only surfaces being
            // approached count.
            if (Vector3.Angle(h.normal, pos - startPos) < 90)
            {
                continue;
            }

            velocity = Vector3.Reflect(velocity, h.normal);
            // Bounces keep 30% of speed: 10 becomes 3.
            velocity *= 0.3f;

            pos += h.normal * 0.7f * radius;//avoid collision

            if (stopAtFirstCollision)
            {
                velocity *= 0;
                pos = h.point;
            }

            if (velocity.magnitude < 1)
            {
                // Slow hits on surfaces within 70 degrees of up end the path, while walls keep it
                // going.
                if (Vector3.Angle(Vector3.up, h.normal) < 70 || stopAtFirstCollision)
                {
                    done = true;
                }
            }

            TrejectoryCollision c = new TrejectoryCollision();
            // Count before the Add, which is the index this step's point receives.
            c.collisionID = positions.Count;
            c.rotationDirection = -Vector3.Cross(velocity, h.point);
            c.normal = h.normal;
            collisions.Add(c);
        }

        currentCalcPos = pos;

        return pos;
    }

}
