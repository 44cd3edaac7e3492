/*
 * Keeps a player inside the blue zone. At most every half second, a hip more than 70 units inside
 * the zone's edge blasts all rigidbodies toward the centre, deals damage and makes the player
 * fall.
 */
using System.Collections.Generic;
using UnityEngine;

public class StayInRing : MonoBehaviour
{
    Transform hip;
    RigidbodyHolder allrigs;
    float count;
    PlayerDeath death;
    RagdollHandler ragdoll;

    List<Rigidbody> m_rigidbodies;

    void Start()
    {
        allrigs = GetComponent<RigidbodyHolder>();
        ragdoll = GetComponent<RagdollHandler>();
        death = GetComponent<PlayerDeath>();
        hip = GetComponentInChildren<Hip>().transform;
        m_rigidbodies = allrigs.AllRigs;
    }

    void Update()
    {
        count += Time.deltaTime;

        if(count < 0.5f)
        {
            return;
        }

        // Measures flat distance on x and z only, so height doesn't count.
        float distance = Vector3.Distance (new Vector3(hip.position.x, 0, hip.position.z), new Vector3(TheRing.Instance.currentBluePosition.x, 0, TheRing.Instance.currentBluePosition.z));

        // The size is a diameter, so size 1000 gives a 500 radius, and a hip 450 away is past the
        // 430 limit.
        if(distance > TheRing.Instance.currentBlueSize * 0.5f - 70f)
        {
            // Blast player towards center
            for(int i = 0; i < m_rigidbodies.Count; ++i)
            {
                // Applied as a velocity change of 150 to every body, so mass doesn't change the
                // push.
                m_rigidbodies[i].AddForce((TheRing.Instance.currentBluePosition - hip.position + Vector3.up).normalized * 150f, ForceMode.VelocityChange);
            }

            // Deal damage
            death.TakeDamage((TheRing.Instance.currentBluePosition - hip.position).normalized * 25f, Vector3.zero, false, null, false, false, null, null);

            // Save the time we last got blasted
            count = 0;

            // Make the player fall
            ragdoll.Fall(3.0f);
        }
    }
}
