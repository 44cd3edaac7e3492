/*
 * Applies one material to both the normal and buff renderers, through sharedMaterial, so no
 * per-renderer material copy is made.
 */
using UnityEngine;

public class PlayerMaterialSwapper : MonoBehaviour
{
    // REFERENCE
    [SerializeField]
    private SkinnedMeshRenderer m_normalRenderer;
    [SerializeField]
    private SkinnedMeshRenderer m_buffRenderer;

    // ACCESSOR
    public void SetMaterial(Material m)
    {
        this.m_normalRenderer.sharedMaterial = m;
        this.m_buffRenderer.sharedMaterial = m;
    }
}
