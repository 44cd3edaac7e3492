/*
 * Destroys its GameObject once seconds have passed, plus a random extra of up to randomExtra
 * chosen at start.
 */
using UnityEngine;

public class RemoveAfterSeconds : MonoBehaviour
{
	public float randomExtra;

	public float seconds = 2f;

	private void Start()
	{
		if (randomExtra != 0f)
		{
			seconds += Random.Range(0f, randomExtra);
		}
	}

	private void Update()
	{
		seconds -= Time.deltaTime;
		if (seconds < 0f)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
