/*
 * Turns every LootTAG in the scene into a physics object under this transform. On L it strips
 * those objects of collider, rigidbody, renderer and mesh filter.
 */
using System;
using global::Landfall.Network;
using UnityEngine;

public class LootSimulator : MonoBehaviour
{
	private void Start()
	{
		// The array is filled once, so loot created later is never included.
		this.loot = UnityEngine.Object.FindObjectsOfType<LootTAG>();
		Debug.Log(this.loot.Length);
		Vector3 lootScale = Vector3.one * 0.2f;
		for (int i = 0; i < this.loot.Length; i++)
		{
			// true keeps each item's world position and rotation when it is parented here.
			this.loot[i].transform.SetParent(base.transform, true);
			this.loot[i].transform.localScale = lootScale;
			// FetchComponent is called for a BoxCollider and a Rigidbody on each item; the results
			// are not kept.
			this.loot[i].gameObject.FetchComponent<BoxCollider>();
			this.loot[i].gameObject.FetchComponent<Rigidbody>();
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			for (int i = 0; i < this.loot.Length; i++)
			{
				UnityEngine.Object.Destroy(this.loot[i].gameObject.GetComponent<BoxCollider>());
				UnityEngine.Object.Destroy(this.loot[i].gameObject.GetComponent<Rigidbody>());
				Renderer lootRenderer = this.loot[i].gameObject.GetComponent<Renderer>();
				if (lootRenderer)
				{
					UnityEngine.Object.Destroy(lootRenderer);
				}
				MeshFilter meshFilter = this.loot[i].gameObject.GetComponent<MeshFilter>();
				if (meshFilter)
				{
					UnityEngine.Object.Destroy(meshFilter);
				}
			}
		}
	}

	private LootTAG[] loot;
}
