/*
 * Once the prop settles, waits three frames, then removes its rigidbody so physics no longer moves
 * it. Finally it sinks the prop by a random share of its collider height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PDSORoot : PDSO
{
    public float rootHeight;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Stop()
    {
        StartCoroutine(DelayStop());
    }

    IEnumerator DelayStop()
    {
        yield return null;
        yield return null;
        yield return null;
        Rigidbody rig = GetComponent<Rigidbody>();
        if (rig)
        {
            Destroy(rig);
        }
        Bounds bounds = GetComponentInChildren<Collider>().bounds;
        float height = bounds.max.y - bounds.min.y;
        // With height 2 and rootHeight 0.4, the prop sinks between 0.4 and 0.8.
        transform.position += height * Random.Range(rootHeight * 0.5f, rootHeight) * Vector3.down;
    }
}
