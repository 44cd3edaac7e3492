/*
 * Runs ManagedFixedUpdate on each registered Balance from a single FixedUpdate, in registration
 * order, from Add until Remove. The newest instance to wake becomes Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalBalance : MonoBehaviour
{
    List<Balance> m_balances = new List<Balance>();
    private static GlobalBalance m_instance;

    public static GlobalBalance Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        Debug.Log("Awoke balance");
        m_instance = this;
    }

    private void OnDestroy()
    {
        // Only the current instance clears Instance, so destroying an older copy leaves a newer
        // one reachable.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    private void FixedUpdate()
    {
        for(int i = 0; i < m_balances.Count; i++)
        {
            m_balances[i].ManagedFixedUpdate();
        }
    }

    public void Add(Balance handler)
    {
        m_balances.Add(handler);
    }

    public void Remove(Balance handler)
    {
        m_balances.Remove(handler);
    }
}
