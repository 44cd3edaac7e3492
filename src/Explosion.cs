using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000372 RID: 882
public class Explosion : MonoBehaviour
{
	// Token: 0x06001DA9 RID: 7593 RVA: 0x000F1FF5 File Offset: 0x000F01F5
	private void Start()
	{
		this.effect = base.GetComponent<PlayerEffect>();
		if (this.auto)
		{
			this.Explode();
		}
	}

	// Token: 0x06001DAA RID: 7594 RVA: 0x000F2011 File Offset: 0x000F0211
	public void AnimationExplode()
	{
		this.Explode(null);
	}

	// Token: 0x06001DAB RID: 7595 RVA: 0x000F201A File Offset: 0x000F021A
	public void Explode()
	{
		this.Explode(null);
	}

	// Token: 0x06001DAC RID: 7596 RVA: 0x000F2024 File Offset: 0x000F0224
	public void Explode(NetworkOwner netOwner)
	{
		if (this.checkForOwner)
		{
			NetworkOwner networkOwner = base.GetComponent<NetworkOwner>();
			if (networkOwner)
			{
				netOwner = networkOwner;
			}
		}
		this.rigs.Clear();
		foreach (Collider collider in Physics.OverlapSphere(base.transform.position, this.radius))
		{
			Rigidbody rig = collider.GetComponentInParent<Rigidbody>();
			RagdollHandler ragdollHandler = collider.GetComponentInParent<RagdollHandler>();
			Damagable damagable = null;
			if (rig && rig.GetComponent<Grenade>())
			{
				continue;
			}
			if (rig)
			{
				damagable = rig.GetComponent<Damagable>();
				if (this.rigs.Contains(rig))
				{
					continue;
				}
			}
			float rangeMultiplier = 0f;
			float distance = Vector3.Distance(base.transform.position, collider.transform.position);
			Ray ray = new Ray(base.transform.position, collider.transform.position - base.transform.position);
			RaycastHit raycastHit;
			bool rayHit = Physics.Raycast(ray, out raycastHit, distance);
			if (rayHit && Vector3.Distance(base.transform.position, raycastHit.point) < distance - 0.5f && !this.ignoreWalls)
			{
				continue;
			}
			if (rig)
			{
				this.rigs.Add(rig);
				rangeMultiplier = Mathf.Max(0f, (this.radius - Vector3.Distance(base.transform.position, rig.position)) / this.radius);
				rig.AddExplosionForce(this.force, base.transform.position, this.radius, 1f, ForceMode.Impulse);
				rig.AddExplosionForce(this.unscalingForce, base.transform.position, this.radius, 1f, ForceMode.VelocityChange);
			}
			if (damagable)
			{
				if (damagable.isMainDamagableOnBody && this.effect)
				{
					this.AddEffects(collider.transform.root.transform, rangeMultiplier);
				}
				if (!damagable.isMainDamagableOnBody)
				{
					rangeMultiplier *= 0.2f;
				}
				if (damagable.highExplosive)
				{
					rangeMultiplier *= 15f;
				}
				HasControl hasControl = damagable.GetComponentInParent<HasControl>();
				if ((!hasControl || hasControl.hasControl || hasControl.isDummy) && this.damage != 0f)
				{
					damagable.TakeDamage(this.damage * rangeMultiplier * (rig.position - base.transform.position).normalized, collider.ClosestPoint(base.transform.position), true, null, netOwner, true);
				}
			}
			if (ragdollHandler)
			{
				ragdollHandler.Fall(rangeMultiplier * 2f * this.knockDownMultiplier);
			}
		}
	}

	// Token: 0x06001DAD RID: 7597 RVA: 0x000F231B File Offset: 0x000F051B
	private void AddEffects(Transform target, float rangeMultiplier)
	{
		this.effect.DoEffect(target, rangeMultiplier);
	}

	// Token: 0x04001980 RID: 6528
	public float radius = 5f;

	// Token: 0x04001981 RID: 6529
	public float damage = 15f;

	// Token: 0x04001982 RID: 6530
	public float force;

	// Token: 0x04001983 RID: 6531
	public float unscalingForce;

	// Token: 0x04001984 RID: 6532
	public float knockDownMultiplier = 1f;

	// Token: 0x04001985 RID: 6533
	public bool auto;

	// Token: 0x04001986 RID: 6534
	private PlayerEffect effect;

	// Token: 0x04001987 RID: 6535
	private List<Rigidbody> rigs = new List<Rigidbody>();

	// Token: 0x04001988 RID: 6536
	public bool ignoreWalls;

	// Token: 0x04001989 RID: 6537
	public bool checkForOwner;
}
