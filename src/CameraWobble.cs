/*
 * Copies the target's world rotation into this local rotation each late frame, if a target is set.
 */
using UnityEngine;

public class CameraWobble : MonoBehaviour
{
	private void Start()
	{
	}

	private void LateUpdate()
	{
		if (this.target)
		{
			base.transform.localRotation = this.target.rotation;
		}
	}

	public Transform target;
}
