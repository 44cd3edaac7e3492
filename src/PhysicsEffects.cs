/*
 * While taserEffect counts down and the player is alive, FixedUpdate shakes every rigidbody in the
 * RigidbodyHolder list with random torque. Tase starts that timer, ragdolls the player for the
 * same length of time and, for strong hits, drops the held weapon.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicsEffects : MonoBehaviour
{
    public float taserEffect = 0f;
    RagdollHandler ragdoll;
    RigidbodyHolder allRigs;
    PlayerDeath death;
    Holding holding;
    List<Rigidbody> m_rigidbodies;

    void Start()
    {
        ragdoll = GetComponent<RagdollHandler>();
        allRigs = GetComponent<RigidbodyHolder>();
        death = GetComponent<PlayerDeath>();
        holding = GetComponent<Holding>();
        m_rigidbodies = allRigs.AllRigs;
    }

    void FixedUpdate()
    {
        if (taserEffect > 0f && !death.dead)
        {
            // Counts down in physics time, so m = 1 gives 4 seconds and m = 0.5 gives 2.
            taserEffect -= Time.fixedDeltaTime;
            for (int i = 0; i < m_rigidbodies.Count; i++)
            {
                Rigidbody rigidbody = m_rigidbodies[i];

                // Cos(Time.time * 15) swings the torque between signs about 2.4 times a second.
                // The Acceleration torque ignores mass, while the Impulse torque is scaled by it.
                rigidbody.AddTorque(Random.insideUnitSphere * 100f * Mathf.Cos(Time.time * 15), ForceMode.Acceleration);
                rigidbody.AddTorque(Random.insideUnitSphere * 2000f * Mathf.Cos(Time.time * 15), ForceMode.Impulse);
            }
        }
    }

    public void Tase(float m)
    {
        taserEffect = (4f) * m;
        ragdoll.Fall(4f * m);

        Player p = transform.root.GetComponent<Player>();
        // A strength of 0.3 or less ragdolls the player but keeps the weapon.
        if(p && m > 0.3f)
        {
            var slot = p.m_weaponHandler.CurrentWeapon;
            var weapon = p.m_inventory.GetEquipmentInSlot(slot);
            if(weapon)
            {
                // Only the three weapon slots drop. Attachments are stripped from the slot before
                // the item is dropped.
                if(slot == Pickup.EquipSlots.WeaponSlot01 || slot == Pickup.EquipSlots.WeaponSlot02 || slot == Pickup.EquipSlots.WeaponSlot03)
                {
                    p.m_inventory.RemoveAllAttatchmentsFromSlot(slot);
                    p.m_interactionHandler.Drop(weapon.m_itemIndex, 1, true, slot, false, false);
                }
            }
        }
    }
}
