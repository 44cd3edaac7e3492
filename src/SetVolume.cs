/*
 * Empty component whose Start does nothing.
 */
using UnityEngine;

public class SetVolume : MonoBehaviour
{
	void Start()
	{

	}
}
