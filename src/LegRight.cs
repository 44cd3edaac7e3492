/*
 * Empty Start and Update; its type alone marks the object it sits on.
 */
using UnityEngine;

public class LegRight : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
