/*
 * A wearable piece. Its serialized settings tell CharacterGearHandler how to attach it, which slot
 * it fills, which set it belongs to and what hides it. At runtime it tracks its renderers, its
 * database key and its current colour. Recolouring replaces only element m_materialIndex of each
 * renderer's shared materials. Objects added through AddObject share its recolouring, showing,
 * hiding and destruction.
 */
using System.Collections.Generic;
using UnityEngine;

using Sirenix.OdinInspector;

public class Gear : MonoBehaviour
{
    public enum EquipType
    {
        BONE,
        SKINNED,
    }

    public enum GearType
    {
        HEAD,
        TORSO,
        LEGS,
        FEET,
        ARMOR,
        HELMET,
    }

    public enum SetBonus
    {
        NONE,
        TRI_POLOSKI,
    }

    [SerializeField] EquipType m_equip;
    [SerializeField] GearType m_type;
    [SerializeField] SetBonus m_setBonus;
    /// <summary>
    /// Must be a valid slot in every collected renderer's sharedMaterials array.
    /// </summary>
    [SerializeField] int m_materialIndex;

    [SerializeField] bool m_hideIfArmor;
    [SerializeField] bool m_hideIfHelmet;

    Material m_defaultMaterial;

    int m_index = -1;

    /// <summary>
    /// -1 means the default material is showing.
    /// </summary>
    int m_currentColorIndex = -1;

    List<GameObject> m_additionalObjects = new List<GameObject>();
    List<Renderer> m_renderers = new List<Renderer>();

    public EquipType Equip
    {
        get
        {
            return m_equip;
        }
    }

    public GearType GearT
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }

    public SetBonus SetType
    {
        get
        {
            return m_setBonus;
        }
    }

    public int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
        }
    }

    public int ColorIndex
    {
        get
        {
            return m_currentColorIndex;
        }
    }

    public bool HideIfArmor
    {
        get { return m_hideIfArmor;  }
    }

    public bool HideIfHelmet
    {
        get { return m_hideIfHelmet; }
    }

    private void Awake()
    {
        // At least one Renderer is required among the children; the default material comes from
        // the first one found.
        m_renderers.AddRange(GetComponentsInChildren<Renderer>());

        m_defaultMaterial = m_renderers[0].sharedMaterials[m_materialIndex];
    }

    public void AddObject(GameObject obj)
    {
        m_additionalObjects.Add(obj);
        m_renderers.AddRange(obj.GetComponentsInChildren<Renderer>());
    }

    public void SetDefaultMaterial()
    {
        if (m_defaultMaterial == null)
        {
            return;
        }

        for (int i = 0; i < m_renderers.Count; i++)
        {
            // sharedMaterials returns a copy, so the array is edited and then assigned back for
            // the change to apply.
            Material[] materials = m_renderers[i].sharedMaterials;
            materials[m_materialIndex] = m_defaultMaterial;
            m_renderers[i].sharedMaterials = materials;
        }

        m_currentColorIndex = -1;
    }

    public void SetSharedMaterial(Material m, int index)
    {
        for (int i = 0; i < m_renderers.Count; i++)
        {
            Material[] materials = m_renderers[i].sharedMaterials;
            materials[m_materialIndex] = m;
            m_renderers[i].sharedMaterials = materials;
        }

        m_currentColorIndex = index;
    }

    public void Remove()
    {
        for (int i = 0; i < m_additionalObjects.Count; i++)
        {
            Destroy(m_additionalObjects[i]);
        }
        // Destroy is deferred until the end of the frame, so these objects still exist for the
        // rest of this one.
        Destroy(gameObject);
    }

    /// <summary>
    /// Hidden pieces keep their renderers and materials, so reactivating them restores them as they
    /// were.
    /// </summary>
    public void SetObjectsActive(bool active)
    {
        for (int i = 0; i < m_additionalObjects.Count; i++)
        {
            m_additionalObjects[i].SetActive(active);
        }

        gameObject.SetActive(active);
    }
}
