/*
 * Keeps one persistent instance of T. The first Awake finds an instance in the scene, any later
 * duplicate destroys its own GameObject, and the surviving component is kept across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static object _lock = new object();
	static T _instance;

	public static T Instance{ get { return _instance; }}

    protected virtual void Awake()
    {
        if (!Instance)
            _instance = (T)FindObjectOfType(typeof(T));

        if (Instance && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(this);
        }
    }
}
