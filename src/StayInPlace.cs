/*
 * Holds a rigidbody at a horizontal stop point when there is no movement input. While input
 * exceeds 0.1, the point tracks the position 0.2 s ahead at current velocity. Without input, a
 * horizontal spring scaled by strength pulls toward it. If the body drifts over 1 m away, the hold
 * breaks and the next step re-anchors at the current position.
 */
using UnityEngine;

public class StayInPlace : ManagedFixedUpdateObject
{
    InputHandler input;
    public Rigidbody rig;
    public float force;

    Vector3 stopPosition;

    bool isBroken;

    PlayerDeath death;
    Strength str;

    float strength = 1;

    protected override void Start()
    {
        str = GetComponent<Strength>();

        input = GetComponent<InputHandler>();
        death = GetComponent<PlayerDeath>();
        stopPosition = rig.position;

        base.Start();
    }

    public override void ManagedFixedUpdate()
    {
        if (death.dead)
        {
            return;
        }

        strength = str.strength;

        if (input.inputMovementDirection.magnitude > .1f)
        {
            stopPosition = rig.position + rig.velocity * .2f;
            isBroken = false;
        }
        else if (!isBroken)
        {
            // The distance includes height, although the pull itself is horizontal only.
            if (Vector3.Distance(stopPosition, rig.position) > 1)
            {
                isBroken = true;
            }

            Vector3 delta = stopPosition - rig.position;
            delta.y = 0;
            rig.AddForce(delta * force * strength, ForceMode.Acceleration);
        }
        else
        {
            stopPosition = rig.position;
            isBroken = false;
        }
    }

    public void Recoil(Vector3 recoilDir)
    {
        // Moves the anchor half a unit along the recoil direction and re-arms the hold.
        stopPosition = rig.position + recoilDir * .5f;
        isBroken = false;
    }
}
