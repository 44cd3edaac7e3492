/*
 * Once at Start, it fires the UnityEvent when a random value from 0 to 1 falls below chance; a
 * chance of 0 never fires.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class RandomEvent : MonoBehaviour
{
	private void Start()
	{
		float @value = UnityEngine.Random.value;
		if (@value < this.chance)
		{
			this.randomEvent.Invoke();
			return;
		}
	}

	public UnityEvent randomEvent;

	public float chance = 0.5f;
}
