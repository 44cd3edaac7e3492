/*
 * Each physics step, once this transform faces more than 90 degrees away from the head's forward,
 * it adds angular velocity around their cross axis in proportion to the excess angle. It then
 * rotates by that velocity and damps it by 0.6.
 */
using UnityEngine;


public class ReturnCameraIfTooFarOut : MonoBehaviour
{
    Transform target;

    Vector3 velocity;
	// Use this for initialization
	void Start ()
    {
        target = transform.root.GetComponentInChildren<Head>().transform;
    }

    // Update is called once per frame
    void LateUpdate ()
    {
    }


    void FixedUpdate()
    {
        if (Vector3.Angle(transform.forward, target.forward) > 90)
        {
            velocity += Vector3.Cross(target.forward, transform.forward).normalized * (Vector3.Angle(target.forward, transform.forward) - 90);
        }

        transform.Rotate(-velocity * 10, Space.Self);

        velocity *= 0.6f;
    }
}
