/*
 * Picks a vehicle at random, weighted by m_Rarity; an empty array or all-zero weights return null.
 */
using UnityEngine;

public class VehicleSpawn : MonoBehaviour
{
	[System.Serializable]
	public class Wrapper
	{
		public GameObject m_Vehicle;

		public float m_Rarity;
	}

	public Wrapper[] spawns;

	public GameObject GetRandomVehicle()
	{
		GameObject result = null;
		float totalRarity = 0f;
		for (int i = 0; i < spawns.Length; i++)
		{
			totalRarity += spawns[i].m_Rarity;
		}
		// With rarities 1 and 3 the total is 4, and a draw of 2.5 exceeds 1 but not 4, so the
		// second entry is picked.
		float roll = Random.Range(0f, totalRarity);
		float cumulativeRarity = 0f;
		for (int j = 0; j < spawns.Length; j++)
		{
			cumulativeRarity += spawns[j].m_Rarity;
			if (roll < cumulativeRarity)
			{
				result = spawns[j].m_Vehicle;
				break;
			}
		}
		return result;
	}
}
