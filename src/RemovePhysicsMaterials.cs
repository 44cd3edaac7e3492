/*
 * Calling go strips the shared physics material from every active collider on this object and its
 * children.
 */
using UnityEngine;


public class RemovePhysicsMaterials : MonoBehaviour
{
	public void go()
	{
		Collider[] colliders =  GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
		{
			col.sharedMaterial = null;
		}
	}
}
