/*
 * At Start, it plays one of the states Henimation0 to Henimation7 and sets the Animator speed from
 * randomCurve at a random 0–1 input.
 */
using System;
using UnityEngine;

public class RandomizeAnimation : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<Animator>().Play("Henimation" + UnityEngine.Random.Range(0, 8));
		base.GetComponent<Animator>().speed = this.randomCurve.Evaluate(UnityEngine.Random.value);
	}

	public AnimationCurve randomCurve;
}
