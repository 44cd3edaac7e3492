/*
 * Each frame, resets the Rigidbody's center of mass to its local origin, overriding any
 * recalculation.
 */
using UnityEngine;

public class IgnoreTensor : MonoBehaviour
{
    private Rigidbody rig;

    private void Start()
    {
        this.rig = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        this.rig.centerOfMass = Vector3.zero;
    }
}
