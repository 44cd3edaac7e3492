/*
 * Scrolls the main texture's y offset by 0.03 per unit the object moved since the last frame.
 * Reading .material gives this renderer its own copy of the material.
 */
using UnityEngine;

public class ScrollUVByMovement : MonoBehaviour
{
    Vector3 currentMovementDelta;
    Vector3 lastPos;
    Material dirtMat;

    void Start()
    {
        dirtMat = GetComponent<Renderer>().material;
        lastPos = transform.position;
    }

    void OnDestroy()
    {
        if (dirtMat != null)
            Destroy(dirtMat);
    }

    private void LateUpdate()
    {
        currentMovementDelta = transform.position - lastPos;
        lastPos = transform.position;

        dirtMat.SetTextureOffset("_MainTex", new Vector2(0, dirtMat.GetTextureOffset("_MainTex").y + (currentMovementDelta.magnitude * 0.03f)));
    }
}
