using System;
using UnityEngine;

[Serializable]
public class MovementRig
{
	public Rigidbody rig;

	public float multiplier = 1f;
}

// Token: 0x02000353 RID: 851
public class GenericForceMovement : MonoBehaviour
{
	// Token: 0x060018D2 RID: 6354 RVA: 0x000E0133 File Offset: 0x000DE333
	private void Start()
	{
		this.checkers = base.GetComponentsInChildren<CollisionChecker>();
	}

	// Token: 0x060018D3 RID: 6355 RVA: 0x000E014C File Offset: 0x000DE34C
	private void FixedUpdate()
	{
		float groundedMultiplier = 1f;
		if (this.useGroundedMultiplier)
		{
			groundedMultiplier = 0f;
			for (int i = 0; i < this.checkers.Length; i++)
			{
				if (this.checkers[i].sinceGrounded < 0.4f)
				{
					groundedMultiplier += 1f / (float)this.checkers.Length;
				}
			}
		}
		foreach (MovementRig movementRig in this.rigs)
		{
			movementRig.rig.AddForce(this.movementDirection * groundedMultiplier * this.forceMultiplier * movementRig.multiplier + Vector3.up * groundedMultiplier * this.forceMultiplierUp * movementRig.multiplier, ForceMode.Acceleration);
		}
	}

	// Token: 0x04001864 RID: 6244
	public Vector3 movementDirection;

	// Token: 0x04001865 RID: 6245
	public float forceMultiplier = 1f;

	// Token: 0x04001866 RID: 6246
	public float forceMultiplierUp = 1f;

	// Token: 0x04001867 RID: 6247
	public MovementRig[] rigs;

	// Token: 0x04001868 RID: 6248
	public bool useGroundedMultiplier;

	// Token: 0x04001869 RID: 6249
	private CollisionChecker[] checkers;
}
