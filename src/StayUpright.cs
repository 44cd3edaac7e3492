/*
 * Keeps the object at its starting height offset from target by adding vertical acceleration
 * proportional to the height error; horizontal motion is untouched.
 */
using UnityEngine;

public class StayUpright : MonoBehaviour
{

    float pos;
    public Transform target;
    public float force;

    Rigidbody rig;

    void Start()
    {
        pos = transform.position.y - target.position.y;
        rig = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        Vector3 dif = target.position + Vector3.up * pos - transform.position;

        dif.x = 0;
        dif.z = 0;
        rig.AddForce(dif * force, ForceMode.Acceleration);
    }
}
