using UnityEngine;

// Token: 0x02000341 RID: 833
public class FollowTransform : MonoBehaviour
{
	// Token: 0x060018B4 RID: 6324 RVA: 0x000DFA04 File Offset: 0x000DDC04
	private void LateUpdate()
	{
		if (this.target == null)
		{
			return;
		}
		base.transform.position = this.target.position + this.offset;
	}

	// Token: 0x04001827 RID: 6183
	public Transform target;

	// Token: 0x04001828 RID: 6184
	public Vector3 offset;
}
