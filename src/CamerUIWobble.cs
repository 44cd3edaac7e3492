/*
 * Moves this transform toward target with a damped spring. FixedUpdate adds the remaining offset
 * to velocity and keeps 90% of it, and Update integrates that velocity every frame.
 */
using UnityEngine;

public class CamerUIWobble : MonoBehaviour
{
    public Transform target;

    private Rigidbody rig;

    private float drag = 0.9f;

    private Vector3 velocity = Vector3.zero;

    private void Start()
    {
        this.rig = base.GetComponentInParent<Rigidbody>();
    }

    private void Update()
    {
        base.transform.position += this.velocity * Time.deltaTime * 1f;
    }

    private void FixedUpdate()
    {
        this.velocity += this.target.position - base.transform.position;
        this.velocity *= this.drag;
    }
}
