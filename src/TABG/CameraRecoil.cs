/*
 * Plays camera recoil along an animation curve. AddRecoil sets the strength and restarts the
 * curve. Each Update then advances with delta time capped at 0.02 and applies only the change in
 * the curve since the last step: yaw around world up on xRotation and pitch on MouseYLook. This
 * continues until the curve's last key time is reached.
 */
using UnityEngine;

namespace TABG
{
	public class CameraRecoil : MonoBehaviour
	{
		private void Start()
		{
			this.mouseY = base.GetComponentInChildren<MouseYLook>();
		}

		private void Update()
		{
			if (!this.hasCurve)
			{
				return;
			}
			float cappedDeltaTime = Mathf.Clamp(Time.deltaTime, 0f, 0.02f);
			if (this.counter < this.usedCurve.keys[this.usedCurve.length - 1].time)
			{
				float curveValue = this.usedCurve.Evaluate(this.counter);
				this.counter += cappedDeltaTime;
				this.deltaValue = curveValue - this.lastValue;
				this.lastValue = curveValue;
				this.xRotation.Rotate(Vector3.up * cappedDeltaTime * this.xRecoil * this.deltaValue, Space.World);
				this.mouseY.rotation += cappedDeltaTime * this.yRecoil * this.deltaValue;
			}
		}

		public void AddRecoil(Vector2 recoil, AnimationCurve curve)
		{
			// With a smoothed delta time of 0.02 the recoil is halved; then (2,1) becomes a
			// horizontal strength of 30 and a vertical strength of -15.
			recoil /= 100f * Time.smoothDeltaTime;
			this.counter = 0f;
			this.lastValue = curve.Evaluate(0f);
			this.usedCurve = curve;
			this.xRecoil = recoil.x * 30f;
			this.yRecoil = recoil.y * -30f;
			this.hasCurve = true;
		}

		public Transform yRotation;

		public Transform xRotation;

		private float counter;

		private float lastValue;

		private AnimationCurve usedCurve;

		private float deltaValue;

		private float xRecoil;

		private float yRecoil;

		private bool hasCurve;

		private MouseYLook mouseY;
	}
}
