/*
 * Turns a left click into one local-space velocity change. Update records the click in a pending
 * flag, because the click frame may have no physics step. The next FixedUpdate applies mForce
 * once, logs, and clears the flag.
 */
using UnityEngine;

public class IncForceFromConnected : MonoBehaviour
{
    public Vector3 mForce;
    private Rigidbody mRigidBody;
    private bool mClickPending;

    private void Start()
    {
        this.mRigidBody = GetComponent<Rigidbody >();
    }

    private void FixedUpdate()
    {
        if (!mClickPending)
        {
            return;
        }
        this.mClickPending = false;
        this.mRigidBody.AddRelativeForce(this.mForce, ForceMode.VelocityChange);
        Debug.Log("Do it");
        return;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.mClickPending = true;
        }
    }
}
