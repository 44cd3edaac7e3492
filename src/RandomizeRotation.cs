/*
 * At start, turns the object once about a random axis by a random angle within ±spread, or by
 * exactly ±spread when normalized is set.
 */
using UnityEngine;

public class RandomizeRotation : MonoBehaviour
{
	public float spread;

	public bool normalized;

	private void Start()
	{
		float angle = Random.Range(0f - spread, spread);
		if (normalized)
		{
			angle = ((!(angle > 0f)) ? (-1f * spread) : (1f * spread));
		}
		base.transform.Rotate(Random.insideUnitSphere.normalized, angle);
	}
}
