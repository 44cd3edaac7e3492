/*
 * Resolves a projectile striking something. Hit ignores repeat hits and hits on the shooter's gun
 * root, then spawns impact effects and, when this client owns the projectile, applies impulse and
 * distance-scaled damage. It routes any PlayerEffect through the target's network player when one
 * exists. Sticky projectiles are pinned in place instead of destroyed, and hitEvent fires last.
 */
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
		// damageSelfOnly grants ownership here. Hit then refuses it on characters that are neither
		// locally controlled nor dummies.
		if (damageSelfOnly)
		{
			m_HasControl = true;
		}
		effect = GetComponent<PlayerEffect>();
		PHSticky = GetComponent<ProjectileHitSticky>();
		hitSfx = GetComponent<BulletHitSfx>();
		GetComponent<MoveTransform>();
		// The spawn point recorded here is the origin for damage falloff.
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
		if (gunThatShotMe != null && hit.transform.root == gunThatShotMe)
		{
			return;
		}
		if (unparent)
		{
			unparent.transform.SetParent(null, worldPositionStays: true);
		}
		// Unless goThroughAll is set, only the first hit is processed.
		if (!goThroughAll)
		{
			done = true;
		}
		float multiplier = CalculateRangeDamageMultiplier(hit.point);
		AnimationHandler animationHandler = hit.transform.root.GetComponent<AnimationHandler>();
		Pickup pickup = hit.collider.GetComponentInParent<Pickup>();
		if (pickup)
		{
			SpawnObjects(hit, playerHit: false);
		}
		else
		{
			// Passes whether a character was hit, so on-player spawns are used only for characters
			// that are not pickups.
			SpawnObjects(hit, animationHandler);
		}
		HasControl hasControl = null;
		if (animationHandler)
		{
			hasControl = animationHandler.GetComponent<HasControl>();
		}
		bool applyHit = false;
		if (m_HasControl)
		{
			applyHit = true;
		}
		if (animationHandler && damageSelfOnly && !hasControl.hasControl && !hasControl.isDummy)
		{
			applyHit = false;
		}
		if (applyHit)
		{
			Rigidbody rigidbody = hit.rigidbody;
			float dragFactor = 1f;
			float massFactor = 1f;
			ForceWrapper forceWrapper = null;
			if (animationHandler && pickup == null)
			{
				if (rigidbody && force != 0f)
				{
					// Heavier, draggier bodies take more push. For example, mass 10, drag 2 and
					// force 100 give 0.5 × 0.4 × 100 = 20 impulse. Hits on weapons are halved and
					// capped at 100 magnitude.
					massFactor = Mathf.Clamp(rigidbody.mass / 20f, 0f, 1f);
					dragFactor = Mathf.Clamp(0.2f * rigidbody.drag, 0.2f, 1f);
					Vector3 hitForce = base.transform.forward * force * massFactor * dragFactor;
					if (hit.rigidbody.GetComponent<Weapon>())
					{
						hitForce *= 0.5f;
						hitForce = Vector3.ClampMagnitude(hitForce, 100f);
					}
					ForceMode forceMode = ForceMode.Impulse;
					rigidbody.AddForce(hitForce, forceMode);
					// Sets a force-cap time of magnitude/500, at most 4 seconds, and only ever
					// raises the Standing value.
					float forceCapTime = hitForce.magnitude / 500f;
					forceCapTime = Mathf.Clamp(forceCapTime, 0f, 4f);
					Standing standing = rigidbody.transform.root.GetComponent<Standing>();
					if (standing && standing.forceCapTime < forceCapTime)
					{
						standing.forceCapTime = forceCapTime;
					}
					if (PhotonServerConnector.IsNetworkMatch)
					{
						// In network matches the impulse is packaged with the rigidbody's index so
						// the damage event can carry it.
						byte index = rigidbody.GetComponent<RigidBodyIndex>().Index;
						forceWrapper = new ForceWrapper(hitForce, index, (byte)forceMode);
					}
				}
				// The local hit sound plays only for characters whose animationState is not -1 or
				// -2.
				if (animationHandler.animationState != -2 && animationHandler.animationState != -1)
				{
					Player.localPlayer.m_player2dSFX.PlayHit();
				}
			}
			else if (!animationHandler && rigidbody)
			{
				massFactor = Mathf.Clamp(rigidbody.mass / 20f, 0f, 1f);
				dragFactor = Mathf.Clamp(0.2f * rigidbody.drag, 0.2f, 1f);
				Vector3 hitForce = base.transform.forward * force * massFactor * dragFactor;
				if (hit.rigidbody.GetComponent<Weapon>())
				{
					hitForce *= 0.5f;
					// Loose weapons are capped lower, at 25.
					hitForce = Vector3.ClampMagnitude(hitForce, 25f);
				}
				ForceMode forceMode = ForceMode.Impulse;
				rigidbody.AddForce(hitForce, forceMode);
			}
			NetworkOwner networkOwner = GetComponentInParent<NetworkOwner>();
			Damagable damagable = hit.collider.transform.GetComponent<Damagable>();
			if (damagable && pickup == null)
			{
				// With ignoreBodypartModifier, dividing by the damagable's multiplier is meant to
				// cancel the body-part scaling.
				damagable.TakeDamage(damage * multiplier * base.transform.forward * ((!ignoreBodypartModifier) ? 1f : (1f / damagable.multiplier)), hit.point, true, forceWrapper, networkOwner, false);
			}
			else if (pickup == null)
			{
				// Falls back to a Damagable on the hit transform. It is skipped when that
				// transform sits inside a weapon other than the damagable itself.
				damagable = hit.transform.GetComponent<Damagable>();
				if (damagable)
				{
					TABGWeapon tabgWeapon = hit.transform.GetComponentInParent<TABGWeapon>();
					if (!tabgWeapon || tabgWeapon.transform == damagable.transform)
					{
						damagable.TakeDamage(damage * multiplier * base.transform.forward * ((!ignoreBodypartModifier) ? 1f : (1f / damagable.multiplier)), hit.point, true, forceWrapper, networkOwner, false);
					}
				}
			}
		}
		if (effect && m_HasControl)
		{
			AddEffects(hit.transform.root, effectMultiplier);
		}
		if (hitSfx && hit.collider)
		{
			hitSfx.PlaySound(TagToGroundID.GetGroundID(hit.collider.tag), hit.point);
		}
		DoHitEffects(hit);
		if (destroyOnHit)
		{
			// Unity destroys the object at the end of the frame, so hitEvent still runs.
			Object.Destroy(base.gameObject);
		}
		hitEvent.Invoke();
	}

	private void DoHitEffects(RaycastHit hit)
	{
		if (PHSticky)
		{
			PHSticky.Stick(hit);
		}
	}

	private void AddEffects(Transform target, float multiplier)
	{
		Landfall.Network.NetworkPlayer networkPlayer = target.GetComponent<Landfall.Network.NetworkPlayer>();
		if (networkPlayer)
		{
			networkPlayer.DoEffect(effect, multiplier);
		}
		else
		{
			effect.DoEffect(target, multiplier);
		}
	}

	private void SpawnObjects(RaycastHit hit, bool playerHit)
	{
		ProjectileHitSpawn[] spawns = objectsToSpawnOnHit;
		foreach (ProjectileHitSpawn projectileHitSpawn in spawns)
		{
			// Entries marked onWaterHit never spawn here. The rest spawn only when their
			// onPlayerHit flag matches the kind of hit.
			if (playerHit == projectileHitSpawn.onPlayerHit && !projectileHitSpawn.onWaterHit)
			{
				Vector3 point = hit.point;
				Vector3 direction = Vector3.zero;
				if (projectileHitSpawn.spawnRotation == ProjectileHitSpawn.SpawnRotation.forward)
				{
					direction = base.transform.forward;
				}
				if (projectileHitSpawn.spawnRotation == ProjectileHitSpawn.SpawnRotation.normal)
				{
					direction = hit.normal;
				}
				if (projectileHitSpawn.effectObject)
				{
					// A prefab takes precedence, and the effect ID is played over the network only
					// when no prefab is set.
					Object.Instantiate(projectileHitSpawn.effectObject, point, Quaternion.LookRotation(direction));
					continue;
				}
				NetworkOwner networkOwner = GetComponentInParent<NetworkOwner>();
				ParticlePlayer.PlayEffect(projectileHitSpawn.effectID, point, direction, networkOwner);
			}
		}
	}

	/// <summary>
	/// Returns the drop-off curve's value at the distance from the spawn point, so an unset curve
	/// yields whatever it evaluates to.
	/// </summary>
	private float CalculateRangeDamageMultiplier(Vector3 hitPoint)
	{
		float result = 0f;
		float distance = Vector3.Distance(startPos, hitPoint);
		result = damageDropOffCurve.Evaluate(distance);
		return result;
	}
}
