using UnityEngine;

// Token: 0x0200034A RID: 842
public class ForcePosition : MonoBehaviour
{
	// Token: 0x060018C7 RID: 6343 RVA: 0x000DFE73 File Offset: 0x000DE073
	private void Start()
	{
	}

	// Token: 0x060018C8 RID: 6344 RVA: 0x000DFE75 File Offset: 0x000DE075
	private void Update()
	{
	}
}
