/*
 * Base for components that register with ManagedUpdateHandler in Start and unregister in
 * OnDestroy, receiving ManagedUpdate meanwhile.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ManagedUpdateObject : MonoBehaviour
{
    /// <summary>
    /// A managed version of Update, called according to internal script order
    /// </summary>
    public abstract void ManagedUpdate();

    protected virtual void Start()
    {
        ManagedUpdateHandler.Instance.Add(this);
    }

    /// <summary>
    /// Skips unregistering when the handler is already gone.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (ManagedUpdateHandler.Instance != null)
        {
            ManagedUpdateHandler.Instance.Remove(this);
        }
    }
}
