/*
 * At start, spawns objects copies of random prefabs scattered horizontally around this object,
 * each with a random uniform scale and a Rigidbody with drag 0.25. A non-empty killTag also adds
 * KillMeIfICollideWithTag. With freezeRotation, the copies get only a random yaw and all rotation
 * axes are locked.
 */
using UnityEngine;

public class TrashSimulator : MonoBehaviour
{

    public GameObject[] trashObjects;

    public int objects;

    public bool freezeRotation;


    public PhysicMaterial material;

    public float area = 10;

    public float minScaleFactor = 1;

    public float maxScaleFactor = 1;

    public string killTag = string.Empty;

    void Start()
    {
		for (int f = 0; f < objects; f++)
		{
			Quaternion rotation = Random.rotation;
			if (freezeRotation)
			{
				rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
			}
			Vector3 offset = Random.insideUnitSphere * area;
			// Zeroing y flattens the sphere sample onto the horizontal plane, within area units.
			offset.y = 0;
			GameObject trash = Object.Instantiate(trashObjects[Random.Range(0, trashObjects.Length)], transform.position + offset, rotation);
			trash.transform.localScale *= Random.Range(minScaleFactor, maxScaleFactor);
			trash.transform.SetParent(transform, true);
			if (killTag != string.Empty)
			{
				trash.AddComponent<KillMeIfICollideWithTag>().killTag = killTag;
			}
			Rigidbody body = trash.AddComponent<Rigidbody>();
			if (freezeRotation)
			{
				body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;
			}
			body.drag = 0.25f;
			// Runs each iteration over every MeshCollider under this object, including earlier
			// trash. Convex is required for mesh colliders on non-kinematic Rigidbodies.
			MeshCollider[] colliders = GetComponentsInChildren<MeshCollider>();
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].sharedMaterial = material;
				colliders[i].convex = true;
			}
		}
	}
}
