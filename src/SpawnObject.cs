/*
 * Spawns a prefab and/or a particle effect when Spawn is called, at spawnPosition or this
 * transform. The facing comes from spawnRotaiton, and startForward, captured in Start, serves as
 * the up hint. The NetworkOwner is copied onto the new object, and this object can optionally be
 * destroyed afterwards.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour
{
    public GameObject objectToSpawn;

    public bool destroyThisObject;	

    public enum SpawnRotaiton
    {
        Identity,
        Inherit,
        TrejectoryCollisionNormal,
    }
    public SpawnRotaiton spawnRotaiton; 
    public Transform spawnPosition;

    Vector3 startForward;
    public bool useStartForwardForUp;
	
    public int effectID = -1;

    void Start()
    {
        if (useStartForwardForUp)
        {
            startForward = transform.forward;
        }
        else
        {
            startForward = Vector3.up;
        }
    }

    void Update()
    {

    }

    public void Spawn()
    {
        Vector3 spawnPos = transform.position;

        if (spawnPosition)
        {
            spawnPos = spawnPosition.position;
        }

        Vector3 forward = transform.forward;

        // Inherit needs no branch because forward already holds this transform's forward.
        if (spawnRotaiton == SpawnRotaiton.Identity)
        {
            forward = Vector3.up;
        }
        if (spawnRotaiton == SpawnRotaiton.TrejectoryCollisionNormal)
        {
            // Takes the surface normal recorded by TrejectoryCalculator at its first hit.
            forward = GetComponent<TrejectoryCalculator>().firstCollisionNormal;
        }

        if (effectID != -1)
        {
            ParticlePlayer.PlayEffect(effectID, spawnPos, forward, GetComponent<NetworkOwner>());
        }
		
        if (objectToSpawn)
        {
            NetworkOwner owner = GetComponent<NetworkOwner>();

            GameObject obj = Instantiate(objectToSpawn, spawnPos, Quaternion.LookRotation(forward, startForward));
            if (owner)
            {
                // Gives the spawned object this object's owner, adding the component if needed.
                obj.transform.GetOrAddComponent<NetworkOwner>().Init(owner);
            }
        }

        if (destroyThisObject)
        {
            Destroy(gameObject);
        }
    }
}
