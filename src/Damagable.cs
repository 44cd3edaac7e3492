/*
 * Holds health for a damageable part and routes incoming damage. Damage goes to the root
 * PlayerDeath if there is one, otherwise to sendDamageTo, otherwise into this part's own
 * CurrentHealth. In network matches, a local hit reports the new health through the callback set
 * by NetworkInit and skips the local events. NetworkDamage applies a supplied health value and
 * fires the death event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Landfall.Network;

public class Damagable : MonoBehaviour
{
    public float multiplier = 1f;
    public float health = 100f;
    public bool isMainDamagableOnBody = false;
    public bool highExplosive = false;
    private PlayerDeath playerDeath;
    public UnityEvent outOfLiveEvent;
    public UnityEvent damageEvent;
    [HideInInspector]
    public bool dead;
    private Rigidbody rig;
    public Damagable sendDamageTo;
    public float armorFactor = 1f;
    public float CurrentHealth { get; private set; }

    private Action<int, byte, float> m_OnDamageAction;
    private byte m_PartIndex;
    private int m_CarIndex;

    private void Start ()
    {
        rig = GetComponent<Rigidbody> ();
        CurrentHealth = health;
        playerDeath = transform.root.GetComponent<PlayerDeath> ();
    }

    public void TakeDamage (Vector3 damage, Vector3 hitPoint, bool sendDamageForward = true, ForceWrapper wrapper = null,
        NetworkOwner netOwner = null, bool selfDamage = false)
    {
        // Zero damage exits before any scaling, so no event fires.
        if (damage.magnitude.Equals(0))
        {
            return;
        }

        // For example, 40 damage with multiplier 1.5 and armorFactor 0.5 becomes 30.
        damage *= multiplier * armorFactor;

        if (playerDeath)
        {
            playerDeath.TakeDamage (damage, hitPoint, false, rig, false, selfDamage, wrapper, netOwner);
        }
        else if (sendDamageTo)
        {
            // Forwarded damage is already scaled here and is scaled again by the receiver's own
            // factors.
            sendDamageTo.TakeDamage(damage, hitPoint, true, wrapper, netOwner);
        }
        else
        {
            // A dead part loses no more health but still raises the events below.
            if(!dead)
                CurrentHealth -= damage.magnitude;

            if (PhotonServerConnector.IsNetworkMatch)
            {
                // NetworkInit must have been called first; damageEvent and the death check are
                // skipped on this path.
                m_OnDamageAction(m_CarIndex, m_PartIndex, CurrentHealth);
                return;
            }
            else
            {
                damageEvent.Invoke();
            }

            // Death here needs health below zero, while NetworkDamage treats zero or below as
            // death.
            if (CurrentHealth < 0 && !dead)
            {
                dead = true;
                outOfLiveEvent.Invoke ();
            }
        }

    }

    /// <summary>
    /// Like RefillHP, this also revives the part.
    /// </summary>
    public void AssignNewHealth(int newHealth)
    {
        CurrentHealth = newHealth;
        dead = false;
    }

    public void RefillHP()
    {
        CurrentHealth = health;
        dead = false;
    }

    public void NetworkInit(byte carPartIndex, float carPartHealth, int carIndex, Action<int, byte, float> onDamage)
    {
        CurrentHealth = carPartHealth;
        m_PartIndex = carPartIndex;
        m_CarIndex = carIndex;
        m_OnDamageAction = onDamage;
    }

    public void NetworkDamage(float newHealth)
    {
        CurrentHealth = newHealth;
        if(CurrentHealth <= 0 && !dead)
        {
            dead = true;
            outOfLiveEvent.Invoke();
        }
    }
}
