/*
 * Lazily finds or creates one instance of T per type and hands it out through a static property.
 * Each closed generic type has its own static fields. OnDestroy clears the cached instance, and
 * OnApplicationQuit stops any further lookup.
 */
using UnityEngine;

public class GlobalInstance<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static object _lock = new object();
    private static T _instance;
    private static bool applicationIsQuitting = false;

    public static bool HasInstance
    {
        get
        {
            if (applicationIsQuitting)
                return false;
            return _instance != null;
        }
    }

    public static T Instance
    {
        get
        {
            // After quit it returns null rather than creating a new object during shutdown.
            if (applicationIsQuitting)
                return null;

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType<T>();

                    // When more than one T exists in the scene, the first one found is kept and
                    // returned without creating anything.
                    if (FindObjectsOfType<T>().Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        // Only created when no T exists; the object is named "(singleton) "
                        // followed by the type name.
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                    }
                }

                return _instance;
            }
        }
    }
    public void OnDestroy()
    {
        // Clearing the cache makes the next access search the scene again.
        _instance = null;
    }

    private void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
