/*
 * Keeps one child instance of m_pref while enabled. It spawns on enable unless one is still alive
 * and is destroyed on disable, so re-enabling spawns a fresh one.
 */
using UnityEngine;

public class SpawnPrefabOnEnable : MonoBehaviour
{
    public GameObject m_pref;
    GameObject m_ref;

    void OnEnable()
    {
        if(m_ref == null)
        {
            m_ref = Instantiate(m_pref, transform.transform.position, transform.rotation, transform);
            Debug.Log("Spawn");
        }
    }

    void OnDisable()
    {
        if (m_ref != null)
        {
            Destroy(m_ref);
            Debug.Log("Remove");
        }
    }
}
