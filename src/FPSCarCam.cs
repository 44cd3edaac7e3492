using UnityEngine;

// Token: 0x0200034B RID: 843
public class FPSCarCam : MonoBehaviour
{
	// Token: 0x060018CA RID: 6346 RVA: 0x000DFE88 File Offset: 0x000DE088
	private void Start()
	{
		this.startPos = base.transform.localPosition;
		this.shake = base.transform.root.GetComponentInChildren<WobbleShake>();
	}

	// Token: 0x060018CB RID: 6347 RVA: 0x000DFEB4 File Offset: 0x000DE0B4
	private void Update()
	{
		Vector3 rigVelocityChange = this.rig.velocity - this.lastRigVelocity;
		this.cameraVelocity -= rigVelocityChange;
		this.cameraVelocity -= this.cameraVelocity * Time.deltaTime * this.friction;
		Vector3 toStartPos = base.transform.parent.TransformPoint(this.startPos) - base.transform.position;
		this.cameraVelocity += toStartPos.normalized * Mathf.Pow(toStartPos.magnitude, 2f) * Time.deltaTime * this.returnAmount;
		base.transform.position += this.cameraVelocity * Time.deltaTime * this.movementAmount;
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, this.rig.rotation, 10f * Time.deltaTime);
		this.lastRigVelocity = this.rig.velocity;
	}

	// Token: 0x060018CC RID: 6348 RVA: 0x000DFFC7 File Offset: 0x000DE1C7
	private void FixedUpdate()
	{
	}

	// Token: 0x04001845 RID: 6213
	public Rigidbody rig;

	// Token: 0x04001846 RID: 6214
	public float movementAmount = 1f;

	// Token: 0x04001847 RID: 6215
	private Vector3 cameraVelocity;

	// Token: 0x04001848 RID: 6216
	private Vector3 lastRigVelocity;

	// Token: 0x04001849 RID: 6217
	private Vector3 startPos;

	// Token: 0x0400184A RID: 6218
	public float returnAmount = 1f;

	// Token: 0x0400184B RID: 6219
	public float friction = 0.9f;

	// Token: 0x0400184C RID: 6220
	private WobbleShake shake;
}
