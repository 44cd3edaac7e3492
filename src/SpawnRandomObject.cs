/*
 * On Start, instantiates one random prefab from objects at this position; the integer Random.Range
 * excludes objects.Length, so every index is valid.
 */
using UnityEngine;

public class SpawnRandomObject : MonoBehaviour
{

    public GameObject[] objects;

    void Start()
    {
        Instantiate(objects[Random.Range(0, objects.Length)], transform.position, Quaternion.identity);
    }

    void Update()
    {

    }
}
