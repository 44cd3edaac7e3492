/*
 * Seeds the gear randomization from the object's x and z position, so the same spawn spot always
 * gets the same outfit, then activates one randomly chosen weapon set.
 */
using System;
using UnityEngine;

public class RandomizeClothesByAwakePosition : MonoBehaviour
{
	private void Start()
	{
		// Each coordinate is truncated after scaling; for example, x 1.234 and z 5.678 give 123 +
		// 567 = 690.
		int seed = (int)(base.transform.position.x * 100f) + (int)(base.transform.position.z * 100f);
		CharacterGearHandler componentInChildren = base.GetComponentInChildren<CharacterGearHandler>(true);
		componentInChildren.Init();
		componentInChildren.RandomizeGear(seed);
		this.weaponSets[UnityEngine.Random.Range(0, this.weaponSets.Length)].SetActive(true);
	}

	public GameObject[] clothSets;

	public GameObject[] weaponSets;
}
