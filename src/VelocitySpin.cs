/*
 * Spins and scales the object by curves sampled at the elapsed time.
 */
using UnityEngine;

public class VelocitySpin : MonoBehaviour
{
	public float multiplier = 1f;

	public Vector3 rotation;

	public AnimationCurve curve;

	public AnimationCurve scaleCurve;

	private float counter;

	private void Start()
	{
	}

	private void Update()
	{
		// Capping the step at 0.02 s keeps long frames from jumping ahead on the curves, and the
		// factor 60 makes rotation read as degrees per frame at 60 fps.
		float cappedDeltaTime = Mathf.Clamp(Time.deltaTime, 0f, 0.02f);
		counter += cappedDeltaTime;
		base.transform.Rotate(rotation * multiplier * curve.Evaluate(counter) * cappedDeltaTime * 60f, Space.Self);
		base.transform.localScale = Vector3.one * scaleCurve.Evaluate(counter);
	}
}
