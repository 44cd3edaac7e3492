using UnityEngine;

namespace ProceduralRobots
{
	// Token: 0x0200033A RID: 826
	public class EyeLook : MonoBehaviour
	{
		// Token: 0x0600189E RID: 6302 RVA: 0x000DF444 File Offset: 0x000DD644
		private void Start()
		{
			this.rig = base.transform.root.GetComponentInChildren<Rigidbody>();
			this.startPos = base.transform.localPosition;
		}

		// Token: 0x0600189F RID: 6303 RVA: 0x000DF470 File Offset: 0x000DD670
		private void Update()
		{
			Vector3 bodyMotion = Vector3.ProjectOnPlane(this.rig.velocity, base.transform.parent.forward) * Time.deltaTime * 2f;
			this.velocity += bodyMotion;
			if (this.target)
			{
				this.velocity += (this.target.position - base.transform.position) * Time.deltaTime * 50f;
			}
			else
			{
				this.velocity += (base.transform.parent.TransformPoint(this.startPos) - base.transform.position) * Time.deltaTime * 100f;
			}
			this.velocity = Vector3.ProjectOnPlane(this.velocity, base.transform.parent.forward);
			Vector3 nextPosition = base.transform.position + this.velocity * Time.deltaTime;
			if (Vector3.Distance(base.transform.parent.TransformPoint(this.startPos), nextPosition) > this.movementRadius)
			{
				this.velocity = Vector3.ProjectOnPlane(this.velocity, base.transform.parent.TransformPoint(this.startPos) - nextPosition);
				nextPosition = base.transform.position + this.velocity * Time.deltaTime;
			}
			base.transform.position = nextPosition;
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, this.defaultZ);
		}

		// Token: 0x060018A0 RID: 6304 RVA: 0x000DF682 File Offset: 0x000DD882
		private void FixedUpdate()
		{
			this.velocity *= 0.7f;
		}

		// Token: 0x04001803 RID: 6147
		public float movementRadius = 0.1f;

		// Token: 0x04001804 RID: 6148
		public Transform target;

		// Token: 0x04001805 RID: 6149
		private Vector3 velocity;

		// Token: 0x04001806 RID: 6150
		private Vector3 targetPos;

		// Token: 0x04001807 RID: 6151
		private Rigidbody rig;

		// Token: 0x04001808 RID: 6152
		private Vector3 startPos;

		// Token: 0x04001809 RID: 6153
		private float defaultZ = 0.03f;
	}
}
