/*
 * Each physics step applies acceleration to this object's Rigidbody as a mass-independent
 * acceleration.
 */
using UnityEngine;

public class ConstantAcceleration : MonoBehaviour
{
    public Vector3 acceleration;

    private Rigidbody rig;

    private void Start()
    {
        this.rig = base.GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        this.rig.AddForce(this.acceleration, ForceMode.Acceleration);
    }
}
