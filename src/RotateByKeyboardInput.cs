/*
 * Rotates the transform with WASD. A and D turn it about xVector and W and S about yVector, each
 * optionally taken in local space. The step is a fixed 0.8 per frame, not scaled by time, and is
 * further scaled by muscle function when needAlive is set. It stops when control is required but
 * missing, or when the player is dead.
 */
using UnityEngine;

public class RotateByKeyboardInput : MonoBehaviour
{
	public enum XSpace
	{
		self,
		world
	}

	public enum YSpace
	{
		self,
		world
	}

	public bool useX;

	public XSpace xSpace;

	public Vector3 xVector;

	public bool useY;

	public YSpace ySpace;

	public Vector3 yVector;

	[Header("Control")]
	public bool needControl;

	public bool needAlive;

	private HasControl hasControl;

	private PlayerDeath death;

	private float m = 1f;

	private void Start()
	{
		if (needControl)
		{
			hasControl = base.transform.root.GetComponent<HasControl>();
		}
		if (needAlive)
		{
			death = base.transform.root.GetComponent<PlayerDeath>();
		}
	}

	private void LateUpdate()
	{
		Vector3 keyDirection = Vector3.zero;
		if (Input.GetKey(KeyCode.W))
		{
			keyDirection += Vector3.forward;
		}
		if (Input.GetKey(KeyCode.S))
		{
			keyDirection -= Vector3.forward;
		}
		if (Input.GetKey(KeyCode.D))
		{
			keyDirection += Vector3.right;
		}
		if (Input.GetKey(KeyCode.A))
		{
			keyDirection += Vector3.left;
		}
		// Normalized so two keys at once are not faster; W with D gives about 0.707 on each axis.
		keyDirection = keyDirection.normalized;
		if (needControl && !hasControl.hasControl)
		{
			return;
		}
		if (needAlive)
		{
			// Muscle function is doubled and clamped, so 0.25 gives 0.5 and anything from 0.5 up
			// gives full speed. It is updated before the dead check.
			m = Mathf.Clamp(death.muscleFunction * 2f, 0f, 1f);
			if (death.dead)
			{
				return;
			}
		}
		if (useX)
		{
			Vector3 xAxis = xVector;
			if (xSpace == XSpace.self)
			{
				xAxis = base.transform.TransformDirection(xAxis);
			}
			base.transform.Rotate(xAxis * keyDirection.x * m * 0.8f, Space.World);
		}
		if (useY)
		{
			Vector3 yAxis = yVector;
			if (ySpace == YSpace.self)
			{
				yAxis = base.transform.TransformDirection(yAxis);
			}
			// The W and S input sits in the z component.
			base.transform.Rotate(yAxis * keyDirection.z * m * 0.8f, Space.World);
		}
	}
}
