/*
 * Tracks a player's health and moves it through alive, downed and dead states. Hits arrive through
 * TakeDamage, which scales the damage, drives shake, sound and ragdoll feedback for the
 * controlling client, subtracts health and, outside network matches, calls Kill once health
 * reaches zero. Kill works in two steps: the first call downs the player through GetDowned, and a
 * later call while downed reaches Die, which only proceeds when forced. Offline, Update supplies
 * that forced call once a downed player's health runs out. SetAliveState and Ressurect overwrite
 * the state directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Landfall.Network;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
public class PlayerDeath : MonoBehaviour
{
	public bool dead;

	private bool isFrozen;

	/// <summary>
	/// When set, Update drains muscleFunction by one unit per second until it is no longer
	/// positive.
	/// </summary>
	public bool terminalState;

	private DamageEffects damageEffects;

	private RagdollHandler ragdoll;

	public float muscleFunction = 1f;

	/// <summary>
	/// Starts at 100. While downed, ordinary hits stop lowering it, so it becomes the pool that
	/// only down-timer damage drains.
	/// </summary>
	public float health = 100f;

	private Transform hip;

	private HasControl hasControll;

	private Holding holding;

	public bool isDown;

	public bool isBeingHelpedUp;

	public float secondsOfDownLeft;

	private float downDmgCounter;

	private WobbleShake shake;

	private Player player;

	private SendImpulse m_downedEffect;

	public UnityEvent debugDeathEvent;

	private Player2dSFX SFX;

	private Landfall.Network.NetworkPlayer m_netPlayer;

	private Eyes eyes;

	public TimeHandler.TimeTransition downTimeCurve;

	private Standing standing;

	/// <summary>
	/// Static, so the value cached by the most recent Awake is shared by every instance.
	/// </summary>
	private static bool m_IsNetworkMatch;

	private Sitting sitting;

	/// <summary>
	/// Built up by AddOnDamageEvent and invoked at the end of TakeDamage with the scaled damage, a
	/// force wrapper and the attacker's owner id, where 255 marks an absent index, force mode or
	/// owner.
	/// </summary>
	private Action<Vector3, ForceWrapper, byte> m_OnDamageEvent;

	/// <summary>
	/// Kill sets this flag and DontDieWhenDeadBecauseHealthShit clears it at the end of the same
	/// frame. Kill returns early while it is set and the player is neither down nor dead.
	/// </summary>
	private bool m_iDiedThisFrame;

	private void Awake()
	{
		m_IsNetworkMatch = PhotonServerConnector.IsNetworkMatch;
	}

	private void Start()
	{
		// m_downedEffect stays null when there is no inventory UI or downed text tag, and callers
		// check for that before pulsing it.
		sitting = GetComponent<Sitting>();
		damageEffects = GetComponent<DamageEffects>();
		ragdoll = GetComponent<RagdollHandler>();
		standing = GetComponent<Standing>();
		hip = GetComponentInChildren<Hip>().transform;
		hasControll = GetComponent<HasControl>();
		holding = GetComponent<Holding>();
		shake = base.transform.root.GetComponentInChildren<WobbleShake>();
		player = GetComponent<Player>();
		m_netPlayer = GetComponent<Landfall.Network.NetworkPlayer>();
		if (InventoryUI.instance != null)
		{
			Downedtexttag downedTextTag = InventoryUI.instance.GetComponentInChildren<Downedtexttag>();
			if (downedTextTag != null)
			{
				m_downedEffect = downedTextTag.GetComponent<SendImpulse>();
			}
		}
		SFX = GetComponentInChildren<Player2dSFX>();
		eyes = GetComponentInChildren<Eyes>(true);
	}

	private void Update()
	{
		if (isDown && !dead)
		{
			downDmgCounter += Time.deltaTime;
			// Only offline play resolves a downed player's death here. networkForce true is what
			// lets Die proceed.
			if (health <= 0f && !m_IsNetworkMatch)
			{
				Kill(networkForce: true);
				if (m_netPlayer)
				{
					m_netPlayer.DieLocal();
				}
			}
		}
		if (terminalState && muscleFunction > 0f)
		{
			// The last step can overshoot slightly below zero, after which draining stops.
			muscleFunction -= Time.deltaTime * 1f;
		}
	}

	public void AddOnDamageEvent(Action<Vector3, ForceWrapper, byte> a)
	{
		m_OnDamageEvent = (Action<Vector3, ForceWrapper, byte>)Delegate.Combine(m_OnDamageEvent, a);
	}

	public void TakeDamage(Vector3 damage, Vector3 hitPoint, bool downDamage = false, Rigidbody hitRig = null, bool shouldDamageTimer = false, bool dealSelfDamage = false, ForceWrapper wrapper = null, NetworkOwner netOwner = null)
	{
		// In a network match the controlling client ignores ordinary hits on itself; only
		// down-timer damage or self-inflicted damage gets past. Before the game state is Started,
		// all network-match damage is dropped.
		if (hasControll.hasControl && m_IsNetworkMatch && !downDamage && !dealSelfDamage)
		{
			return;
		}
		if (m_IsNetworkMatch && ClientGameHandler.CurrentGameState != GameState.Started)
		{
			return;
		}
		// For example, a hit of magnitude 100 becomes 85. That exceeds 80, so the ragdoll falls
		// for 0.2, and a standing player loses 85 health.
		damage *= 0.85f;
		if (damage.magnitude > 80f)
		{
			ragdoll.Fall(0.2f);
		}
		if (hasControll.hasControl)
		{
			if (isDown && dealSelfDamage)
			{
				Debug.LogError("Local player should have killed himself now accidently when downed! Did it work?");
				return;
			}
			if (shake)
			{
				// Shakes the screen at a fifth of the damage. Down damage then pulses the downed
				// tag with ten-fold damage effects, while other hits use normal effects and the
				// hurt sound.
				shake.AddShakeWorld(damage * 0.2f, 0.7f, Vector3.zero, 1f);
			}
			if (downDamage && hasControll && hasControll.hasControl)
			{
				if (m_downedEffect)
				{
					m_downedEffect.Pulse();
				}
				if (hasControll.hasControl)
				{
					damageEffects.TakeDamage(damage * 10f, true);
				}
			}
			else
			{
				if (hasControll.hasControl)
				{
					damageEffects.TakeDamage(damage, false);
				}
				if (SFX)
				{
					SFX.TakeDamage();
				}
			}
		}
		eyes.Blink();
		// While downed, only damage flagged shouldDamageTimer lowers health; when standing, every
		// accepted hit does.
		if (shouldDamageTimer)
		{
			health -= damage.magnitude;
		}
		else if (!isDown)
		{
			health -= damage.magnitude;
		}
		if (health <= 0f)
		{
			// The heartbeat plays on any hit that leaves health at or below zero, even in network
			// matches where Kill is not called here.
			if (SFX)
			{
				SFX.PlayHeartBeat();
			}
			if (!PhotonServerConnector.IsNetworkMatch)
			{
				Kill();
			}
		}
		if (m_OnDamageEvent != null)
		{
			Vector3 force = Vector3.zero;
			byte index = byte.MaxValue;
			byte forceMode = byte.MaxValue;
			if (wrapper == null)
			{
				wrapper = new ForceWrapper(force, index, forceMode);
			}
			byte netOwnerId = (byte)(netOwner == null ? byte.MaxValue : netOwner.OwnerID);
			m_OnDamageEvent(damage, wrapper, netOwnerId);
		}
	}

	/// <summary>
	/// Waits until the end of the current frame, then clears the flag that Kill set before starting
	/// this coroutine.
	/// </summary>
	private IEnumerator DontDieWhenDeadBecauseHealthShit()
	{
		yield return new WaitForEndOfFrame();
		m_iDiedThisFrame = false;
	}

	/// <summary>
	/// Applies an externally supplied state. When the dead flag changes, the current weapon is
	/// assigned to itself and equipped armor and helmet are attached again before the new values
	/// are written. The ragdoll is then reset to normal control with no pending fall.
	/// </summary>
	public void SetAliveState(bool setDead, bool setDown, float setHealth)
	{
		if (dead != setDead)
		{
			player.m_weaponHandler.CurrentWeapon = player.m_weaponHandler.CurrentWeapon;
			Pickup armorPickup = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.ArmorSlot);
			if (armorPickup)
			{
				player.m_characterGearHandler.AttachGear(armorPickup.GetComponent<GearPickup>().gear);
			}
			Pickup helmetPickup = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.HeadSlot);
			if (helmetPickup)
			{
				player.m_characterGearHandler.AttachGear(helmetPickup.GetComponent<GearPickup>().gear);
			}
		}
		health = setHealth;
		dead = setDead;
		isDown = setDown;
		ragdoll.notRagdollMultiplier = 1f;
		ragdoll.timeToFall = -1f;
	}

	/// <summary>
	/// Returns unless forced and not already dead. Otherwise it destroys the pickups in all three
	/// weapon slots and strips armor and helmet. It plays the local death feedback and the
	/// two-second lockout screen, then hands the body fully to the ragdoll, schedules removal after
	/// 10 seconds and leaves any seat.
	/// </summary>
	private void Die(bool force = false)
	{
		if (dead || !force)
		{
			return;
		}
		Debug.Log("Actually killing player!");
		GameObject equipmentPickup = player.m_inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot01);
		if ((bool)equipmentPickup)
		{
			UnityEngine.Object.Destroy(equipmentPickup);
		}
		equipmentPickup = player.m_inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot02);
		if ((bool)equipmentPickup)
		{
			UnityEngine.Object.Destroy(equipmentPickup);
		}
		equipmentPickup = player.m_inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot03);
		if ((bool)equipmentPickup)
		{
			UnityEngine.Object.Destroy(equipmentPickup);
		}
		health = 0f;
		player.m_characterGearHandler.RemoveGear(Gear.GearType.ARMOR);
		player.m_characterGearHandler.RemoveGear(Gear.GearType.HELMET);
		if ((UnityEngine.Object)player == (UnityEngine.Object)Player.localPlayer)
		{
			damageEffects.TakeDamage(Vector3.up * 50f, true);
			if ((bool)SFX)
			{
				SFX.TakeDamage();
				SFX.Die();
			}
			InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.Death, 2f);
		}
		dead = true;
		ragdoll.notRagdollMultiplier = 0f;
		base.gameObject.FetchComponent<RemoveAfterSeconds>().seconds = 10f;
		sitting.GetOut();
	}

	public void Kill(bool networkForce = false)
	{
		if (m_iDiedThisFrame && !dead && !isDown)
		{
			return;
		}
		m_iDiedThisFrame = true;
		StartCoroutine(DontDieWhenDeadBecauseHealthShit());
		// Clears the holding isGMode flag on every call that passes the frame guard, even when the
		// player is already dead.
		if (player && player.m_holding)
		{
			player.m_holding.isGMode = false;
		}
		if (dead)
		{
			return;
		}
		if (!isDown)
		{
			GetDowned();
		}
		else if (isDown)
		{
			Die(networkForce);
		}
	}

	/// <summary>
	/// For the local player, closes the inventory UI. Offline, or when a teammate is still alive,
	/// it also strips attachments, drops every weapon and selects the first slot. Every player then
	/// goes down and ragdolls for 2, and networked players with living teammates get 100 health as
	/// their downed pool.
	/// </summary>
	public void GetDowned()
	{
		if ((UnityEngine.Object)player == (UnityEngine.Object)Player.localPlayer)
		{
			InventoryUI.SetState(false);
			if (!PhotonServerConnector.IsNetworkMatch || m_netPlayer && m_netPlayer.GetVeryAliveTeamMateCount() > 0)
			{
				Pickup weaponPickup = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01);
				if (weaponPickup)
				{
					player.m_inventory.RemoveAllAttatchmentsFromSlot(Pickup.EquipSlots.WeaponSlot01);
					player.m_interactionHandler.Drop(weaponPickup.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot01, false, false);
				}
				weaponPickup = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
				if (weaponPickup)
				{
					player.m_inventory.RemoveAllAttatchmentsFromSlot(Pickup.EquipSlots.WeaponSlot02);
					player.m_interactionHandler.Drop(weaponPickup.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot02, false, false);
				}
				weaponPickup = player.m_inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);
				if (weaponPickup)
				{
					player.m_inventory.RemoveAllAttatchmentsFromSlot(Pickup.EquipSlots.WeaponSlot03);
					player.m_interactionHandler.Drop(weaponPickup.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot03, false, false);
				}
				player.m_weaponHandler.CurrentWeapon = Pickup.EquipSlots.WeaponSlot01;
			}
		}
		isDown = true;
		ragdoll.Fall(2f);
		if (PhotonServerConnector.IsNetworkMatch && m_netPlayer && m_netPlayer.GetVeryAliveTeamMateCount() > 0 && PhotonServerConnector.IsNetworkMatch)
		{
			health = 100f;
		}
	}

	/// <summary>
	/// Brings the player back standing with 15 health, whether they were downed or dead.
	/// </summary>
	public void Ressurect()
	{
		health = 15f;
		isDown = false;
		dead = false;
		ragdoll.notRagdollMultiplier = 1f;
		isBeingHelpedUp = false;
	}

	/// <summary>
	/// Gives feedback only and never changes health. Unlike TakeDamage, the damage is not scaled by
	/// 0.85, so a dmg above 80 on its own triggers the fall.
	/// </summary>
	public void DamagePlayer(float dmg, Vector3 dir)
	{
		Vector3 damage = dir.normalized * dmg;
		if (hasControll.hasControl || hasControll.hasVisualControl)
		{
			damageEffects.TakeDamage(damage, false);
			if (SFX)
			{
				SFX.TakeDamage();
			}
			if (isDown && m_downedEffect)
			{
				m_downedEffect.Pulse();
			}
		}
		if (damage.magnitude > 80f)
		{
			ragdoll.Fall(0.5f);
		}
		eyes.Blink();
	}

	public void AssignNewHealth(float newHealth)
	{
		health = newHealth;
		// For example, 130 becomes 100 and -20 becomes -1.
		health = Mathf.Clamp(health, -1f, 100f);
	}

	/// <summary>
	/// After delay seconds, applies down-timer damage, which lowers health even while the player is
	/// downed.
	/// </summary>
	private IEnumerator DelayDamage(Vector3 damage, float delay)
	{
		yield return new WaitForSeconds(delay);
		TakeDamage(damage, Vector3.zero, downDamage: true, null, shouldDamageTimer: true, dealSelfDamage: false, null, null);
	}
}
