using UnityEngine;

// Token: 0x02000349 RID: 841
public class ForceLerp : MonoBehaviour
{
	// Token: 0x060018C3 RID: 6339 RVA: 0x000DFCD3 File Offset: 0x000DDED3
	private void Start()
	{
		this.input = base.GetComponentInParent<GenericInputHandler>();
		this.checkers = base.transform.root.GetComponentsInChildren<CollisionChecker>();
	}

	// Token: 0x060018C4 RID: 6340 RVA: 0x000DFD00 File Offset: 0x000DDF00
	private void LateUpdate()
	{
		float deltaTime = Time.deltaTime;
		float groundedMultiplier = 1f;
		if (this.checkers.Length > 0)
		{
			groundedMultiplier = 0f;
			for (int i = 0; i < this.checkers.Length; i++)
			{
				if (this.checkers[i].sinceGrounded < 0.2f)
				{
					groundedMultiplier += 1f / (float)this.checkers.Length;
				}
			}
		}
		this.inputVelocity += this.rig.angularVelocity.y * 0.5f * groundedMultiplier * deltaTime - deltaTime * this.inputVelocity * this.inputFriction;
		Vector3 acceleration = this.target.position - base.transform.position + this.rig.transform.right * this.inputVelocity * this.inputVelocityAmount + this.rig.velocity * this.predictionAmount;
		this.velocity += acceleration * deltaTime;
		base.transform.position += this.velocity * this.movementMultiplier * deltaTime;
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(this.target.forward), deltaTime * 10f);
	}

	// Token: 0x060018C5 RID: 6341 RVA: 0x000DFE4F File Offset: 0x000DE04F
	private void FixedUpdate()
	{
		this.velocity *= 0.9f;
	}

	// Token: 0x0400183B RID: 6203
	public Rigidbody rig;

	// Token: 0x0400183C RID: 6204
	public float movementMultiplier = 1f;

	// Token: 0x0400183D RID: 6205
	public float predictionAmount;

	// Token: 0x0400183E RID: 6206
	public Transform target;

	// Token: 0x0400183F RID: 6207
	private Vector3 velocity;

	// Token: 0x04001840 RID: 6208
	public float inputVelocityAmount;

	// Token: 0x04001841 RID: 6209
	public float inputFriction;

	// Token: 0x04001842 RID: 6210
	private GenericInputHandler input;

	// Token: 0x04001843 RID: 6211
	private float inputVelocity;

	// Token: 0x04001844 RID: 6212
	private CollisionChecker[] checkers;
}
