/*
 * An empty behaviour: Start and Update have no bodies.
 */
using UnityEngine;

public class BirdCage : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
