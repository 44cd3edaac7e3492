using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FenceCloner
{
	public List<Vector3> GetClickPointsFromFence(GameObject fenceToCopyFrom)
	{
		List<Vector3> list = new List<Vector3>();
		Transform[] componentsInChildren = fenceToCopyFrom.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			string text = transform.gameObject.name;
			if (text.Contains("_click"))
			{
				list.Add(transform.position);
			}
		}
		return list;
	}
}
