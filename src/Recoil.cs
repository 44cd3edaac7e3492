/*
 * Applies the kick of one shot from a held weapon. AddRecoil plays the ADS and moving-part recoil
 * animations and pushes the holder's torso and hip, or every holder rigidbody, backward along the
 * gun. It can also ragdoll the holder, notifies StayInPlace, adds camera recoil, and kicks the
 * gun's own rigidbody with force and torque. The camera recoil component is looked up on the first
 * shot and cleared in Update once the weapon is no longer held, so the next holder's camera is
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recoil : MonoBehaviour
{
	public float ADSMovementMultiplier = 0.5f;

	public float multiplier = 1f;

	[Header("")]
	public Vector3 gunForce;

	public Vector3 gunForceRandom;

	[Header("")]
	public Vector3 gunTorque;

	public Vector3 gunTorqueRandom;

	[Header("")]
	private Rigidbody rig;

	[Header("")]
	public Vector2 recoil;

	public Vector2 randomRecoil;

	public AnimationCurve recoilCurve;

	private TABG.CameraRecoil cameraRecoil;

	private HoldableObject holdableObject;

	private MovingWeaponPart[] mMovingWeaponParts;

	private ADS ads;

	public float torsoForco;

	public float hipForco;

	public float forceToAllRigs;

	public bool fall;

    public bool callPhysicsAnimationsAutomatically = true;

    public float falltime;

	private List<Rigidbody> m_rigidbodies;

	/// <summary>
	/// Taken from AttachmentStats. It scales only the pushes on the holder's body, not the camera
	/// recoil or the gun's own kick.
	/// </summary>
	private float recoilMultiplier = 1f;

	private void Start()
	{
		rig = GetComponent<Rigidbody>();
		mMovingWeaponParts = GetComponentsInChildren<MovingWeaponPart>();
		holdableObject = GetComponent<HoldableObject>();
		ads = GetComponentInChildren<ADS>();
		AttachmentStats attachmentStats = GetComponentInChildren<AttachmentStats>();
		if (attachmentStats)
		{
			recoilMultiplier = attachmentStats.recoilMultiplier;
		}
		if (holdableObject.holder != null)
		{
			m_rigidbodies = holdableObject.holder.GetComponent<RigidbodyHolder>().AllRigs;
		}
	}

	private void Update()
	{
		if (holdableObject && !holdableObject.isHeld && cameraRecoil)
		{
			cameraRecoil = null;
		}
	}

	public void AddRecoil(bool ADS)
	{
		if (!cameraRecoil && holdableObject)
		{
			cameraRecoil = holdableObject.holder.GetComponentInChildren<TABG.CameraRecoil>();
		}
		if (this.ads)
		{
			this.ads.PlayRecoilAnimation();
		}
		if (mMovingWeaponParts != null && callPhysicsAnimationsAutomatically)
		{
			for (int i = 0; i < mMovingWeaponParts.Length; i++)
			{
				mMovingWeaponParts[i].PlayRecoilAnimation();
			}
		}
		// Runs only when torsoForco and hipForco are both nonzero, and that also gates the fall
		// and the StayInPlace call. Forces are velocity changes along the weapon's backward
		// direction.
		if (holdableObject && holdableObject.holder && torsoForco != 0f && hipForco != 0f)
		{
			holdableObject.holder.GetComponentInChildren<Torso>().GetComponent<Rigidbody>().AddForce(torsoForco * recoilMultiplier * -base.transform.forward, ForceMode.VelocityChange);
			holdableObject.holder.GetComponentInChildren<Hip>().GetComponent<Rigidbody>().AddForce(hipForco * recoilMultiplier * -base.transform.forward, ForceMode.VelocityChange);
			if (fall && falltime > 0f)
			{
				holdableObject.holder.GetComponent<RagdollHandler>().Fall(falltime);
			}
			// StayInPlace gets the plain sum of both forces, without recoilMultiplier.
			holdableObject.holder.GetComponent<StayInPlace>().Recoil((torsoForco + hipForco) * -base.transform.forward);
		}
		if (holdableObject && holdableObject.holder && forceToAllRigs != 0f)
		{
			// Refetched on every shot, because the holder's list changes as weapon rigidbodies
			// come and go.
			m_rigidbodies = holdableObject.holder.GetComponent<RigidbodyHolder>().AllRigs;
			for (int j = 0; j < m_rigidbodies.Count; j++)
			{
				m_rigidbodies[j].AddForce(forceToAllRigs * recoilMultiplier * -base.transform.forward, ForceMode.VelocityChange);
			}
			// StayInPlace gets twice forceToAllRigs.
			holdableObject.holder.GetComponent<StayInPlace>().Recoil(forceToAllRigs * 2f * -base.transform.forward);
		}
		if (cameraRecoil)
		{
			// Each axis gets its own uniform jitter within ±randomRecoil before scaling by
			// multiplier. For example, recoil (2,1) with randomRecoil (0.5,0) and multiplier 1
			// gives x between 1.5 and 2.5 and y of exactly 1.
			cameraRecoil.AddRecoil((recoil + new Vector2(Random.Range(0f - randomRecoil.x, randomRecoil.x), Random.Range(0f - randomRecoil.y, randomRecoil.y))) * multiplier, recoilCurve);
		}
		if (rig == null)
		{
			rig = GetComponent<Rigidbody>();
		}
		// Equal to 1 + 0.2 × multiplier. A multiplier of 1 gives 1.2, and aiming down sights with
		// ADSMovementMultiplier 0.5 gives 0.6.
		float gunKickMultiplier = 1f * (1f + multiplier * 0.2f);
		if (ADS)
		{
			gunKickMultiplier *= ADSMovementMultiplier;
		}
		// gunForce and gunTorque are in the gun's local space and are converted to world space
		// before being applied.
		rig.AddForce(base.transform.TransformDirection(gunForce + new Vector3(Random.Range(0f - gunForceRandom.x, gunForceRandom.x), Random.Range(0f - gunForceRandom.y, gunForceRandom.y), Random.Range(0f - gunForceRandom.z, gunForceRandom.z))) * gunKickMultiplier, ForceMode.VelocityChange);
		rig.AddTorque(base.transform.TransformDirection(gunTorque + new Vector3(Random.Range(0f - gunTorqueRandom.x, gunTorqueRandom.x), Random.Range(0f - gunTorqueRandom.y, gunTorqueRandom.y), Random.Range(0f - gunTorqueRandom.z, gunTorqueRandom.z))) * gunKickMultiplier, ForceMode.VelocityChange);
	}
}
