/*
 * Springs the uniform scale back toward the starting x scale, or toward 1 when forced, and
 * AddForce kicks the spring velocity directly.
 */
using UnityEngine;

public class ScaleJiggle : MonoBehaviour
{
    private float startScale;
    private float scaleVelocity;

    public bool force1Scale;
    public float drag = 0.7f;
    public float multiplier = 1;

    void Start()
    {
        startScale = transform.localScale.x;

        if(force1Scale)
        {
            startScale = 1;
        }
    }

    void Update()
    {
        // Uses unscaled time and clamps it to 0.03, so the spring works while paused. For example,
        // scale 1.2 springing toward 1 gives a velocity of -3, then -2.1 after drag.
        float dt = Mathf.Clamp(Time.unscaledDeltaTime, 0, 0.03f);

        float delta = (startScale - transform.localScale.x) * 500f;

        scaleVelocity += delta * dt;

        scaleVelocity *= drag;

        transform.localScale += Vector3.one * scaleVelocity * dt * multiplier;

    }

    public void AddForce(float force)
    {
        scaleVelocity += force * 1;
    }
}
