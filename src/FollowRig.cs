using UnityEngine;

// Token: 0x0200033F RID: 831
public class FollowRig : MonoBehaviour
{
	// Token: 0x060018AE RID: 6318 RVA: 0x000DF951 File Offset: 0x000DDB51
	private void Awake()
	{
		this.startPos = this.target.InverseTransformPoint(base.transform.position);
		this.startRot = this.target.InverseTransformDirection(base.transform.forward);
		this.startRotUp = this.target.InverseTransformDirection(base.transform.up);
	}

	// Token: 0x060018AF RID: 6319 RVA: 0x000DF994 File Offset: 0x000DDB94
	private void LateUpdate()
	{
		base.transform.position = this.target.TransformPoint(this.startPos);
		base.transform.rotation = Quaternion.LookRotation(this.target.TransformDirection(this.startRot), this.target.TransformDirection(this.startRotUp));
	}

	// Token: 0x04001822 RID: 6178
	public Transform target;

	// Token: 0x04001823 RID: 6179
	private Vector3 startRot;

	// Token: 0x04001824 RID: 6180
	private Vector3 startRotUp;

	// Token: 0x04001825 RID: 6181
	private Vector3 startPos;
}
