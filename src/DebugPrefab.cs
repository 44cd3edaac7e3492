/*
 * Spawns m_pref as a child of m_parent at that parent's pose, tracking a single instance in m_ref.
 * Win spawns only when no instance exists. DebugPref toggles, spawning when none exists and
 * destroying the current one otherwise.
 */
using System;
using UnityEngine;

public class DebugPrefab : MonoBehaviour
{
    public KeyCode m_toggleKey;

    public Transform m_parent;

    public GameObject m_pref;

    private GameObject m_ref;

    private void Start()
    {
        this.m_ref = null;
    }

    public void Win()
    {
        if (this.m_ref == null)
        {
            this.m_ref = (GameObject)UnityEngine.Object.Instantiate(this.m_pref, this.m_parent.position, this.m_parent.rotation, this.m_parent);
            Debug.Log("Spawn");
        }
    }

    public void DebugPref()
    {
        if (this.m_ref == null)
        {
            this.m_ref = (GameObject)UnityEngine.Object.Instantiate(this.m_pref, this.m_parent.transform.position, this.m_parent.rotation, this.m_parent);
            Debug.Log("Spawn");
        }
        else if (this.m_ref != null)
        {
            // After destruction Unity makes m_ref compare equal to null, so the next toggle spawns
            // again.
            UnityEngine.Object.Destroy(this.m_ref);
            Debug.Log("Remove");
        }
    }

    private void Update()
    {
    }
}
