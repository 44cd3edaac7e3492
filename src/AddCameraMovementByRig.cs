/*
 * Sways this object against a rigidbody's motion. Each physics step the velocity loses
 * rig.velocity times rigForce, gains a spring pull back toward the start point, and is then damped
 * by friction.
 */
using UnityEngine;

public class AddCameraMovementByRig : MonoBehaviour
{
    public Rigidbody rig;
    public float returnForce;
    public float rigForce;
    public float movementMultiplier = 1f;
    public float friction = 0.97f;
    private Vector3 velocity;
    private Vector3 startPos;

    private void Start()
    {
        startPos = transform.localPosition;
    }

    private void FixedUpdate()
    {
        velocity -= rig.velocity * rigForce;
        // startPos is local, so converting it through the parent each step keeps the rest point
        // moving with the parent.
        velocity += (transform.parent.TransformPoint(startPos) - transform.position) * returnForce;
        velocity *= friction;
        transform.position += velocity * movementMultiplier;
    }
}
