/*
 * Holds an always flag; its Start and Update methods do nothing.
 */
using UnityEngine;

public class RemoveMouse : MonoBehaviour
{
	public bool always;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
