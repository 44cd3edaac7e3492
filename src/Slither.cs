/*
 * Adds a sideways wiggle to a GenericForceMovement body by pushing each rig perpendicular to the
 * movement direction along a timed curve.
 */
using UnityEngine;

public class Slither : MonoBehaviour
{
    public float offset;
    public AnimationCurve slitherCurve;
    public float forceMultiplier;
    public float timeMultiplier = 1;

    GenericForceMovement movement;

    void Start()
    {
        movement = GetComponent<GenericForceMovement>();
        timeMultiplier *= Random.Range(.9f, 1.1f);
    }

    void FixedUpdate()
    {
        Vector3 dir = Vector3.Cross(movement.movementDirection, Vector3.up).normalized;

        for (int i = 0; i < movement.rigs.Length; i++)
        {
            // The phase is shifted by offset per index and wrapped by % 1; dividing by 1 + 0.2i
            // makes rig 5 get half of rig 0's push.
            movement.rigs[i].rig.AddForce(dir * forceMultiplier * slitherCurve.Evaluate((Time.time * timeMultiplier + offset * i) % 1) / (i * .2f + 1), ForceMode.Acceleration);
        }
    }
}
