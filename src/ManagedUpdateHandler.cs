/*
 * Calls ManagedUpdate on each registered ManagedUpdateObject once per frame from one Update, in
 * registration order. Instance is set in Start, so objects that register from their own Start rely
 * on this handler having started before them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagedUpdateHandler : MonoBehaviour
{
    List<ManagedUpdateObject> m_updateObjects = new List<ManagedUpdateObject>();

    private static ManagedUpdateHandler m_instance;
    public static ManagedUpdateHandler Instance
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
        if(m_instance == this)
        {
            m_instance = null;
        }
    }

    void Update()
    {
        for (int i = 0; i < m_updateObjects.Count; i++)
        {
            m_updateObjects[i].ManagedUpdate();
        }
    }

    public void Add(ManagedUpdateObject obj)
    {
        m_updateObjects.Add(obj);
    }

    public void Remove(ManagedUpdateObject obj)
    {
        m_updateObjects.Remove(obj);
    }
}
