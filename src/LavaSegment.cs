/*
 * Waits 10 seconds, then probes 10 units straight down each frame. After the first hit it counts
 * down delay and then drives its local height from goDownCurve. If rotate is set, it also slowly
 * rotates about the axis at right angles to world up and its local offset. hasHit never resets, so
 * later misses do not stop the motion.
 */
using UnityEngine;

public class LavaSegment : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		this.counter += Time.deltaTime;
		if (this.counter < 10f)
		{
			return;
		}
		RaycastHit raycastHit;
		Physics.Raycast(new Ray(base.transform.position, Vector3.down), out raycastHit, 10f);
		if (raycastHit.transform)
		{
			this.hasHit = true;
		}
		if (!this.hasHit)
		{
			return;
		}
		this.delay -= Time.deltaTime;
		if (this.delay < 0f)
		{
			// -delay is the time since the delay ran out. For example, delay 2 samples the curve
			// at 0.5 after 2.5 seconds of counting.
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, this.goDownCurve.Evaluate(-this.delay), base.transform.localPosition.z);
			if (this.rotate)
			{
				base.transform.Rotate(Vector3.Cross(Vector3.up, base.transform.localPosition).normalized * Time.deltaTime * 0.3f, Space.World);
			}
		}
	}

	public float delay;

	public AnimationCurve goDownCurve;

	private bool hasHit;

	private float counter;

	public bool rotate = true;
}
