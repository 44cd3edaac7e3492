/*
 * Every physics step, torques the prop so its up axis turns toward world up, pushing harder the
 * further it tilts.
 */
using UnityEngine;

public class PDSOLookUp : MonoBehaviour
{
    Rigidbody rig;
    public float force;
    // Use this for initialization
    void Start()
    {
        rig = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (rig)
        {
            rig.AddTorque(Vector3.Cross(transform.up, Vector3.up) * Vector3.Angle(transform.up, Vector3.up) * force);
        }
    }
}
