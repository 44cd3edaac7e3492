/*
 * Turns and spins a wheel model to match its parent rigidbody, doing nothing while that body is
 * kinematic.
 */
using UnityEngine;

public class WheelVisualizer : MonoBehaviour {

	Rigidbody rig;
	public float turnAmount = 1f;
	public float spinAmount;

	float turn;
    GenericInputHandler input;
    float inputVelocity;

    void Start()
    {
        rig = GetComponentInParent<Rigidbody>();
        input = GetComponentInParent<GenericInputHandler>();
    }

	void Update () {
        if (rig.isKinematic)
        {
            return;
        }

        // Steering eases toward the horizontal input each frame, and the first child rolls with
        // the body's local forward speed.
        turn = Mathf.Lerp(turn, input.inputDirection.x, Time.deltaTime * 5);

		transform.localRotation = Quaternion.Euler (transform.localEulerAngles.x, turn * 20f * turnAmount, 0f);

		transform.GetChild (0).Rotate (Vector3.right * spinAmount * Time.deltaTime * rig.transform.InverseTransformDirection(rig.velocity).z, Space.Self);
	}

}
