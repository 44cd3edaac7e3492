/*
 * Changes localScale on the selected axes along a curve by adding each frame's change in curve
 * value, so the existing scale is offset rather than replaced. Play starts a coroutine that runs
 * until the last key's time, then fires endAnimationEvent and restarts when loop is set. OnEnable
 * plays the animation when playOnAwake is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



public class CodeAnimation : MonoBehaviour
{
	public AnimationCurve curve;

	public bool loop;
	public bool playOnAwake;

	public UnityEvent endAnimationEvent;

	public bool x = true, y = true, z= true;
	// Use this for initialization
	void OnEnable ()
	{
		if (playOnAwake) {
			Play ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Play ()
	{

		// Each call starts another coroutine, and coroutines running at the same time each add
		// their own deltas.
		StartCoroutine(PlayAnimation());

	}

	IEnumerator PlayAnimation ()
	{

		float t = 0;

		float lastFrameValue = curve.Evaluate (0);

		while (t < curve.keys [curve.length - 1].time) {
			t += Time.deltaTime;

			// Only the per-frame difference is added; for example, a curve going from 0 to 1 grows
			// each enabled axis by about 1 in total.
			float deltaValue = curve.Evaluate (t) - lastFrameValue;
			lastFrameValue = curve.Evaluate (t);
			if (x) {
				transform.localScale = new Vector3 (transform.localScale.x + deltaValue, transform.localScale.y, transform.localScale.z);

			}
			if (y) {
				transform.localScale = new Vector3 (transform.localScale.x, transform.localScale.y + deltaValue, transform.localScale.z);
			}
			if (z) {
				transform.localScale = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z + deltaValue);
			}
			yield return null;
		}
		endAnimationEvent.Invoke ();
		if (loop) {
			Play ();
		}
	}

}
