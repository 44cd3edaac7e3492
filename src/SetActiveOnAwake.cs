/*
 * In Awake, sets its own GameObject's active state to m_active, so false hides itself.
 */
using UnityEngine;

public class SetActiveOnAwake : MonoBehaviour
{
    [SerializeField]
    private bool m_active;
    
    void Awake()
    {
        this.gameObject.SetActive(m_active);
    }
}
