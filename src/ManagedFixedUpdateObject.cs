/*
 * Base for components that join ManagedFixedUpdateHandler in Start and leave it in OnDestroy,
 * receiving ManagedFixedUpdate in between.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ManagedFixedUpdateObject : MonoBehaviour
{

    /// <summary>
    /// A managed version of FixedUpdate, called according to internal script order
    /// </summary>
    public abstract void ManagedFixedUpdate();

    /// <summary>
    /// Overrides must call base.Start, or the object is never registered.
    /// </summary>
    protected virtual void Start()
    {
        ManagedFixedUpdateHandler.Instance.Add(this);
    }

    protected virtual void OnDestroy()
    {
        if (ManagedFixedUpdateHandler.Instance != null)
        {
            ManagedFixedUpdateHandler.Instance.Remove(this);
        }
    }
}
