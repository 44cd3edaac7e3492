using System.Collections.Generic;
using UnityEngine;

// Token: 0x0200035B RID: 859
public class Gravity : MonoBehaviour
{
	// Token: 0x06001904 RID: 6404 RVA: 0x000E0A08 File Offset: 0x000DEC08
	private void Start()
	{
		this.ragdoll = base.GetComponent<RagdollHandler>();
		this.death = base.GetComponent<PlayerDeath>();
		this.allRigs = base.GetComponent<RigidbodyHolder>();
		this.standingData = base.GetComponent<StandingDataHandler>();
		this.holding = base.GetComponent<Holding>();
		this.sitting = base.GetComponent<Sitting>();
		this.interaction = base.GetComponent<InteractionHandler>();
		this.m_rigidbodies = this.allRigs.AllRigs;
	}

	// Token: 0x06001905 RID: 6405 RVA: 0x000E0A7C File Offset: 0x000DEC7C
	private void FixedUpdate()
	{
		if (this.death.dead || this.sitting.isSeated)
		{
			return;
		}
		this.gravityMultiplier = Mathf.Clamp(this.ragdoll.notRagdollMultiplier, 0.3f, 1f);
		if (this.interaction.hasTranscended)
		{
			this.gravityMultiplier *= 0.3f;
		}
		if (this.standingData.sinceGrounded > 0f)
		{
			for (int i = 0; i < this.m_rigidbodies.Count; i++)
			{
				if (this.m_rigidbodies[i])
				{
					float gravityStrength = Mathf.Clamp(this.m_rigidbodies[i].drag / 7f, 1f, 2f);
					gravityStrength *= this.gravityMultiplier * this.standingData.sinceGrounded * this.scalingGravity;
					this.m_rigidbodies[i].AddForce(Vector3.down * gravityStrength, ForceMode.Acceleration);
				}
			}
		}
	}

	// Token: 0x04001887 RID: 6279
	public float scalingGravity;

	// Token: 0x04001888 RID: 6280
	private float gravityMultiplier = 1f;

	// Token: 0x04001889 RID: 6281
	private RigidbodyHolder allRigs;

	// Token: 0x0400188A RID: 6282
	private StandingDataHandler standingData;

	// Token: 0x0400188B RID: 6283
	private Holding holding;

	// Token: 0x0400188C RID: 6284
	private PlayerDeath death;

	// Token: 0x0400188D RID: 6285
	private Sitting sitting;

	// Token: 0x0400188E RID: 6286
	private RagdollHandler ragdoll;

	// Token: 0x0400188F RID: 6287
	private InteractionHandler interaction;

	// Token: 0x04001890 RID: 6288
	private List<Rigidbody> m_rigidbodies;
}
