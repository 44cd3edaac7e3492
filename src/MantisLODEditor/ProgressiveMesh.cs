/*
 * Serializable asset holding one flat triangles array and a shared max_lod_count of 20.
 */
using System;
using UnityEngine;

namespace MantisLODEditor
{
	[Serializable]
	public class ProgressiveMesh : ScriptableObject
	{
		public int[] triangles;

		public static int max_lod_count = 20;
	}
}
