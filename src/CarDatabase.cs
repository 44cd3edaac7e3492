/*
 * Maps integer indices to vehicle prefabs for spawning. The inspector button runs Load, which
 * walks the vehicles folder and its subfolders for prefabs with a Car component and numbers them
 * 0, 1, 2 and so on in the order found. The dictionary is serialized with the asset, which
 * Instance loads from Resources.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[CreateAssetMenu]
public class CarDatabase : Sirenix.OdinInspector.SerializedScriptableObject {
	[SerializeField]
	Dictionary<int, CarDataEntry> items;
	static CarDatabase instance;
	const string lootPath = "Assets/1 Prefabs/Vehicles/";

	public static CarDatabase Instance {
		get {
			if (!instance) { 
                instance = (CarDatabase)Resources.Load("CarDatabase");
			}
            return instance;
		}
	}

	public int ItemCount {
		get {
			return items.Count;
		}
	}

	[Sirenix.OdinInspector.Button("Load Loot!")]
	public void Load() {
		items = new Dictionary<int, CarDataEntry>();
		var gameObjectes = GetAllLoot(lootPath);
		for (int i = 0; i < gameObjectes.Count; i++) {
			items.Add(i, new CarDataEntry(gameObjectes[i].gameObject, i) );
		}
	}

	public List<Car> GetAllLoot (string dir) {
		List<Car> lootObjects = PrefabLoader.LoadAllPrefabsOfType<Car>(dir);
		string[] subDirs = Directory.GetDirectories(dir);

		foreach (string subDir in subDirs) {
			List<Car> subLootObjects = GetAllLoot(subDir);
			foreach (var subLootItem in subLootObjects) {
				lootObjects.Add(subLootItem);
			}
		}
		return lootObjects;
	}

	public CarDataEntry GetDataEntry(int index) {
		if (!items.ContainsKey(index)) {
			// An unknown index returns a null prefab with Index int.MinValue rather than throwing.
			return new CarDataEntry() { prefab = null, Index = int.MinValue};
		}
		return items[index];
	}

	public int GetIndexOfEntry(GameObject car) {
		foreach (var item in items) {
			// Spawned copies are named like "Jeep(Clone)". The text before the first '(' is
			// trimmed and compared case-insensitively, so it matches a "jeep" prefab. The first
			// match wins, and no match returns int.MinValue.
			if (item.Value.prefab.name.ToLower() == car.name.Split('(')[0].Trim().ToLower()) {
				return item.Value.Index;
			}
		}
		return int.MinValue;
	}
}

[System.Serializable]
public struct CarDataEntry {
	public GameObject prefab;
	public int Index;

	public CarDataEntry(GameObject prefab, int index) {
		this.prefab = prefab;
		this.Index = index;
	}
}
