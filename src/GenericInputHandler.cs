using UnityEngine;

// Token: 0x02000354 RID: 852
public class GenericInputHandler : MonoBehaviour
{
	// Token: 0x060018D5 RID: 6357 RVA: 0x000E021F File Offset: 0x000DE41F
	private void Start()
	{
		this.car = base.GetComponent<Car>();
		this.m_playerActions = TABGInput.PlayerActionsVehicle.Instance;
	}

	// Token: 0x060018D6 RID: 6358 RVA: 0x000E0238 File Offset: 0x000DE438
	private void Update()
	{
		if (!this.hasControl)
		{
			if (TABGChat.inChat)
			{
				this.ResetInput();
			}
			if (this.car && this.car.driverSeat && !this.car.driverSeat.occupant)
			{
				this.ResetInput();
			}
			return;
		}
		this.ResetInput();
		if (this.m_playerActions.Accelerate.IsPressed)
		{
			this.inputDirection += Vector3.forward;
		}
		if (this.m_playerActions.Brake.IsPressed)
		{
			this.inputDirection += Vector3.back;
		}
		if (this.m_playerActions.TurnRight.IsPressed)
		{
			this.inputDirection += Vector3.right;
		}
		if (this.m_playerActions.TurnLeft.IsPressed)
		{
			this.inputDirection += Vector3.left;
		}
		if (this.allowUpAndDown)
		{
			if (Input.GetKey(KeyCode.E))
			{
				this.inputDirection += Vector3.up;
			}
			if (Input.GetKey(KeyCode.Q))
			{
				this.inputDirection += Vector3.down;
			}
		}
		if (this.m_playerActions.HandBrake.IsPressed)
		{
			this.space = true;
		}
		if (this.m_playerActions.Honk.WasPressed)
		{
			this.pressedH = true;
		}
		if (this.normalized)
		{
			this.inputDirection = this.inputDirection.normalized;
		}
		if (Input.GetKey(KeyCode.LeftShift))
		{
			this.shift = true;
		}
	}

	// Token: 0x060018D7 RID: 6359 RVA: 0x000E03E5 File Offset: 0x000DE5E5
	public void ResetInput()
	{
		this.pressedH = false;
		this.inputDirection = Vector3.zero;
		this.space = false;
		this.shift = false;
	}

	// Token: 0x0400186A RID: 6250
	public Vector3 inputDirection;

	// Token: 0x0400186B RID: 6251
	public bool normalized;

	// Token: 0x0400186C RID: 6252
	public bool shift;

	// Token: 0x0400186D RID: 6253
	public bool space;

	// Token: 0x0400186E RID: 6254
	public bool pressedH;

	// Token: 0x0400186F RID: 6255
	public bool hasControl;

	// Token: 0x04001870 RID: 6256
	public bool allowUpAndDown;

	// Token: 0x04001871 RID: 6257
	private Car car;

	// Token: 0x04001872 RID: 6258
	private TABGInput.PlayerActionsVehicle m_playerActions;
}
