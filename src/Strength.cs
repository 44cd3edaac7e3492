/*
 * Each frame sets strength to RagdollHandler.notRagdollMultiplier times
 * PlayerDeath.muscleFunction; Standing and StayInPlace read it.
 */
using UnityEngine;

public class Strength : MonoBehaviour
{
    PlayerDeath death;
    RagdollHandler ragdoll;

    public float strength = 1;

    void Start()
    {
        ragdoll = GetComponent<RagdollHandler>();
        death = GetComponent<PlayerDeath>();
    }

    void Update()
    {
        strength = ragdoll.notRagdollMultiplier * death.muscleFunction;
    }
}
