/*
 * Turns the object to face the velocity of the nearest Rigidbody on itself or a parent, but only
 * above a speed of 2; slower, it keeps its last rotation.
 */
using UnityEngine;

public class LookAtVelocity : MonoBehaviour
{
    private void Start()
    {
        this.rig =GetComponentInParent<Rigidbody>();
    }

    private void LateUpdate()
    {
        if (this.rig.velocity.magnitude > 2f)
        {
            this.transform.rotation = Quaternion.LookRotation(this.rig.velocity);
        }
    }
    private Rigidbody rig;
}
