/*
 * Each LateUpdate places this object at the tracked marker's local x plus offset, at a fixed local
 * y of 48 and z of 0. It also mirrors the marker's active state onto its own first child, calling
 * SetActive only when the two states differ.
 */
using UnityEngine;

public class MarkerCopy : MonoBehaviour
{
    public Transform marker;
    public float offset;
    private GameObject child;

    private void Start()
    {
        child = transform.GetChild(0).gameObject;
    }

    private void LateUpdate()
    {
        transform.localPosition = new Vector3(marker.localPosition.x+offset, 48, 0);

        if (marker.gameObject.activeSelf)
        {
            if(!child.activeSelf)
                child.SetActive(true);
        }
        else
        {
            if (child.activeSelf)
                child.SetActive(false);
        }
    }
}
