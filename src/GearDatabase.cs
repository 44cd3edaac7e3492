using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;

[CreateAssetMenu]
public class GearDatabase : SerializedScriptableObject
{
    [SerializeField] int m_databaseVersion;

    [SerializeField] Dictionary<int, GearDataEntry> m_items;

    [SerializeField]
    Material[] m_materials;

    static GearDatabase instance;
    public static GearDatabase Instance
    {
        get
        {
            if (!instance)
            {
                instance = Resources.Load("Gear Database") as GearDatabase;
                instance.Init();
            }

            return instance;
        }
    }

    public int Version
    {
        get
        {
            return m_databaseVersion;
        }
    }

    public int ItemCount
    {
        get { return m_items.Count; }
    }

    const string gearPath = "Assets/1 Prefabs/CharacterGear/";

    static string GEAR_KEY = "PLAYER_GEAR";

    public void Init()
    {
        foreach(KeyValuePair<int, GearDataEntry> pair in m_items)
        {
            pair.Value.m_gear.Index = pair.Key;
        }
    }

    public List<GearDataEntry> GetGearList(Gear.GearType gearType)
    {
        List<GearDataEntry> itemList = new List<GearDataEntry>();
        foreach (KeyValuePair<int, GearDataEntry> pair in m_items)
        {
            if(pair.Value.m_gear.GearT == gearType)
            {
                itemList.Add(pair.Value);
            }
        }

        return itemList;
    }

    public void SaveLocalGear(int[] gearData)
    {
        var gearString = String.Empty;
        for (int i = 0; i < gearData.Length; i++)
        {
            gearString += gearData[i] + ",";
        }

        gearString += Instance.Version;

        ObscuredPrefs.SetString(GEAR_KEY, gearString);
        ObscuredPrefs.Save();
    }

    public int[] LoadLocalGear()
    {
        if (!ObscuredPrefs.HasKey(GEAR_KEY))
        {
            return new int[] { };
        }
        var gearString = ObscuredPrefs.GetString(GEAR_KEY);

        var values = gearString.Split(',');
        var version = values[values.Length - 1];
        var currentVersion = Instance.Version.ToString();

        if (version != currentVersion)
        {
            // Delete outdated local save
            ObscuredPrefs.DeleteKey(GEAR_KEY);
            ObscuredPrefs.Save();
            return new int[] { };
        }

        int[] ints = new int[values.Length - 1]; // Last value is version number
        for (int i = 0; i < ints.Length; i++)
        {
            int check;
            if (Int32.TryParse(values[i], out check))
            {
                ints[i] = check;
            }
        }

        return ints;
    }

    public List<Gear> Load()
    {
        m_items = new Dictionary<int, GearDataEntry>();
        List<Gear> gear = GetAllGear(gearPath);
        for (int i = 0; i < gear.Count; i++)
        {
            GearDataEntry entry = new GearDataEntry(gear[i].gameObject, i);
            m_items.Add(i, entry);
        }

        return gear;
    }


    public List<Gear> GetAllGear(string dir)
    {
        List<Gear> gearList = PrefabLoader.LoadAllPrefabsOfType<Gear>(dir);


        string[] subDir = System.IO.Directory.GetDirectories(dir);
        for (int i = 0; i < subDir.Length; i++)
        {
            List<Gear> subDirGear = GetAllGear(subDir[i]);
            foreach (Gear gear in subDirGear)
            {
                string[] directoryStrings = subDir[i].Split('/');
                var currentDir = directoryStrings[directoryStrings.Length - 1].ToUpper();
                if (currentDir.Contains("NEW")) //For development with sorting, we sort by adding NEW to the end of the names for items we still haven't set equip and type on. So lets not click on those
                {
                    continue;
                }
                Gear.GearType val = (Gear.GearType)Enum.Parse(typeof(Gear.GearType), currentDir);
                gear.GearT = val;
                gearList.Add(gear);
            }
        }

        return gearList;
    }

    public GearDataEntry GetDataEntry(int index)
    {
        return m_items[index];
    }

    public Material GetMaterial(int index)
    {
        return m_materials[index];
    }
}

[System.Serializable]
public struct GearDataEntry
{
    [InlineEditor(InlineEditorModes.GUIOnly)]
    public GameObject m_prefab;

#if UNITY_EDITOR
    [InlineEditor(InlineEditorModes.SmallPreview)]
#endif
    [HideInInspector]
    public Gear m_gear;
    public int m_index;

    public GearDataEntry(GameObject prefab, int index)
    {
        m_prefab = prefab;
        m_gear = prefab.GetComponent<Gear>();
        m_index = index;
    }
}
