/*
 * Jitters the object around its starting local position with Perlin noise on each enabled axis,
 * and uses unscaled time so it keeps moving while the game is paused.
 */
using UnityEngine;

public class Rumble : MonoBehaviour
{
	public float speed = 1;
	public bool x;
	public bool y;
	public bool z;
	private Vector3 startPos;
	private Vector3 rumble;
	public float amount;
	private float seed1;
	private float seed2;
	private float seed3;

	private void Start()
	{
		startPos = transform.localPosition;
		seed1 = UnityEngine.Random.Range(1f, 10000f);
		seed2 = UnityEngine.Random.Range(1f, 10000f);
		seed3 = UnityEngine.Random.Range(1f, 10000f);
	}

	private void Update()
	{
		if (x)
		{
			// Noise in 0..1 minus 0.5 gives about ±0.5, so with amount 2 the offset stays within
			// about ±0.05 units.
			rumble.x = Mathf.PerlinNoise((Time.unscaledTime * speed) + seed1, (Time.unscaledTime * speed) + seed1) - 0.5f;
		}

		if (y)
		{
			rumble.y = Mathf.PerlinNoise((Time.unscaledTime * speed) + seed2, (Time.unscaledTime * speed) + seed2) - 0.5f;
		}
		if (z)
		{
			rumble.z = Mathf.PerlinNoise((Time.unscaledTime * speed) + seed3, (Time.unscaledTime * speed) + seed3) - 0.5f;
		}

		transform.localPosition = startPos + rumble * amount * 0.05f;
	}
}
