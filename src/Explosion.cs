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
			NetworkOwner component = base.GetComponent<NetworkOwner>();
			if (component)
			{
				netOwner = component;
			}
		}
		this.rigs.Clear();
		foreach (Collider collider in Physics.OverlapSphere(base.transform.position, this.radius))
		{
			Rigidbody componentInParent = collider.GetComponentInParent<Rigidbody>();
			RagdollHandler componentInParent2 = collider.GetComponentInParent<RagdollHandler>();
			Damagable damagable = null;
			if (componentInParent && componentInParent.GetComponent<Grenade>())
			{
				continue;
			}
			if (componentInParent)
			{
				damagable = componentInParent.GetComponent<Damagable>();
				if (this.rigs.Contains(componentInParent))
				{
					continue;
				}
			}
			float num = 0f;
			float num2 = Vector3.Distance(base.transform.position, collider.transform.position);
			Ray ray = new Ray(base.transform.position, collider.transform.position - base.transform.position);
			RaycastHit raycastHit;
			bool flag = Physics.Raycast(ray, out raycastHit, num2);
			if (flag && Vector3.Distance(base.transform.position, raycastHit.point) < num2 - 0.5f && !this.ignoreWalls)
			{
				continue;
			}
			if (componentInParent)
			{
				this.rigs.Add(componentInParent);
				num = Mathf.Max(0f, (this.radius - Vector3.Distance(base.transform.position, componentInParent.position)) / this.radius);
				componentInParent.AddExplosionForce(this.force, base.transform.position, this.radius, 1f, ForceMode.Impulse);
				componentInParent.AddExplosionForce(this.unscalingForce, base.transform.position, this.radius, 1f, ForceMode.VelocityChange);
			}
			if (damagable)
			{
				if (damagable.isMainDamagableOnBody && this.effect)
				{
					this.AddEffects(collider.transform.root.transform, num);
				}
				if (!damagable.isMainDamagableOnBody)
				{
					num *= 0.2f;
				}
				if (damagable.highExplosive)
				{
					num *= 15f;
				}
				HasControl componentInParent3 = damagable.GetComponentInParent<HasControl>();
				if ((!componentInParent3 || componentInParent3.hasControl || componentInParent3.isDummy) && this.damage != 0f)
				{
					damagable.TakeDamage(this.damage * num * (componentInParent.position - base.transform.position).normalized, collider.ClosestPoint(base.transform.position), true, null, netOwner, true);
				}
			}
			if (componentInParent2)
			{
				componentInParent2.Fall(num * 2f * this.knockDownMultiplier);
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
