/*
 * Marks a spawn house with a read-only team ID set in the inspector.
 */
using UnityEngine;

public class BrawlSpawnHouseTag : MonoBehaviour {
    [SerializeField]
    int m_TeamID;

    public int TeamID {
        get {
            return m_TeamID;
        }
    }
}
