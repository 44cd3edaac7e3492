/*
 * Sets the Light's intensity from curve, using seconds since start. Once that time passes the
 * curve's last key, it destroys both the Light and itself. The curve needs at least one key.
 */
using System;
using UnityEngine;

public class LightAnimation : MonoBehaviour
{
	private void Start()
	{
		this.light = base.GetComponent<Light>();
	}

	private void Update()
	{
		this.t += Time.deltaTime;
		this.light.intensity = this.curve.Evaluate(this.t);
		if (this.t > this.curve.keys[this.curve.keys.Length - 1].time)
		{
			UnityEngine.Object.Destroy(this.light);
			UnityEngine.Object.Destroy(this);
		}
	}

	public AnimationCurve curve;

	private float t;

	private Light light;
}
