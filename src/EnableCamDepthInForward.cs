/*
 * Makes the attached camera render a depth texture, in edit mode too, unless another mode is
 * already set.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class EnableCamDepthInForward : MonoBehaviour
{
	private void Start()
	{
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
