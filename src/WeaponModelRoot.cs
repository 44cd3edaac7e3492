/*
 * Collects every MeshFilter under this object in Awake, replacing any assigned array.
 */
using UnityEngine;

public class WeaponModelRoot : MonoBehaviour
{
    public MeshFilter[] meshFilters;

    private void Awake()
    {
        meshFilters = GetComponentsInChildren<MeshFilter>();
    }
}
