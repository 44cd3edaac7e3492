/*
 * Keeps one practice target alive in the scene. It spawns a copy of the player prefab at this
 * transform and watches that copy's PlayerDeath every frame. When the copy is down but not yet
 * marked dead, it counts a kill, shows the kill message and schedules a replacement 1 to 3 seconds
 * later. Each respawn starts a separate removal coroutine for the old copy, so the new target
 * appears without waiting for the old body to be carried off and destroyed.
 */
using System.Collections;
using UnityEngine;

public class PlayerDummySpawner : MonoBehaviour
{
    public GameObject player;

    private PlayerDeath currentPlayerDeath;
    private GameObject spawnedPlayer;
    public bool insideSpawn;
    /// <summary>
    /// Static, so every spawner adds to one shared count, and each spawner's Start resets it to
    /// zero.
    /// </summary>
    public static int CurrentKills = 0;

    private void Start()
    {
        CurrentKills = 0;
        StartCoroutine(RespawnPlayerAfterDelay());
    }

    private void Update()
    {
        // Before the first spawn finishes, or when no InventoryUI exists, nothing is counted.
        if (!currentPlayerDeath || !InventoryUI.instance) return;

        if (currentPlayerDeath.isDown && !currentPlayerDeath.dead)
        {
            CurrentKills++;
            InventoryUI.instance.GetComponentInChildren<KillFeedback>().AddRekt("YOU KILLED A TARGET DUMMY", CurrentKills);

            StartCoroutine(RespawnPlayerAfterDelay(Random.Range(1f, 3f)));
            // Marking the copy dead right after counting stops the next frames from counting the
            // same target again while the respawn waits.
            currentPlayerDeath.dead = true;
        }
    }
	
    private void AddNewPlayer()
    {
        var offset = Vector3.zero;
        // Outside the spawn area the new copy appears 100 units above the spawner.
        if (!insideSpawn) offset = Vector3.up*100f;
		
        spawnedPlayer = Instantiate(player, transform.position + offset, transform.rotation );
        currentPlayerDeath = spawnedPlayer.GetComponent<PlayerDeath>();
    }
	
    private void RemoveOldPlayer()
    {
        if (!spawnedPlayer) return;
        StartCoroutine(RemovePlayerAfterDelay(spawnedPlayer ));
    }

    private void RespawnPlayer()
    {
        RemoveOldPlayer();
        AddNewPlayer();
    }

    IEnumerator RespawnPlayerAfterDelay(float t = 0f)
    {
        yield return new WaitForSeconds(t);
        RespawnPlayer();
    }

    IEnumerator RemovePlayerAfterDelay(GameObject playerToRemove)
    {
        var torso = playerToRemove.GetComponentInChildren<Torso>().transform;
        var torsoRig = torso.GetComponent<Rigidbody>();

        if(insideSpawn)
        {
            var colliders = playerToRemove.GetComponentsInChildren<Collider>();
            var dontGoThroughThings = playerToRemove.GetComponentsInChildren<MakeSureIDontGoThroughThings>();
            foreach(var c in colliders) c.enabled = false;
            foreach(var d in dontGoThroughThings) d.enabled = false;

            // With its colliders and MakeSureIDontGoThroughThings components off, the body is kept
            // until the torso is at or below a height of 120.
            while (torso.position.y > 120f)
                yield return null;
        }
        else
        {
            // Outside the spawn area the torso is pushed upward each frame until it reaches a
            // height of 1000, and then the whole object is destroyed.
            while (torso.position.y < 1000f)
            {
                torsoRig.AddForce(Vector3.up * Time.deltaTime * 10000f, ForceMode.Acceleration);
                yield return null;
            }
        }
		
        Destroy(playerToRemove);
    }
}
