/*
 * Follows the offset of the ADS transform under the same root from its start position, and stays
 * put if there is no ADS.
 */
using UnityEngine;

public class ScopeADS : MonoBehaviour
{
    private ADS ads;
    private Vector3 adsStartPos;
    private Vector3 startPos;
    public Vector3 adsDelta;
    public float camMovementMultiplier = 1;

    private void Start()
    {
        startPos = transform.localPosition;
        ads = transform.root.GetComponentInChildren<ADS>();

        if (!ads)
        {
            return;
        }

        adsStartPos = ads.transform.localPosition;
    }

    private void LateUpdate()
    {
        if (!ads)
        {
            return;
        }

        adsDelta = ads.transform.localPosition - adsStartPos;

        // Dividing by the parent's x scale keeps the offset matched, so an ADS move of 0.1 under a
        // parent scaled 0.5 gives 0.2 locally.
        transform.localPosition = startPos + (adsDelta * (1 / transform.parent.localScale.x) * camMovementMultiplier);
    }
}
