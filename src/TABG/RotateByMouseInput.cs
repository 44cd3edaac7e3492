/*
 * Turns its transform from aim input every LateUpdate. Horizontal aim turns it about xVector and
 * vertical aim about yVector, each axis taken in self, world or parent space. Sensitivity comes
 * from the options times 0.7, and also by ADSFOV^0.8/25 when a CameraMovement parent exists. In
 * god cam mode, Mouse X feeds velocityRot, which turns the object about world up and which
 * FixedUpdate decays. freezeUnusedAngles then zeroes the local Euler angles that the axis vectors
 * leave out.
 */
using TABGInput;
using UnityEngine;

namespace TABG
{
	public class RotateByMouseInput : MonoBehaviour
	{
		public enum XSpace
		{
			self,
			world,
			Parent
		}

		public enum YSpace
		{
			self,
			world,
			Parent
		}

		public bool useX;

		public XSpace xSpace;

		public Vector3 xVector;

		public bool useY;

		public bool capY;

		public YSpace ySpace;

		public Vector3 yVector;

		[Header("Control")]
		public bool needControl;

		public bool needAlive;

		public bool freezeUnusedAngles;

		private HasControl hasControl;

		private PlayerDeath death;

		public bool isGodCam;

		private float velocityRot;

		private CameraMovement camMove;

		private TABGInput.PlayerActions m_PlayerActions;

		private float m = 1f;

		private float sensX = 1f;

		private float sensY = 1f;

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
			camMove = GetComponentInParent<CameraMovement>();
			m_PlayerActions = PlayerActions.Instance;
		}

		private void LateUpdate()
		{
			// God cam skips the control check but not the UI check below.
			if (needControl && !hasControl.hasControl && !isGodCam)
			{
				return;
			}
			if (needControl && Player.localPlayer.m_inUI)
			{
				return;
			}
			if (needAlive)
			{
				// Muscle function is doubled and clamped to 0–1 before the dead check, so 0.25
				// gives half speed.
				m = Mathf.Clamp(death.muscleFunction * 2f, 0f, 1f);
				if (death.dead)
				{
					return;
				}
			}
			if (!camMove)
			{
				// Recomputed every frame, so the keyboard boosts applied later do not pile up.
				sensY = 0.7f * OptionsHolder.SensitivityY;
				sensX = 0.7f * OptionsHolder.SensitivityX;
			}
			else
			{
				// A smaller ADSFOV slows aiming. At 25 the factor is 25^0.8/25 ≈ 0.53, and at 60
				// it is about 1.06.
				sensX = 0.7f * (OptionsHolder.SensitivityX * Mathf.Pow(camMove.ADSFOV, 0.8f) / 25f);
				sensY = 0.7f * (OptionsHolder.SensitivityY * Mathf.Pow(camMove.ADSFOV, 0.8f) / 25f);
			}
			if (useX)
			{
				Vector3 xAxis = xVector;
				if (xSpace == XSpace.self)
				{
					xAxis = base.transform.TransformDirection(xAxis);
				}
				if (xSpace == XSpace.Parent)
				{
					if (isGodCam)
					{
						// Accumulates Mouse X times sensY times 5. This happens only when xSpace
						// is Parent.
						velocityRot += Input.GetAxis("Mouse X") * sensY * 5f;
					}
					else
					{
						xAxis = base.transform.parent.TransformDirection(xAxis);
					}
				}
				if (isGodCam)
				{
					// velocityRot is applied in degrees per second about world up, whatever
					// xVector is.
					base.transform.Rotate(Vector3.up * velocityRot * Time.deltaTime, Space.World);
				}
				else
				{
					if (m_PlayerActions.InputType == InputType.KeyboardAndMouse)
					{
						// Keyboard and mouse input triples horizontal sensitivity here and raises
						// vertical sensitivity by 1.5 below.
						sensX *= 3f;
					}
					base.transform.Rotate(xAxis * m_PlayerActions.Aim.Value.x * m * sensX, Space.World);
				}
			}
			if (useY)
			{
				Vector3 yAxis = yVector;
				if (ySpace == YSpace.self)
				{
					yAxis = base.transform.TransformDirection(yAxis);
				}
				if (ySpace == YSpace.Parent)
				{
					yAxis = base.transform.parent.TransformDirection(yAxis);
				}
				if (m_PlayerActions.InputType == InputType.KeyboardAndMouse)
				{
					sensY *= 1.5f;
				}
				base.transform.Rotate(yAxis * m_PlayerActions.Aim.Value.y * m * sensY, Space.World);
			}
			// Each zero component of an axis vector forces the matching local Euler angle to 0.
			// For example, yVector (1,0,0) zeroes local y and z.
			if (!freezeUnusedAngles)
			{
				return;
			}
			if (useY)
			{
				if (yVector.x == 0f)
				{
					base.transform.localRotation = Quaternion.Euler(0f, base.transform.localEulerAngles.y, base.transform.localEulerAngles.z);
				}
				if (yVector.y == 0f)
				{
					base.transform.localRotation = Quaternion.Euler(base.transform.localEulerAngles.x, 0f, base.transform.localEulerAngles.z);
				}
				if (yVector.z == 0f)
				{
					base.transform.localRotation = Quaternion.Euler(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y, 0f);
				}
			}
			if (useX)
			{
				if (xVector.x == 0f)
				{
					base.transform.localRotation = Quaternion.Euler(0f, base.transform.localEulerAngles.y, base.transform.localEulerAngles.z);
				}
				if (xVector.y == 0f)
				{
					base.transform.localRotation = Quaternion.Euler(base.transform.localEulerAngles.x, 0f, base.transform.localEulerAngles.z);
				}
				if (xVector.z == 0f)
				{
					base.transform.localRotation = Quaternion.Euler(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y, 0f);
				}
			}
		}

		private void FixedUpdate()
		{
			// Decays by 0.9 per physics step, so the spin halves in about 6.6 steps.
			velocityRot *= 0.9f;
		}
	}
}
