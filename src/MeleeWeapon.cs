/*
 * Drives a held melee weapon. Attack starts a swing once enough time has passed since the last
 * one. The Swing coroutine pushes the weapon's rigidbody, and optionally the holder's body, along
 * the aim direction, shaped by animationCurve. OnCollisionEnter turns fast contacts made during
 * the forward part of a swing into damage, knockback, screen shake and sound. The swing sets
 * hitRoots and isSwingingForward, which the collision handler reads, so each target root is
 * damaged at most once per swing. Remote copies play the swing but never process hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TABGPhoton.Common;
using UnityEngine;
using UnityEngine.Events;

public class MeleeWeapon : TABGWeapon
{

    [Header("Swing")]
    public AttackDirection attackDirection;
    public float swingTime = 0.5f;
    private Vector3 dir;
    public AnimationCurve animationCurve;
    public float force;
    private Rigidbody rig;
    private Rigidbody torsoRig;
    private Rigidbody hipRig;
    /// <summary>
    /// Seconds since the last swing began; Update adds to it every frame and Attack resets it to 0,
    /// so with cd 1 a new swing is refused until a full second has passed.
    /// </summary>
    private float counter;
    public float cd = 1f;
    public UnityEvent swingEvent;
    private Transform forcePoint;
    public float forceToAllRigs;
    public float forceOnBodyOverTime;
    public float forceOnHit;

    [Header("HitCollision")]
    public float damageOnHit = 25f;
    public float screenshakeMultiplier = 1f;

    /// <summary>
    /// Roots already damaged during the current swing; cleared when each swing starts, so one body
    /// cannot be hit twice by the same swing.
    /// </summary>
    private List<Transform> hitRoots = new List<Transform>();
    private bool isSwinging;
    /// <summary>
    /// Set on the first frame the curve is positive and held until the swing ends; hits count only
    /// while it is true.
    /// </summary>
    private bool isSwingingForward;

    private WobbleShake shake;
    private bool isRemote;

    public GameObject playerHitEffect;
    public bool gainsBro;
    private MeleeSFX meleeSFX;
    private HoldableObject holdable;
    /// <summary>
    /// Limits the wall shake and wall sound to the first non-damagable contact per swing; Attack
    /// clears it.
    /// </summary>
    private bool hasPlayedWallHit;
    private List<Rigidbody> m_rigidbodies;

    public enum AttackDirection
    {
        Forward,
        Up
    }

    // Use this for initialization
    void Start()
    {
        meleeSFX = GetComponent<MeleeSFX>();
        holdable = GetComponent<HoldableObject>();
        rig = GetComponent<Rigidbody>();
        if (holdable != null)
        {
            if (holdable.holder)
            {
                torsoRig = holdable.holder.GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
                hipRig = holdable.holder.GetComponentInChildren<Hip>().GetComponent<Rigidbody>();
            }
        }
        var foc = GetComponentInChildren<ForcePosition>();
        if (foc)
        {
            forcePoint = foc.transform;
        }

        if (holdable != null)
        {
            if (holdable.holder != null)
            {
                // The whole-body impulse in Swing uses this list, read again there for the current holder.
                m_rigidbodies = holdable.holder.GetComponent<RigidbodyHolder>().AllRigs;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        counter += Time.deltaTime;
    }

    public void Attack(Action<Landfall.Network.ShootWrapper> networkShoot = null, bool remote = false, bool playsound = true)
    {
        if (counter < cd)
        {
            return;
        }
        hasPlayedWallHit = false;
        counter = 0;
        // A remote call marks this weapon remote for good, and on that first remote call the
        // network callback is skipped.
        bool firstRemote = !isRemote && remote;
        if (firstRemote)
        {
            isRemote = true;
        }
        // The swing starts before the network callback is skipped, so remote calls still animate
        // the weapon locally.
        StartCoroutine(Swing(playsound));
        if (firstRemote)
        {
            return;
        }
        if (networkShoot != null)
        {
            networkShoot.Invoke(new Landfall.Network.ShootWrapper(true, WeaponType.MELEE));
        }
    }

    IEnumerator Swing(bool playsound = true)
    {
        hitRoots.Clear();
        // Shake goes to the local player's camera, or to the spectated player's when there is no
        // local player.
        shake = (Player.localPlayer ? Player.localPlayer : Player.spectatingPlayer).GetComponentInChildren<WobbleShake>();
        if (attackDirection == AttackDirection.Forward)
        {
            if(holdable && holdable.holder)
            {
                dir = holdable.holder.GetComponentInChildren<PlayerCamera>(true).transform.forward;
            } else
            {
                dir = transform.root.GetComponentInChildren<PlayerCamera>(true).transform.forward;
            }
            
        }
        if (attackDirection == AttackDirection.Up)
        {
            dir = Vector3.up;
        }

        if (gainsBro && !isRemote)
        {
            Player.localPlayer.transform.root.GetComponent<Gains>().AddLift();
        }

        isSwinging = true;
        if (playsound)
        {
            meleeSFX.PlaySwingSound();
        }
        // One-off impulse along the swing direction on every body part of the holder, given before
        // the timed force starts.
        if (holdable && holdable.holder && forceToAllRigs != 0f)
        {
            m_rigidbodies = holdable.holder.GetComponent<RigidbodyHolder>().AllRigs;
            for (int i = 0; i < m_rigidbodies.Count; i++)
            {
                m_rigidbodies[i].AddForce(dir * forceToAllRigs, ForceMode.Impulse);
            }
        }
        swingEvent.Invoke();
        float t = 0f;
        while (t < 1f)
        {
            if (attackDirection == AttackDirection.Forward)
            {
                if (holdable && holdable.holder)
                {
                    dir = holdable.holder.GetComponentInChildren<PlayerCamera>(true).transform.forward;
                }
                else
                {
                    dir = transform.root.GetComponentInChildren<PlayerCamera>(true).transform.forward;
                }

            }
            if (attackDirection == AttackDirection.Up)
            {
                dir = Vector3.up;
            }

            // t runs from 0 to 1 over swingTime seconds; with swingTime 0.5 at 60 frames per
            // second it rises by about 0.033 a frame, so the loop lasts about 30 frames.
            t += Time.deltaTime / swingTime;
            if (animationCurve.Evaluate(t) > 0)
            {
                isSwingingForward = true;
            }
            if (forcePoint)
            {
                // Multiplying by Time.deltaTime * 60, which is 1 at 60 frames per second, keeps
                // the push per second about the same at other frame rates; applying it at
                // forcePoint also turns the weapon.
                rig.AddForceAtPosition(dir * force * animationCurve.Evaluate(t) * Time.deltaTime * 60, forcePoint.position, ForceMode.Acceleration);
            }
            else
            {
                rig.AddForce(dir * force * animationCurve.Evaluate(t) * Time.deltaTime * 60, ForceMode.Acceleration);
            }
            if (forceOnBodyOverTime != 0f)
            {
                // Both body parts get the same curve-shaped push scaled by forceOnBodyOverTime; a
                // value of zero skips this.
                torsoRig.AddForce(dir * force * forceOnBodyOverTime * animationCurve.Evaluate(t) * Time.deltaTime * 60, ForceMode.Acceleration);
                hipRig.AddForce(dir * force * forceOnBodyOverTime * animationCurve.Evaluate(t) * Time.deltaTime * 60, ForceMode.Acceleration);
            }
            yield return null;
        }
        isSwinging = false;
        isSwingingForward = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isRemote)
        {
            return;
        }
        // Ignores contacts with the holder's own hierarchy and with the local or spectated player.
        if (collision.transform.root == transform.root)
        {
            return;
        }
        Player p = Player.localPlayer ? Player.localPlayer : Player.spectatingPlayer;
        if (p && collision.transform.root == p.transform)
        {
            return;
        }
        if (!isSwingingForward)
        {
            return;
        }
        if (collision.relativeVelocity.magnitude < 5)
        {
            return;
        }
        // Speeds below 5 have already returned, so 5 * 2 = 10 clamps to 1 and multi is 1 for every
        // contact that reaches this line.
        float multi = Mathf.Clamp(collision.relativeVelocity.magnitude * 2, 0, 1);
        Damagable d = collision.transform.GetComponentInParent<Damagable>();
        // The first contact per swing with something that has no Damagable gives half-strength
        // shake and a wall sound chosen from the collider tag, then ends; later such contacts do
        // nothing.
        if (!d && !hasPlayedWallHit)
        {
            hasPlayedWallHit = true;
            if (shake)
            {
                shake.AddShakeWorld((collision.relativeVelocity.normalized * multi) * -1f * screenshakeMultiplier * 0.5f, 0.8f, collision.contacts[0].point, 1f);
            }
            meleeSFX.PlayHitWallSound(TagToGroundID.GetGroundID(collision.collider.tag));
            return;
        }
        if (!d)
        {
            return;
        }
        if (hitRoots.Contains(d.transform.root))
        {
            return;
        }
        if (d)
        {
            AnimationHandler handler = d.transform.root.GetComponent<AnimationHandler>();
            if (handler)
            {
                Instantiate(playerHitEffect, collision.contacts[0].point, Quaternion.LookRotation(collision.contacts[0].normal));
            }
            // Recording the root before dealing damage stops other colliders of the same body from
            // being hit again this swing.
            hitRoots.Add(d.transform.root);
            // Damage is passed as a vector along the local player's camera forward, with length
            // damageOnHit * multi.
            d.TakeDamage(damageOnHit * multi * Player.localPlayer.m_playerCamera.transform.forward, collision.contacts[0].point, true, null, null, false);
        }
        if (shake)
        {
            shake.AddShakeWorld((collision.relativeVelocity.normalized * multi) * -1f * screenshakeMultiplier, 0.8f, collision.contacts[0].point, 1f);
        }
        meleeSFX.PlayHitSound(!isRemote);
        Rigidbody r = collision.rigidbody;
        if (r)
        {
            float mult = 1;
            // Knockback scales with mass up to 20 (mass 10 gives 0.5) and with drag clamped to
            // 0.2–1 (drag 0 gives 0.2, drag 5 gives 1); the struck part gets a quarter of the
            // impulse.
            mult = Mathf.Clamp(r.mass / 20, 0f, 1f);
            float flyForMulti = 1;
            flyForMulti = Mathf.Clamp(0.2f * r.drag, 0.2f, 1f);
            r.AddForce(multi * Player.localPlayer.m_playerCamera.transform.forward * flyForMulti * 0.25f * mult * forceOnHit, ForceMode.Impulse);
            // The struck body's torso gets the full impulse, using its own mass for mult but the
            // struck part's drag factor.
            Torso t = r.transform.root.GetComponentInChildren<Torso>();
            if (t)
            {
                Rigidbody rig = t.GetComponent<Rigidbody>();
                mult = Mathf.Clamp(rig.mass / 20, 0f, 1f);
                rig.AddForce(multi * Player.localPlayer.m_playerCamera.transform.forward * flyForMulti * mult * forceOnHit, ForceMode.Impulse);
            }
        }
    }
}
