/*
 * Calls ManagedUpdate on every registered CollisionChecker once per frame from a single Update, in
 * the order AddCollisionChecker added them. RemoveCollisionChecker takes one out. The last
 * instance to wake becomes Instance, and destroying it clears Instance only while it is still
 * current.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalCollisionChecker : MonoBehaviour
{
    List<CollisionChecker> m_collisionCheckers = new List<CollisionChecker>();
    private static GlobalCollisionChecker m_instance;

    public static GlobalCollisionChecker Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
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

    private void Update()
    {
        for(int i = 0; i < m_collisionCheckers.Count; i++)
        {
            m_collisionCheckers[i].ManagedUpdate();
        }
    }

    public void AddCollisionChecker(CollisionChecker handler)
    {
        m_collisionCheckers.Add(handler);
    }

    public void RemoveCollisionChecker(CollisionChecker handler)
    {
        m_collisionCheckers.Remove(handler);
    }
}
