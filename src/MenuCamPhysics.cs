/*
 * Moves the camera toward the average of the targets' predicted positions, each taken as position
 * plus 0.1 s of velocity. Velocity gains the offset scaled by deltaTime, capped at 0.1, and drag
 * is applied in FixedUpdate. Frames with an unscaled delta over 0.2 s are skipped.
 */
using UnityEngine;

public class MenuCamPhysics : MonoBehaviour
{
    public Rigidbody[] targets;

    Vector3 velocity;

    Vector3 avaragePos;

    public float drag = 0.8f;
    public float movementMultiplier = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(Time.unscaledDeltaTime > 0.2f)
        {
            return;
        }

        float timeStepMultiplierSmooth = Mathf.Clamp(Time.deltaTime, 0, 0.1f);

        avaragePos = Vector3.zero;

        foreach (Rigidbody r in targets)
        {
            // Dividing each term by the count builds the mean in one pass; with no targets the
            // loop never runs, and the target stays at the origin.
            avaragePos += (r.position+r.velocity*0.1f) / targets.Length;
        }
        Vector3 diff;
        diff = avaragePos-transform.position;
        // Chained assignment: diff is scaled by the clamped time step first, then added to
        // velocity.
        velocity += diff = diff * timeStepMultiplierSmooth;

        transform.position += velocity * timeStepMultiplierSmooth * movementMultiplier;
        
    }

    private void FixedUpdate()
    {
        // Damping per physics step, so the effective drag depends on the fixed time step.
        velocity *= drag;
    }
}
