/*
 * Once the prop settles, flips it 180 degrees about its right axis. It waits a frame so the
 * collider bounds follow the turn, then shifts the prop so the collider's center returns to where
 * it was.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PDSOReverse : PDSO
{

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
        Vector3 centerPos = GetComponent<Collider>().bounds.center;
        transform.Rotate(Vector3.right, 180f);
        yield return null;
        Vector3 deltaPos = centerPos - GetComponent<Collider>().bounds.center;
        transform.position += deltaPos;
    }
}
