/*
 * Tracks whether a car wheel touches the ground and which way its first child faces, pausing while
 * the car's main rigidbody is kinematic, and lets the wheel be shut off.
 */
using Landfall.TABG;
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public Rigidbody rig, carRig;
    public bool isActive;
    CollisionChecker checker;
    public Vector3 forward;
    ConfigurableJoint joint;
    SphereCollider collider;
    public GameObject tire;
    void Start()
    {
        rig = GetComponent<Rigidbody>();
        checker = GetComponent<CollisionChecker>();
        joint = GetComponent<ConfigurableJoint>();
        collider = GetComponentInChildren<SphereCollider>();
        carRig = GetComponentInParent<Car>().mainRig;
    }

    // Update is called once per frame
    void Update()
    {
        if (carRig.isKinematic)
        {
            return;
        }
        // Grounded while the checker's sinceGrounded is below 0.1.
        isActive = checker.sinceGrounded < .1f;
        forward = transform.GetChild(0).forward;
    }

    public void KillWheel()
    {
        // Disabling the component stops Update, so isActive stays false.
        this.enabled = false;
        isActive = false;
        checker.alwaysOn = false;
        checker.active = false;
        if (collider)
        {
            // Shrinks the collider to a quarter of its radius; for example, 0.4 becomes 0.1.
            collider.radius *= .25f;
        }
        if (tire) { tire.SetActive(false); }
    }
}
