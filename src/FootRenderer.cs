using UnityEngine;

// Token: 0x02000347 RID: 839
public class FootRenderer : MonoBehaviour
{
	// Token: 0x060018C0 RID: 6336 RVA: 0x000DFC64 File Offset: 0x000DDE64
	private void Start()
	{
		this.collisionChecker = base.GetComponentInParent<CollisionChecker>();
		this.movementData = base.transform.root.GetComponent<MovementDataHandler>();
	}

	// Token: 0x060018C1 RID: 6337 RVA: 0x000DFC88 File Offset: 0x000DDE88
	private void Update()
	{
		if (this.collisionChecker.sinceGrounded < 0.1f)
		{
			base.transform.rotation = Quaternion.LookRotation(this.movementData.groundedForward);
		}
		else
		{
			base.transform.rotation = Quaternion.identity;
		}
	}

	private CollisionChecker collisionChecker;

	private MovementDataHandler movementData;
}
