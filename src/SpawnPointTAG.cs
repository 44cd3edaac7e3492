/*
 * Marks a spawn point in the scene with a public integer ID.
 */
using UnityEngine;

public class SpawnPointTAG : MonoBehaviour {
	
	public int ID;
}
