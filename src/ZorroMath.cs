/*
 * Component-wise vector product: each axis is a's value times b's.
 */
using UnityEngine;

/// <summary>
/// More math useful for my project
/// </summary>
public static class ZorroMath {

	public static Vector3 MultiplyVectors(Vector3 a, Vector3 b) {
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}
