/*
 * Gives the camera a small idle sway: slow Perlin drift plus a spring that mouse movement pushes.
 * All timing is unscaled, so the motion keeps running while time scale is zero.
 */
using UnityEngine;

public class CameraIdleMovement : MonoBehaviour
{
    private Vector3 startPos;

    private Vector3 velocityPos;

    private Vector3 velocity;

    private void Start()
    {
        this.startPos = base.transform.localPosition;
    }

    private void Update()
    {
        // The spring pulls velocity back toward zero offset with stiffness 10, mouse axes add to
        // it, and 0.8 damping is applied each frame.
        this.velocity += -this.velocityPos * 10f;
        this.velocity.y = this.velocity.y + Input.GetAxis("Mouse Y") * 0.1f;
        this.velocity.x = this.velocity.x + Input.GetAxis("Mouse X") * 0.1f;
        this.velocity *= 0.8f;
        this.velocityPos += this.velocity * Time.unscaledDeltaTime * 0.1f;
        float d = 0.05f;
        base.transform.localPosition = this.startPos + base.transform.up * Mathf.PerlinNoise(Time.unscaledTime * 0.1f, Time.unscaledTime * 0.1f) * d + base.transform.right * Mathf.PerlinNoise(Time.unscaledTime * 0.12f, Time.unscaledTime * 0.12f) * d + this.velocityPos;
        // A tiny lerp toward the start position each frame keeps the offset from wandering.
        base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, this.startPos, Time.unscaledDeltaTime * 0.05f);
    }

    private void FixedUpdate()
    {
    }
}
