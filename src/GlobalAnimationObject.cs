/*
 * Calls ManagedFixedUpdate on every registered AnimationObject from one FixedUpdate, in the order
 * they were added. Objects join through Add and leave through Remove. Whichever instance wakes
 * last becomes Instance, and OnDestroy clears it only if it is still that instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalAnimationObject : MonoBehaviour
{
    List<AnimationObject> m_animationObjects = new List<AnimationObject>();
    private static GlobalAnimationObject m_instance;

    public static GlobalAnimationObject Instance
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

    private void FixedUpdate()
    {
        for(int i = 0; i < m_animationObjects.Count; i++)
        {
            m_animationObjects[i].ManagedFixedUpdate();
        }
    }

    public void Add(AnimationObject handler)
    {
        m_animationObjects.Add(handler);
    }

    public void Remove(AnimationObject handler)
    {
        m_animationObjects.Remove(handler);
    }
}
