using UnityEngine;

public class IncForceFromConnected : MonoBehaviour
{
    public Vector3 mForce;
    private Rigidbody mRigidBody;
    private bool mDoShit;

    private void Start()
    {
        this.mRigidBody = GetComponent<Rigidbody >();
    }

    private void FixedUpdate()
    {
        if (!mDoShit)
        {
            return;
        }
        this.mRigidBody.AddRelativeForce(this.mForce, ForceMode.VelocityChange);
        Debug.Log("Do it");
        return;
    }

    private void Update()
    {
        this.mDoShit = Input.GetMouseButtonDown(0);
    }
}
