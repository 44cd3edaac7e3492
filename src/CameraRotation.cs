/*
 * Copies a transform's world rotation into this object's local rotation each late frame.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour
{
	private void Start()
	{
	}

	private void LateUpdate()
	{
		base.transform.localRotation = this.rotationTransform.rotation;
	}

	public Transform rotationTransform;
}
