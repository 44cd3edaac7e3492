/*
 * Accumulates thrust from Use calls and applies it as a velocity change to the last rigidbody
 * passed in, every physics step. The thrust decays each step.
 */
using UnityEngine;

public class JetPack : MonoBehaviour {

  private StandingDataHandler standingData;
  private Vector3 velocity;
  private Rigidbody rig;
    void Start()
    {

    standingData = transform.root.GetComponent<StandingDataHandler>();
  }
  void FixedUpdate() {
    if (rig) {
      // Upward thrust lowers sinceGrounded, which is kept between 0.5 and 25. For example, a
      // velocity.y of 2 subtracts 0.6.
      standingData.sinceGrounded = Mathf.Clamp(standingData.sinceGrounded - velocity.y * 0.3f, 0.5f, 25);
      rig.AddForce(velocity * 25f, ForceMode.VelocityChange);
    }
    velocity.y *= 0.93f;
    velocity.x *= 0.95f;
    velocity.z *= 0.95f;
  }
  public void Use(Rigidbody r, Vector3 dir) {
    rig = r;
    velocity += Vector3.up + dir * 0.2f;
  }
}
