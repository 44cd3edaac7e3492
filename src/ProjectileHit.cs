using Landfall.Network;
using UnityEngine;
using UnityEngine.Events;
[System.Serializable]
public class ProjectileHitSpawn
{
	public enum SpawnRotation
	{
		normal,
		forward
	}

	public bool onPlayerHit;

	public bool onWaterHit;

	public int effectID;

	public GameObject effectObject;

	public SpawnRotation spawnRotation;
}
public class ProjectileHit : MonoBehaviour
{
	public ProjectileHitSpawn[] objectsToSpawnOnHit;

	private bool done;

	public float force;

	public bool destroyOnHit = true;

	public float damage = 25f;

	public float effectMultiplier = 1f;

	[HideInInspector]
	public ProjectileHitSticky PHSticky;

	public UnityEvent hitEvent;

	private bool m_HasControl;

	private PlayerEffect effect;

	private BulletHitSfx hitSfx;

	[HideInInspector]
	public Transform gunThatShotMe;

	private Vector3 startPos;

	public AnimationCurve damageDropOffCurve;

	public bool damageSelfOnly;

	public bool ignoreBodypartModifier;

	public bool goThroughAll;

	[HideInInspector]
	public UnparentOnHit unparent;

	private void Start()
	{
		if (damageSelfOnly)
		{
			m_HasControl = true;
		}
		effect = GetComponent<PlayerEffect>();
		PHSticky = GetComponent<ProjectileHitSticky>();
		hitSfx = GetComponent<BulletHitSfx>();
		GetComponent<MoveTransform>();
		startPos = base.transform.position;
	}

	private void Update()
	{
	}

	public void SetOwnership(bool hasControl)
	{
		m_HasControl = hasControl;
	}

	public void Hit(RaycastHit hit)
	{
		if (done)
		{
			return;
		}
		if (gunThatShotMe != null && (bool)(hit.transform.root == gunThatShotMe))
		{
			return;
		}
		if ((bool)unparent)
		{
			unparent.transform.SetParent(null, worldPositionStays: true);
		}
		if (!goThroughAll)
		{
			done = true;
		}
		float multiplier = CalculateRangeDamageMultiplier(hit.point);
		AnimationHandler component = hit.transform.root.GetComponent<AnimationHandler>();
		Pickup componentInParent = hit.collider.GetComponentInParent<Pickup>();
		if ((bool)componentInParent)
		{
			SpawnObjects(hit, playerHit: false);
		}
		else
		{
			SpawnObjects(hit, component);
		}
		HasControl hasControl = null;
		if ((bool)component)
		{
			hasControl = component.GetComponent<HasControl>();
		}
		bool flag = false;
		if (m_HasControl)
		{
			flag = true;
		}
		if ((bool)component && damageSelfOnly && !hasControl.hasControl && !hasControl.isDummy)
		{
			flag = false;
		}
		if (flag)
		{
			Rigidbody rigidbody = hit.rigidbody;
			float num = 1f;
			float num2 = 1f;
			ForceWrapper forceWrapper = null;
			if ((bool)component && componentInParent == null)
			{
				if ((bool)rigidbody && force != 0f)
				{
					num2 = Mathf.Clamp(rigidbody.mass / 20f, 0f, 1f);
					num = Mathf.Clamp(0.2f * rigidbody.drag, 0.2f, 1f);
					Vector3 vector = base.transform.forward * force * num2 * num;
					if ((bool)hit.rigidbody.GetComponent<Weapon>())
					{
						vector *= 0.5f;
						vector = Vector3.ClampMagnitude(vector, 100f);
					}
					ForceMode forceMode = ForceMode.Impulse;
					rigidbody.AddForce(vector, forceMode);
					float num3 = vector.magnitude / 500f;
					num3 = Mathf.Clamp(num3, 0f, 4f);
					Standing component2 = rigidbody.transform.root.GetComponent<Standing>();
					if ((bool)component2 && component2.forceCapTime < num3)
					{
						component2.forceCapTime = num3;
					}
					if (PhotonServerConnector.IsNetworkMatch)
					{
						byte index = rigidbody.GetComponent<RigidBodyIndex>().Index;
						forceWrapper = new ForceWrapper(vector, index, (byte)forceMode);
					}
				}
				if (component.animationState != -2 && component.animationState != -1)
				{
					Player.localPlayer.m_player2dSFX.PlayHit();
				}
			}
			else if (!component && (bool)rigidbody)
			{
				num2 = Mathf.Clamp(rigidbody.mass / 20f, 0f, 1f);
				num = Mathf.Clamp(0.2f * rigidbody.drag, 0.2f, 1f);
				Vector3 vector2 = base.transform.forward * force * num2 * num;
				if ((bool)hit.rigidbody.GetComponent<Weapon>())
				{
					vector2 *= 0.5f;
					vector2 = Vector3.ClampMagnitude(vector2, 25f);
				}
				ForceMode forceMode2 = ForceMode.Impulse;
				rigidbody.AddForce(vector2, forceMode2);
			}
			NetworkOwner componentInParent2 = GetComponentInParent<NetworkOwner>();
			Damagable component3 = hit.collider.transform.GetComponent<Damagable>();
			if ((bool)component3 && componentInParent == null)
			{
				component3.TakeDamage(damage * multiplier * base.transform.forward * ((!ignoreBodypartModifier) ? 1f : (1f / component3.multiplier)), hit.point, true, forceWrapper, componentInParent2, false);
			}
			else if (componentInParent == null)
			{
				component3 = hit.transform.GetComponent<Damagable>();
				if ((bool)component3)
				{
					TABGWeapon componentInParent3 = hit.transform.GetComponentInParent<TABGWeapon>();
					if (!componentInParent3 || componentInParent3.transform == component3.transform)
					{
						component3.TakeDamage(damage * multiplier * base.transform.forward * ((!ignoreBodypartModifier) ? 1f : (1f / component3.multiplier)), hit.point, true, forceWrapper, componentInParent2, false);
					}
				}
			}
		}
		if ((bool)effect && m_HasControl)
		{
			AddEffects(hit.transform.root, effectMultiplier);
		}
		if ((bool)hitSfx && (bool)hit.collider)
		{
			hitSfx.PlaySound(TagToGroundID.GetGroundID(hit.collider.tag), hit.point);
		}
		DoHitEffects(hit);
		if (destroyOnHit)
		{
			Object.Destroy(base.gameObject);
		}
		hitEvent.Invoke();
	}

	private void DoHitEffects(RaycastHit hit)
	{
		if ((bool)PHSticky)
		{
			PHSticky.Stick(hit);
		}
	}

	private void AddEffects(Transform target, float multiplier)
	{
		Landfall.Network.NetworkPlayer component = target.GetComponent<Landfall.Network.NetworkPlayer>();
		if ((bool)component)
		{
			component.DoEffect(effect, multiplier);
		}
		else
		{
			effect.DoEffect(target, multiplier);
		}
	}

	private void SpawnObjects(RaycastHit hit, bool playerHit)
	{
		ProjectileHitSpawn[] array = objectsToSpawnOnHit;
		foreach (ProjectileHitSpawn projectileHitSpawn in array)
		{
			if (playerHit == projectileHitSpawn.onPlayerHit && !projectileHitSpawn.onWaterHit)
			{
				Vector3 point = hit.point;
				Vector3 vector = Vector3.zero;
				if (projectileHitSpawn.spawnRotation == ProjectileHitSpawn.SpawnRotation.forward)
				{
					vector = base.transform.forward;
				}
				if (projectileHitSpawn.spawnRotation == ProjectileHitSpawn.SpawnRotation.normal)
				{
					vector = hit.normal;
				}
				if ((bool)projectileHitSpawn.effectObject)
				{
					Object.Instantiate(projectileHitSpawn.effectObject, point, Quaternion.LookRotation(vector));
					continue;
				}
				NetworkOwner componentInParent = GetComponentInParent<NetworkOwner>();
				ParticlePlayer.PlayEffect(projectileHitSpawn.effectID, point, vector, componentInParent);
			}
		}
	}

	private float CalculateRangeDamageMultiplier(Vector3 hitPoint)
	{
		float result = 0f;
		float t = Vector3.Distance(startPos, hitPoint);
		result = damageDropOffCurve.Evaluate(t);
		return result;
	}
}
