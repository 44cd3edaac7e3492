/*
 * In the editor, left click spawns the enemy prefab and right click spawns the friend prefab at
 * spawnPos.
 */
using UnityEngine;

public class SpawnRagdolls : MonoBehaviour
{
	private Rigidbody torso;
	public GameObject enemy;
	public GameObject friend;
	public Transform spawnPos;

	void Start()
	{
		torso = GetComponentInChildren<Torso>().GetComponent<Rigidbody>();
	}

	void Update()
	{
		if (Application.isEditor)
		{
			if (Input.GetKeyDown(KeyCode.Mouse0))
			{
				SpawnPlayer(false);
			}

			if (Input.GetKeyDown(KeyCode.Mouse1))
			{
				SpawnPlayer(true);
			}
		}
	}

	public void SpawnPlayer(bool isFriend)
	{
		GameObject newGO = gameObject;

		// Falls back to the enemy prefab when no friend is set. Every spawned rigidbody gets this
		// torso's velocity plus up to 1 unit per second of random spread.
		if(isFriend && friend)
        {
			newGO = Instantiate(friend, spawnPos.transform.position, spawnPos.transform.rotation);
		}
        else
        {
			newGO = Instantiate(enemy, spawnPos.transform.position, spawnPos.transform.rotation);
		}

		foreach (Rigidbody rb in newGO.GetComponentsInChildren<Rigidbody>())
		{
			rb.velocity = torso.velocity + UnityEngine.Random.insideUnitSphere * 1f;
		}
	}
}
