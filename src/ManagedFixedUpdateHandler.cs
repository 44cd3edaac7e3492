/*
 * Calls ManagedFixedUpdate on each registered ManagedFixedUpdateObject from one FixedUpdate, in
 * registration order. Instance is assigned in Start, not Awake. An object that registers from its
 * own Start therefore finds the handler only if this handler's Start ran first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagedFixedUpdateHandler : MonoBehaviour
{
    List<ManagedFixedUpdateObject> m_updateObjects = new List<ManagedFixedUpdateObject>();

    private static ManagedFixedUpdateHandler m_instance;
    public static ManagedFixedUpdateHandler Instance
    {
        get
        {
            return m_instance;
        }
    }
    void Start()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    void FixedUpdate()
    {
        for (int i = 0; i < m_updateObjects.Count; i++)
        {
            m_updateObjects[i].ManagedFixedUpdate();
        }
    }

    public void Add(ManagedFixedUpdateObject obj)
    {
        m_updateObjects.Add(obj);
    }

    public void Remove(ManagedFixedUpdateObject obj)
    {
        m_updateObjects.Remove(obj);
    }
}
