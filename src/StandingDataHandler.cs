/*
 * Tracks ground contact. TouchGround, when called, resets sinceGrounded, sets isGrounded, and
 * records distance and slope. FixedUpdate advances the timers only in steps without a report,
 * clears isGrounded after 0.05 s, and then resets the report flag. Coming back after more than 0.5
 * s airborne shakes the camera and calls Land.
 */
using UnityEngine;

public class StandingDataHandler : MonoBehaviour
{
    public float sinceGrounded;
    public float sinceLanded;
    public bool isGrounded;

    public float distanceToGround = 1;
    bool hasRecievedTouchedGround;

    MovementDataHandler moveMentData;

    PlayerKnockback knockback;
    WobbleShake wobbleShake;

    Sitting sitting;

    bool wasGroundedThisFrame;

    void Start()
    {
        wobbleShake = GetComponentInChildren<WobbleShake>();
        knockback = GetComponent<PlayerKnockback>();
        sitting = GetComponent<Sitting>();
    }

    void FixedUpdate()
    {
        if (!hasRecievedTouchedGround)
        {
            // Zeroing before the add keeps sinceGrounded at one step's length while seated.
            if (sitting.isSeated)
            {
                sinceGrounded = 0;
            }
            sinceGrounded += Time.fixedDeltaTime;
            sinceLanded += Time.fixedDeltaTime;
            moveMentData = GetComponent<MovementDataHandler>();
            if (sinceGrounded > 0.05)
            {
                isGrounded = false;
            }
        }

        hasRecievedTouchedGround = false;
    }

    void LateUpdate()
    {
    }

    public void TouchGround(float distance, Vector3 normal)
    {
        if (sinceGrounded > .5f && wobbleShake)
        {
            wobbleShake.AddShake(-Vector3.up * 2 * Mathf.Pow(sinceGrounded, 1.5f), .8f, Vector3.zero, 1);
        }
        if (sinceGrounded > .5f)
        {
            Land(sinceGrounded);
        }


        sinceGrounded = 0;
        isGrounded = true;

        // Within one physics step the first report sets the distance and later ones keep the
        // largest, so reports of 0.8 and 1.1 give 1.1.
        if (distance > distanceToGround || !hasRecievedTouchedGround)
        {
            distanceToGround = distance;
        }

        hasRecievedTouchedGround = true;

        moveMentData.SetSlope(normal);
    }

    void Land(float landForce)
    {
        sinceLanded = 0;
        GetComponent<PlayerSounds>().Land();
        // Over 3 s airborne always triggers a ragdoll fall of 0.5, since landForce × 0.5 then
        // exceeds the 0.5 clamp.
        if (landForce > 3)
        {
            GetComponent<RagdollHandler>().Fall(Mathf.Clamp(landForce * 0.5f, 0, .5f));
        }
    }
}
