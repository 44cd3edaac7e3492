/*
 * Turns the pillar to face its horizontal motion since the last frame. When it moves less than 0.1
 * units in a frame, the rotation stays as it was.
 */
using UnityEngine;

public class PillarRotation : MonoBehaviour
{
    Vector3 currentMovementDelta;
    Vector3 lastPos;

    public ParticleSystem part;
    ParticleSystem.EmissionModule emission;

    void Start()
    {
        emission = part.emission;
    }

    void LateUpdate()
    {
        currentMovementDelta = transform.position - lastPos;
        lastPos = transform.position;

        // Height is dropped, so vertical motion never tilts the pillar and LookRotation gets a
        // level direction.
        currentMovementDelta.y = 0f;

        if (currentMovementDelta.magnitude > 0.1f)
        {
            transform.rotation = Quaternion.LookRotation(currentMovementDelta);
        }
        else
        {

        }
    }
}
