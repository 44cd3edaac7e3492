/*
 * Scales the local position once at Start by a random factor between 1 and max.
 */
using System;
using UnityEngine;

public class RandomLocalPositionMultiplier : MonoBehaviour
{
	private void Start()
	{
		base.transform.localPosition *= UnityEngine.Random.Range(1f, this.max);
	}

	public float max = 5f;
}
