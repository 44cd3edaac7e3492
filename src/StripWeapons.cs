/*
 * Calls SpawnStrip on every active Pickup under this object at Start.
 */
using UnityEngine;

public class StripWeapons : MonoBehaviour
{
	private void Start()
	{
		var ps = GetComponentsInChildren<Pickup>();

		foreach (Pickup p in ps)
		{
			p.SpawnStrip();
		}
	}
}
