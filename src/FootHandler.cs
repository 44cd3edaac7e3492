using UnityEngine;

// Token: 0x02000344 RID: 836
public class FootHandler : MonoBehaviour
{
	// Token: 0x060018B9 RID: 6329 RVA: 0x000DFA94 File Offset: 0x000DDC94
	private void Start()
	{
		this.animHandler = base.transform.root.GetComponent<AnimationHandler>();
		this.moveData = base.transform.root.GetComponent<MovementDataHandler>();
		this.collider = base.GetComponentInChildren<Collider>();
		this.rig = base.GetComponent<Rigidbody>();
		this.footMaterial = this.collider.material;
		this.torso = base.transform.root.GetComponentInChildren<Torso>().transform;
		this.rotationHandler = base.transform.root.GetComponent<RotationHandler>();
		this.stepHandler = base.transform.root.GetComponent<StepHandler>();
		this.anim = base.GetComponentInChildren<AnimationObject>();
	}

	// Token: 0x060018BA RID: 6330 RVA: 0x000DFB3C File Offset: 0x000DDD3C
	private void Update()
	{
		float flatDistanceToTorso = Mathf.Abs(this.torso.position.x - base.transform.position.x) + Mathf.Abs(this.torso.position.z - base.transform.position.z);
		if (this.rotationHandler.hipCorrectionAmount > 30f || (this.anim && this.anim.isLeft != this.stepHandler.isLeft))
		{
			this.SetFoot(false);
		}
		else if (this.animHandler.animationState == 0)
		{
			if (flatDistanceToTorso > 0.1f || this.rotationDif.magnitude > 15f)
			{
				this.SetFoot(false);
			}
			else
			{
				this.SetFoot(true);
			}
		}
		else
		{
			this.SetFoot(true);
		}
	}

	// Token: 0x060018BB RID: 6331 RVA: 0x000DFC13 File Offset: 0x000DDE13
	private void FixedUpdate()
	{
	}

	// Token: 0x060018BC RID: 6332 RVA: 0x000DFC18 File Offset: 0x000DDE18
	private void SetFoot(bool active)
	{
		if (active)
		{
			this.collider.material = this.footMaterial;
		}
		else
		{
		}
	}

	// Token: 0x0400182E RID: 6190
	private AnimationHandler animHandler;

	// Token: 0x0400182F RID: 6191
	private Collider collider;

	// Token: 0x04001830 RID: 6192
	public PhysicMaterial slippery;

	// Token: 0x04001831 RID: 6193
	private PhysicMaterial footMaterial;

	// Token: 0x04001832 RID: 6194
	private Transform torso;

	// Token: 0x04001833 RID: 6195
	private MovementDataHandler moveData;

	// Token: 0x04001834 RID: 6196
	private Rigidbody rig;

	// Token: 0x04001835 RID: 6197
	private RotationHandler rotationHandler;

	// Token: 0x04001836 RID: 6198
	private Vector3 rotationDif;

	// Token: 0x04001837 RID: 6199
	private AnimationObject anim;

	// Token: 0x04001838 RID: 6200
	private StepHandler stepHandler;
}
