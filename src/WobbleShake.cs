/*
 * Springs this transform's rotation back toward world forward, with up pointing up, through a
 * damped angular velocity to which shakes are added. FixedUpdate pushes against the current
 * misalignment and eases friction toward 0.7, while LateUpdate damps the velocity and applies it.
 */
using UnityEngine;

public class WobbleShake : MonoBehaviour {

	Camera mainCam;

    public Vector3 velocity = Vector3.zero;
    public float friction = 0.9f;
    public float movementMultiplier = 10f;
    
    void Start() {
        mainCam = transform.root.GetComponentInChildren<Camera>();
    }

    void LateUpdate() {
        velocity *= friction;
        // Capping deltaTime at 0.02 stops a long frame from applying a large jump in rotation.
        transform.Rotate(velocity * 70f * Mathf.Clamp(Time.deltaTime, 0f, 0.02f));
    }

    void FixedUpdate() {

        Vector3 relativeUp = Vector3.forward;
        // The cross product gives the axis that turns toward the target, and the angle in degrees
        // scales it, so a 30° tilt pushes thirty times harder than a 1° one.
        Vector3 axisUp = Vector3.Cross(transform.forward, relativeUp).normalized * Vector3.Angle(transform.forward, relativeUp);

        relativeUp = Vector3.up;
        Vector3 axisUp2 = Vector3.Cross(transform.up, relativeUp).normalized * Vector3.Angle(transform.up, relativeUp);

        velocity += (axisUp + axisUp2) * movementMultiplier * 40f * Time.fixedDeltaTime;

        friction = Mathf.Lerp(friction, 0.7f, Time.fixedDeltaTime * 1f);
    }

    public void AddShake(Vector3 shake, float newFriction, Vector3 position, float rangeMultiplier = 1f)
    {

        if (!mainCam)
        {
            return;
        }

        Vector3 worldShake = new Vector3(-shake.y, shake.x, shake.z);

        // A new friction only replaces the current one if it is further from 0.7: with a current
        // 0.8, a new 0.95 is taken and a new 0.75 is ignored.
        if (Mathf.Abs(newFriction - 0.7f) > Mathf.Abs(friction - 0.7f))
        {
            friction = newFriction;
        }

        float multiplier = 1f;

        if (position != Vector3.zero)
        {
            multiplier = GetMultiplier(position, 25f * (1f + (shake.magnitude * rangeMultiplier * 0.1f)));
        }
        
        velocity += worldShake * multiplier;
    }

	public void AddShakeWorld(Vector3 shake, float newFriction, Vector3 position, float rangeMultiplier = 1f)
	{

		if (!mainCam) {
			return;
		}

		shake = mainCam.transform.TransformDirection(shake);
		Vector3 worldShake = new Vector3(-Mathf.Abs(shake.z + shake.y), -shake.x, 0f);

		if (Mathf.Abs(newFriction - 0.7f) > Mathf.Abs(friction - 0.7f))
		{
			friction = newFriction;
		}

		float multiplier = 1f;

		if (position != Vector3.zero)
		{
			multiplier = GetMultiplier(position, 25f * (1f + (shake.magnitude * rangeMultiplier * 0.1f)));
		}
		
		velocity += worldShake * multiplier;
	}

	float GetMultiplier(Vector3 pos, float max)
	{
		float dist = Vector3.Distance(pos, mainCam.transform.position);

		// The falloff is linear, from 1 at the camera to 0 at max: with max 25 and a distance of
		// 10, the result is 0.6.
		return Mathf.Clamp((max - dist) / max, 0f, 1f);
	}
}
