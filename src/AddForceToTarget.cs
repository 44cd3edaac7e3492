/*
 * Each physics step pulls target toward the Head found below this object, by the curve's value at
 * their distance times force. Curve results of zero or less apply nothing.
 */
using UnityEngine;

public class AddForceToTarget : MonoBehaviour
{
    public AnimationCurve forceByRangeCurve;
    public Rigidbody target;
    public float force;
    private Transform head;

    private void Start()
    {
        head = GetComponentInChildren<Head>().transform;
    }

    private void FixedUpdate()
    {
        var f = forceByRangeCurve.Evaluate(Vector3.Distance(head.position, target.position)) * force;
        if (f > 0f) target.AddForce((head.position - target.position).normalized * f);
    }
}
