/*
 * Small extension helpers: a linear search of a Transform array, the sum of a vector's three
 * components, and a test that a point lies inside a camera's 0–1 viewport and not behind it.
 */
using UnityEngine;

namespace ProGrids
{
	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;

			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}
		
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 _v = cam.WorldToViewportPoint(point);
			return _v.x >= 0 && _v.x <= 1 && _v.y >= 0 && _v.y <= 1 && _v.z >= 0;
		}
	}
}
