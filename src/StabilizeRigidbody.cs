/*
 * Damps vertical motion by keeping 30% of the rigidbody's vertical velocity each physics step, so
 * 10 becomes 3.
 */
using UnityEngine;

public class StabilizeRigidbody : MonoBehaviour
{

    Rigidbody rig;
    void Start()
    {
        rig = GetComponent<Rigidbody>();

    }

    void FixedUpdate()
    {
        rig.velocity = new Vector3(rig.velocity.x, rig.velocity.y * .3f, rig.velocity.z);
    }

}
