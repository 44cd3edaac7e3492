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
		float num = 0f;
		for (int i = 0; i < spawns.Length; i++)
		{
			num += spawns[i].m_Rarity;
		}
		// With rarities 1 and 3 the total is 4, and a draw of 2.5 exceeds 1 but not 4, so the
		// second entry is picked.
		float num2 = Random.Range(0f, num);
		float num3 = 0f;
		for (int j = 0; j < spawns.Length; j++)
		{
			num3 += spawns[j].m_Rarity;
			if (num2 < num3)
			{
				result = spawns[j].m_Vehicle;
				break;
			}
		}
		return result;
	}
}
