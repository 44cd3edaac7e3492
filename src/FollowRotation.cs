using UnityEngine;

// Token: 0x02000340 RID: 832
public class FollowRotation : MonoBehaviour
{
	// Token: 0x060018B1 RID: 6321 RVA: 0x000DF9E5 File Offset: 0x000DDBE5
	private void Start()
	{
	}

	// Token: 0x060018B2 RID: 6322 RVA: 0x000DF9E7 File Offset: 0x000DDBE7
	private void LateUpdate()
	{
		base.transform.rotation = this.target.rotation;
	}

	// Token: 0x04001826 RID: 6182
	public Transform target;
}
