/*
 * Dresses one character in Gear, keeping at most one live piece per GearType in m_gearObjects.
 * Skinned pieces are stitched onto the armature through the TransformCatalog that Init builds.
 * Bone pieces are parented to the head, the torso or both foot transforms. Wearing armour or a
 * helmet hides pieces flagged to hide under them, and removing either shows every piece again.
 * Whole outfits travel as flat arrays of gear-key and colour-index pairs, one pair per GearType in
 * enum order; GetAllGearIndices produces them and AttachGear(int[]) consumes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Stitcher;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using Sirenix.Serialization;
using Sirenix.OdinInspector;

public class CharacterGearHandler : MonoBehaviour
{
    [SerializeField] Transform m_transformHead;
    [SerializeField] Transform m_transformTorso;
    [SerializeField] Transform m_transformFootLeft;
    [SerializeField] Transform m_transformFootRight;
    [SerializeField] bool m_loadGearOnStart;

    /// <summary>
    /// Built once by Init. Skinned gear cannot be stitched until it exists, and later Init calls
    /// return early.
    /// </summary>
    TransformCatalog m_catalog;

    /// <summary>
    /// Run by UpdateAttachedGear. AttachGear(int[]) fires it once per outfit, while
    /// AttachGear(Gear) alone never does.
    /// </summary>
    Action m_OnAttachedGearAction;

    /// <summary>
    /// One instance per slot. AttachGear refuses an occupied slot, so callers must RemoveGear first
    /// to swap a piece.
    /// </summary>
    Dictionary<Gear.GearType, Gear> m_gearObjects = new Dictionary<Gear.GearType, Gear>();

    Player m_player;

    private void Awake()
    {
        Init();
        m_player = GetComponent<Player>();
    }

    void Start()
    {
        if (m_loadGearOnStart)
        {
            // A missing or outdated save yields an empty array, so nothing is attached, but
            // listeners still fire.
            AttachGear(GearDatabase.Instance.LoadLocalGear());
        }
    }

    public void Init()
    {
        if (m_catalog != null)
        {
            return;
        }

        m_catalog = new TransformCatalog(transform.FindChildRecursive("Armature"), TransformCatalog.RigType.Human);
    }

    public void AddOnAttachedGearAction(Action a)
    {
        m_OnAttachedGearAction += a;
    }

    public void UpdateAttachedGear()
    {
        if (m_OnAttachedGearAction != null)
        {
            m_OnAttachedGearAction();
        }
    }

    /// <summary>
    /// Returns the new instance, or null when the slot is already taken; the prefab itself is only
    /// read.
    /// </summary>
    public Gear AttachGear(Gear prefab)
    {
        if (m_gearObjects.ContainsKey(prefab.GearT))
        {
            return null;
        }

        GameObject gearObj = Instantiate(prefab.gameObject);

        GameObject[] targetObject;

        Gear gear = gearObj.GetComponent<Gear>();
        // m_index isn't serialized, so without this copy the clone would keep its initial -1.
        gear.Index = prefab.Index;

        // Only pieces already worn are checked, because the new piece isn't in the dictionary yet.
        if (prefab.GearT == Gear.GearType.ARMOR)
        {
            foreach (KeyValuePair<Gear.GearType, Gear> currentGear in m_gearObjects)
            {
                if (currentGear.Value.HideIfArmor)
                {
                    currentGear.Value.SetObjectsActive(false);
                }
            }
        }

        if (prefab.GearT == Gear.GearType.HELMET)
        {
            foreach (KeyValuePair<Gear.GearType, Gear> currentGear in m_gearObjects)
            {
                if (currentGear.Value.HideIfHelmet)
                {
                    currentGear.Value.SetObjectsActive(false);
                }
            }
        }

        if (prefab.Equip == Gear.EquipType.SKINNED)
        {
            targetObject = Stitcher.Stitcher.Stitch(gearObj, gameObject, m_catalog);
        }
        else
        {
            switch (prefab.GearT)
            {
                case Gear.GearType.HEAD:
                case Gear.GearType.HELMET:
                    gearObj.transform.SetParent(m_transformHead, false);
                    targetObject = new GameObject[]
                    {
                        gearObj
                    };
                    break;
                case Gear.GearType.ARMOR:
                    gearObj.transform.SetParent(m_transformTorso, false);
                    targetObject = new GameObject[]
                    {
                        gearObj
                    };
                    break;
                case Gear.GearType.FEET:
                    // The first instance sits on the left foot. A second copy, leftFootGear, goes
                    // under m_transformFootRight with its local x scale negated to mirror it; for
                    // example, scale (1, 1, 1) becomes (-1, 1, 1).
                    gearObj.transform.SetParent(m_transformFootLeft, false);

                    GameObject leftFootGear = Instantiate(prefab.gameObject);
                    leftFootGear.transform.SetParent(m_transformFootRight, false);

                    Vector3 s = leftFootGear.transform.localScale;
                    s.x *= -1f;
                    leftFootGear.transform.localScale = s;

                    targetObject = new GameObject[]
                    {
                        gearObj,
                        leftFootGear,
                    };

                    // Registering the copy lets Gear's Remove, SetObjectsActive and material calls
                    // reach both feet.
                    gear.AddObject(leftFootGear);
                    break;
                default:
                    // Bone-equipped TORSO and LEGS pieces are left unparented, and the loop below
                    // neither moves nor relayers them.
                    targetObject = new GameObject[0];
                    break;
            }
        }

        for (int i = 0; i < targetObject.Length; i++)
        {
            targetObject[i].transform.localPosition = Vector3.zero;

            // Only the local player's pieces get off-screen skinning updates and layer changes.
            if (Player.localPlayer == m_player)
            {
                SkinnedMeshRenderer[] renderers = targetObject[i].GetComponentsInChildren<SkinnedMeshRenderer>();

                for (int j = 0; j < renderers.Length; j++)
                {
                    renderers[j].updateWhenOffscreen = true; // Fix for TABSHOWD-1967
                }

                if (prefab.GearT == Gear.GearType.ARMOR || prefab.GearT == Gear.GearType.TORSO)
                {
                    // The layer depends on body region: armour and torso, helmet and head, or
                    // everything else. The second argument is the same in every branch.
                    targetObject[i].SetLayerRecursively(25, 22);
                }
                else if (prefab.GearT == Gear.GearType.HELMET || prefab.GearT == Gear.GearType.HEAD)
                {
                    targetObject[i].SetLayerRecursively(26, 22);
                }
                else
                {
                    targetObject[i].SetLayerRecursively(13, 22);
                }
            }
        }

        if (m_gearObjects.ContainsKey(prefab.GearT))
        {
            m_gearObjects[prefab.GearT] = gear;
        }
        else
        {
            m_gearObjects.Add(prefab.GearT, gear);
        }

        return gear;
    }

    /// <summary>
    /// Reads pairs of [database key, colour index]. A negative key skips the pair, and a negative
    /// colour keeps the default material. For example, {3, 1, -1, -1, 7, -1} attaches entry 3 in
    /// material 1 and entry 7 uncoloured, each in its own GearType slot.
    /// </summary>
    public void AttachGear(int[] gearIndicies)
    {
        for(int i = 0; i < gearIndicies.Length; i += 2)
        {
            if(gearIndicies[i] < 0)
            {
                continue;
            }
            Gear attached = AttachGear(GearDatabase.Instance.GetDataEntry(gearIndicies[i]).m_gear);
            if(gearIndicies[i+1] < 0 || attached == null)
            {
                continue;
            }
            // Colour is applied only to a piece that was actually attached, never to whatever
            // already filled the slot.
            attached.SetSharedMaterial(GearDatabase.Instance.GetMaterial(gearIndicies[i + 1]), gearIndicies[i + 1]);
        }
        UpdateAttachedGear();
    }

    /// <summary>
    /// Clears the character, then picks one HEAD, TORSO, LEGS and FEET piece; armour and helmets
    /// are never chosen. A nonzero seed reseeds Unity's global random state, so the same seed over
    /// the same database gives the same outfit, while seed 0 continues the current sequence. Each
    /// list must be non-empty: Range(0, 0) returns 0, and indexing an empty list throws.
    /// </summary>
    public void RandomizeGear(int seed = 0)
    {
        RemoveAllGear();
        if (seed != 0)
        {
            UnityEngine.Random.InitState(seed);
        }
        List<GearDataEntry> list = GearDatabase.Instance.GetGearList(Gear.GearType.HEAD);
        AttachGear(list[UnityEngine.Random.Range(0, list.Count)].m_gear);

        list = GearDatabase.Instance.GetGearList(Gear.GearType.TORSO);
        AttachGear(list[UnityEngine.Random.Range(0, list.Count)].m_gear);

        list = GearDatabase.Instance.GetGearList(Gear.GearType.LEGS);
        AttachGear(list[UnityEngine.Random.Range(0, list.Count)].m_gear);

        list = GearDatabase.Instance.GetGearList(Gear.GearType.FEET);
        AttachGear(list[UnityEngine.Random.Range(0, list.Count)].m_gear);
    }

    public void RemoveAllGear()
    {
        // Casting 0 to count-1 to GearType relies on the enum's values running consecutively from
        // 0, as declared.
        string[] names = Enum.GetNames(typeof(Gear.GearType));
        for (int i = 0; i < names.Length; i++)
        {
            RemoveGear((Gear.GearType)i);
        }
    }

    public void RemoveGear(Gear.GearType gearType)
    {
        if (!m_gearObjects.ContainsKey(gearType))
        {
            return;
        }
        // Gear.Remove destroys the piece and any extra objects, such as the second foot. Dropping
        // the key frees the slot for AttachGear.
        m_gearObjects[gearType].Remove();
        m_gearObjects.Remove(gearType);

        // Every remaining piece is reactivated, whatever its hide flags.
        if(gearType == Gear.GearType.ARMOR || gearType == Gear.GearType.HELMET)
        {
            foreach (KeyValuePair<Gear.GearType, Gear> currentGear in m_gearObjects)
            {
                currentGear.Value.SetObjectsActive(true);
            }
        }
    }

    /// <summary>
    /// Does nothing when the slot is empty. The colour index is stored on the piece, so
    /// GetGearColorIndex can report it.
    /// </summary>
    public void SetMaterialOnGear(Gear.GearType gearType, int colorIndex)
    {
        Gear gear = GetGearInstance(gearType);
        if (gear == null)
        {
            return;
        }

        Material material = GearDatabase.Instance.GetMaterial(colorIndex);
        gear.SetSharedMaterial(material, colorIndex);
    }

    public Gear GetGearInstance(Gear.GearType gearType)
    {
        if (!m_gearObjects.ContainsKey(gearType))
        {
            return null;
        }
        return m_gearObjects[gearType];
    }

    public int GetGearIndex(Gear.GearType gearType)
    {
        if (!m_gearObjects.ContainsKey(gearType))
        {
            return -1;
        }
        return m_gearObjects[gearType].Index;
    }

    public int GetGearColorIndex(Gear.GearType gearType)
    {
        if (!m_gearObjects.ContainsKey(gearType))
        {
            return -1;
        }
        return m_gearObjects[gearType].ColorIndex;
    }

    /// <summary>
    /// Element 2k holds the database key for GearType k, and element 2k+1 holds its colour index.
    /// With six types that is 12 ints, all -1 when nothing is worn.
    /// </summary>
    public int[] GetAllGearIndices()
    {
        string[] names = Enum.GetNames(typeof(Gear.GearType));
        int[] gearIndicies = new int[names.Length * 2];

        int enumIndex = 0;
        for (int i = 0; i < gearIndicies.Length; i += 2)
        {
            gearIndicies[i] = GetGearIndex((Gear.GearType)enumIndex);
            gearIndicies[i + 1] = GetGearColorIndex((Gear.GearType)enumIndex);
            enumIndex++;
        }

        return gearIndicies;
    }

    /// <summary>
    /// Counts worn pieces whose SetType matches; for example, two TRI_POLOSKI pieces with
    /// requiredItems 3 give false. A requiredItems of 0 or less is always true.
    /// </summary>
    public bool IsSetBonusActive(Gear.SetBonus setType, int requiredItems)
    {
        int amount = 0;
        var currentGear = m_gearObjects.Values;
        foreach (Gear gear in currentGear)
        {
            if (gear.SetType == setType)
            {
                amount++;
            }
        }

        return amount >= requiredItems;
    }
}
