/*
 * Collects the world-space positions of every transform in a fence hierarchy whose object name
 * contains "_click", in the order GetComponentsInChildren returns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FenceCloner
{
	public List<Vector3> GetClickPointsFromFence(GameObject fenceToCopyFrom)
	{
		List<Vector3> clickPoints = new List<Vector3>();
		// Passing true also includes inactive children, and the root transform itself is checked
		// too.
		Transform[] childTransforms = fenceToCopyFrom.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in childTransforms)
		{
			string objectName = transform.gameObject.name;
			if (objectName.Contains("_click"))
			{
				clickPoints.Add(transform.position);
			}
		}
		return clickPoints;
	}
}
