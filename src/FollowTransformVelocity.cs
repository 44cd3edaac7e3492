using UnityEngine;

// Token: 0x02000342 RID: 834
public class FollowTransformVelocity : MonoBehaviour
{
	// Token: 0x060018B6 RID: 6326 RVA: 0x000DFA35 File Offset: 0x000DDC35
	private void Start()
	{
	}

	// Token: 0x060018B7 RID: 6327 RVA: 0x000DFA38 File Offset: 0x000DDC38
	private void FixedUpdate()
	{
		base.transform.position = this.transformVelocty.transform.position + this.transformVelocty.velocity * 5f;
		base.transform.rotation = this.transformVelocty.transform.rotation;
	}

	// Token: 0x04001829 RID: 6185
	public TransformVelocity transformVelocty;
}
