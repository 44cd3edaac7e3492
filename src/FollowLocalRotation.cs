using UnityEngine;

// Token: 0x0200033E RID: 830
public class FollowLocalRotation : MonoBehaviour
{
	// Token: 0x060018AB RID: 6315 RVA: 0x000DF856 File Offset: 0x000DDA56
	private void Start()
	{
	}

	// Token: 0x060018AC RID: 6316 RVA: 0x000DF858 File Offset: 0x000DDA58
	private void LateUpdate()
	{
		base.transform.localRotation = Quaternion.Euler(new Vector3((!this.x) ? base.transform.localEulerAngles.x : this.target.localEulerAngles.x, (!this.y) ? base.transform.localEulerAngles.y : this.target.localEulerAngles.y, (!this.z) ? base.transform.localEulerAngles.z : this.target.localEulerAngles.z));
	}

	// Token: 0x0400181E RID: 6174
	public Transform target;

	// Token: 0x0400181F RID: 6175
	public bool x = true;

	// Token: 0x04001820 RID: 6176
	public bool y = true;

	// Token: 0x04001821 RID: 6177
	public bool z = true;
}
