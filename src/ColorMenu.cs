/*
 * Drives the character customisation menu: a floating panel that springs toward the clothing
 * button it is attached to. From there the player steps through styles for one gear type,
 * recolours the current piece, randomizes or clears all gear, and each change is saved locally.
 * Colour buttons are wired once in Start. AttachMenu sets the gear type and its style list, and
 * NextStyle, PreviousStyle and the colour calls then act on that type. Style positions use 0 for
 * no gear and i+1 for list entry i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorMenu : MonoBehaviour
{
    public Transform target;

    private Vector3 targetPos;

    private Vector3 velocity;

    /// <summary>
    /// Tracks whether the menu is open. It is a separate field from the component's own enabled
    /// flag, so setting it does not stop Update.
    /// </summary>
    public bool enabled;

    public Transform idePos;

    [SerializeField]
    private CharacterGearHandler m_gearHandler;

    [SerializeField]
    private Transform[] m_colorRoots;

    private Gear.GearType m_gearType;

    private List<GearDataEntry> m_gearList;

    /// <summary>
    /// Position in the style cycle: 0 means no gear, k means m_gearList[k-1], and -1 means no type
    /// chosen yet.
    /// </summary>
    private int m_currentGearIndex = -1;

    private void Start()
    {
        // Counts across all roots so colour buttons are numbered continuously; two roots with 4
        // and 3 children give indices 0-3 and 4-6.
        int colorIndex = 0;
        for (int i = 0; i < this.m_colorRoots.Length; i++)
        {
            for (int j = 0; j < this.m_colorRoots[i].childCount; j++)
            {
                Transform child = this.m_colorRoots[i].GetChild(j);
                // Copied on each pass so every delegate captures its own index rather than the
                // final colorIndex.
                int localIndex = colorIndex;
                child.GetComponent<Button>().onClick.AddListener(delegate()
                {
                    this.ChangeCurrentColor(localIndex);
                });
                colorIndex++;
            }
        }
        // The menu starts closed, and the saved gear is applied to the character.
        this.Disable();
        this.LoadLocalGear();
    }

    private void Update()
    {
        float dt = Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.02f);
        if (this.target)
        {
            this.targetPos = this.target.position;
        }
        else
        {
            // With no target, the panel rests 3 units above idePos.
            this.targetPos = this.idePos.position + Vector3.up * 3f;
        }
        Vector3 offset = this.targetPos - base.transform.position;
        // The offset is capped at 5 units so a distant target does not fling the panel.
        if (offset.magnitude > 5f)
        {
            offset = offset.normalized * 5f;
        }
        this.velocity += offset * dt;
        this.velocity *= 0.75f;
        // With dt clamped to 0.02, each frame adds offset·0.02, damps by 0.75, then moves
        // velocity·8 units.
        base.transform.position += this.velocity * dt * 400f;
    }

    private void SetGearType(Gear.GearType gearType)
    {
        this.m_gearType = gearType;
        this.m_gearList = GearDatabase.Instance.GetGearList(gearType);
        // The handler returns a database gear index or -1. That index is turned into a cycle
        // position by finding the entry with that m_index and adding 1, and -1 becomes 0. If no
        // entry matches, the raw index stays.
        this.m_currentGearIndex = this.m_gearHandler.GetGearIndex(gearType);
        if (this.m_currentGearIndex == -1)
        {
            this.m_currentGearIndex = 0;
        }
        else
        {
            for (int i = 0; i < this.m_gearList.Count; i++)
            {
                if (this.m_gearList[i].m_index == this.m_currentGearIndex)
                {
                    this.m_currentGearIndex = i + 1;
                    break;
                }
            }
        }
    }

    public void AttachMenu(Transform targetTransform, Gear.GearType gearType)
    {
        // Pressing the same button again closes the menu instead of reattaching it.
        if (this.target == targetTransform)
        {
            this.Disable();
            return;
        }
        if (!this.enabled)
        {
            this.Enable();
        }
        this.target = targetTransform;
        this.SetGearType(gearType);
    }

    public void NextStyle()
    {
        this.m_currentGearIndex++;
        // Wraps over Count+1 positions; with 3 styles the cycle runs 0,1,2,3,0.
        this.m_currentGearIndex %= this.m_gearList.Count + 1;
        this.AttachCurrentGear();
    }

    public void PreviousStyle()
    {
        this.m_currentGearIndex--;
        if (this.m_currentGearIndex < 0)
        {
            // Stepping below 0 wraps to the last style.
            this.m_currentGearIndex = this.m_gearList.Count;
        }
        this.AttachCurrentGear();
    }

    private void AttachCurrentGear()
    {
        // The current piece is removed first so the type holds one item; position 0 leaves the
        // slot empty.
        this.m_gearHandler.RemoveGear(this.m_gearType);
        if (this.m_currentGearIndex > 0)
        {
            this.m_gearHandler.AttachGear(this.m_gearList[this.m_currentGearIndex - 1].m_gear);
        }
        this.m_gearHandler.UpdateAttachedGear();
        this.SaveLocalGear();
    }

    private void ChangeCurrentColor(int colorIndex)
    {
        this.m_gearHandler.SetMaterialOnGear(this.m_gearType, colorIndex);
        this.m_gearHandler.UpdateAttachedGear();
        this.SaveLocalGear();
    }

    public void SetDefaultColor()
    {
        Gear gearInstance = this.m_gearHandler.GetGearInstance(this.m_gearType);
        if (gearInstance == null)
        {
            return;
        }
        gearInstance.SetDefaultMaterial();
        this.m_gearHandler.UpdateAttachedGear();
        this.SaveLocalGear();
    }

    public void RandomizeClothes()
    {
        this.SetGearType(Gear.GearType.HEAD);
        // Integer Range excludes the upper bound, so this picks 1..Count and never the empty slot.
        this.m_currentGearIndex = UnityEngine.Random.Range(1, this.m_gearList.Count + 1);
        this.AttachCurrentGear();
        this.SetGearType(Gear.GearType.TORSO);
        this.m_currentGearIndex = UnityEngine.Random.Range(1, this.m_gearList.Count + 1);
        this.AttachCurrentGear();
        this.SetGearType(Gear.GearType.LEGS);
        this.m_currentGearIndex = UnityEngine.Random.Range(1, this.m_gearList.Count + 1);
        this.AttachCurrentGear();
        this.SetGearType(Gear.GearType.FEET);
        this.m_currentGearIndex = UnityEngine.Random.Range(1, this.m_gearList.Count + 1);
        this.AttachCurrentGear();
    }

    public void ClearGear()
    {
        this.m_gearHandler.RemoveAllGear();
        this.m_gearHandler.UpdateAttachedGear();
        this.SaveLocalGear();
        // Reset after saving so the next style step starts from no gear.
        this.m_currentGearIndex = 0;
    }

    private void SaveLocalGear()
    {
        int[] allGearIndices = this.m_gearHandler.GetAllGearIndices();
        GearDatabase.Instance.SaveLocalGear(allGearIndices);
    }

    private void LoadLocalGear()
    {
        int[] gearIndices = GearDatabase.Instance.LoadLocalGear();
        this.m_gearHandler.AttachGear(gearIndices);
    }

    private void Disable()
    {
        this.enabled = false;
        this.target = null;
    }

    private void Enable()
    {
        this.enabled = true;
    }
}
