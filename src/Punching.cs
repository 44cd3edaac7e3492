/*
 * A MonoBehaviour with empty Start and Update, so attaching it has no effect.
 */
using UnityEngine;

public class Punching : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
