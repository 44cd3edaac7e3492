/*
 * Rotates in world space by Euler angles built from the cross product of local and world up,
 * scaled by the angle between them. It does this once in Start and every frame. When local up
 * already matches world up, both factors are zero and nothing turns.
 */
using UnityEngine;

public class LookUp : MonoBehaviour
{
	private void Start()
	{
		base.transform.Rotate(Vector3.Cross(base.transform.up, Vector3.up) * Vector3.Angle(base.transform.up, Vector3.up), Space.World);
	}

	private void Update()
	{
		base.transform.Rotate(Vector3.Cross(base.transform.up, Vector3.up) * Vector3.Angle(base.transform.up, Vector3.up), Space.World);
	}
}
