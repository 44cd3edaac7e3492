/*
 * Culls pickups by their distance from the local player's hip and checks the registered list in
 * batches rather than all at once. A coroutine started in Start checks up to m_IncreamentsPerCycle
 * pickups every 1/m_CyclesPerSecond seconds, resumes at m_lastIndex and wraps to 0 after the end.
 * Pickups register through the static instance set in Awake, so that Awake must run before any
 * RegisterPickup call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    public List<Pickup> m_Pickups;

    public float m_DistanceThreshold = 10f;
    public int m_IncreamentsPerCycle = 10;
    public float m_CyclesPerSecond = 20f;

    private Player m_localPlayer;

    private int m_lastIndex;

    public static PickupManager instance;

    public static void RegisterPickup(Pickup pickup)
    {
        instance.m_Pickups.Add(pickup);
    }

    public static void UnregisterPickup(Pickup pickup)
    {
        instance.m_Pickups.Remove(pickup);
    }

    private void Awake()
    {
        if (instance != null)
        {
            // The new instance still replaces the old one below.
            Debug.LogError("Pickup Manager already exists. Trying to create a new one. Make sure you only have one InventoryUI and it was cleaned up correctly.");
        }

        //Static poop singleton
        instance = this;
    }

    private void Start()
    {
        m_localPlayer = Player.localPlayer;

        StartCoroutine(CheckPickupDistances());
    }


    private IEnumerator CheckPickupDistances()
    {
        while(true)
        {
            for (int i = 0; i < m_IncreamentsPerCycle; i++)
            {
                // With 10 per cycle and 25 pickups, the batches cover 0–9 and 10–19, then 20–24,
                // until index 25 wraps the cursor to 0.
                if (m_lastIndex + i >= m_Pickups.Count)
                {
                    m_lastIndex = 0;
                    break;
                }

                if (m_localPlayer == null)
                {
                    m_localPlayer = Player.localPlayer;

                    if (m_localPlayer == null)
                    {
                        //No player, abort operation
                        break;
                    }
                }

                // A pickup farther than m_DistanceThreshold is deactivated unless
                // shouldNotBeCulled is set; every other checked pickup is reactivated.
                if (Vector3.Distance(m_Pickups[m_lastIndex + i].transform.position, m_localPlayer.m_hip.transform.position) > m_DistanceThreshold && m_Pickups[m_lastIndex + i].shouldNotBeCulled == false)
                {
                    if (m_Pickups[m_lastIndex + i].gameObject.activeSelf)
                    {
                        m_Pickups[m_lastIndex + i].gameObject.SetActive(false);
                    } 
                }
                else
                {
                    if (m_Pickups[m_lastIndex + i].gameObject.activeSelf == false)
                    {
                        m_Pickups[m_lastIndex + i].gameObject.SetActive(true);
                    }
                }

                // The cursor advances only after a full batch; a wrap or a missing player leaves
                // it where the break set it.
                if (i == m_IncreamentsPerCycle - 1)
                {
                    m_lastIndex = m_lastIndex + i + 1;
                }
            }

            yield return new WaitForSeconds(1f / m_CyclesPerSecond);
        }
    }
}
