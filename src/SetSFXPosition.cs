/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class SetSFXPosition : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}
