/*
 * Each LateUpdate sets only the local x angle to (root's local x plus offset) times -multiplier,
 * and zeroes y and z. With the default multiplier of -2, a root at 10 and offset 0 gives 20.
 */
using UnityEngine;

public class LugerRotationFix : MonoBehaviour
{
	private void Start()
	{
	}

	private void LateUpdate()
	{
		base.transform.localEulerAngles = new Vector3((this.root.localEulerAngles.x + this.offset) * -this.multiplier, 0f, 0f);
	}

	public Transform root;

	public float offset;

	public float multiplier = -2f;
}
