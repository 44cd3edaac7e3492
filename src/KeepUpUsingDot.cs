/*
 * Rolls the object back upright with torque around its forward axis. The torque grows with the
 * tilt and is reduced by the parent car's ground multiplier.
 */
using UnityEngine;

public class KeepUpUsingDot : MonoBehaviour {

	public float force;

  private Rigidbody rig;
  private Car car;
  // Use this for initialization
  void Start () {
    rig = GetComponent<Rigidbody>();
    car = GetComponentInParent<Car>();
  }
	
	// Update is called once per frame
	void FixedUpdate () {
    float dot = Vector3.Dot(transform.up, Vector3.up);
    // dot is now 0 when upright, -1 when on its side and -2 when upside down, so the torque scales
    // with the tilt.
    dot -= 1;
    float side = 1;
    // eulerAngles.z runs from 0 to 360, so a value above 180 means a roll to the other side and
    // flips the torque direction.
    if (transform.rotation.eulerAngles.z < 0 || transform.rotation.eulerAngles.z > 180f) {
      side *= -1;
    }
    if (car) {
      dot *= Mathf.Clamp(car.groundMultiplier, 0.2f, 1f);
    }
    rig.AddTorque(transform.forward * force * dot * side, ForceMode.Acceleration);
  }
}
